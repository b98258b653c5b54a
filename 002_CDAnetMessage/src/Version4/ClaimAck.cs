/*
 * Models a version 4 claim acknowledgement in CDAnet wire format. Each field is kept as its raw
 * code-named value (A11, G01, G04 and so on) behind a typed property whose setter runs the
 * matching field validator. LoadMessage reads a fixed-width payload at hard-coded offsets, and
 * ToString writes the same fields back in the same order. GetParsedVersion and
 * GetDeIdentifiedVersion follow that order for labelled and masked output. Error entries and
 * display messages are repeating groups, and every add or remove method recomputes their counts
 * (G06, G31) and the overall message length; the lists are exposed only as read-only views. An
 * optional embedded transaction sits at the tail of the message, sized by G39.
 */
using System;
using System.Reflection;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CDAnetMessage.Version4
{
    public class ClaimAck : CDAnetMessage
    {
        /// <summary>
        /// Repeating error group. Each entry serialises as four characters (a one-digit line number
        /// and a three-digit code), and its count is mirrored in G06.
        /// </summary>
        private List<Errors> _Errors { get; set; } = new List<Errors>();
        /// <summary>
        /// Repeating display-message group, 75 characters per entry, with its count mirrored in
        /// G31.
        /// </summary>
        private List<Messages> _Messages { get; set; } = new List<Messages>();

        public ClaimAck() { }

        /// <summary>
        /// Builds a response from individual values. The header goes to the base constructor with
        /// the given prefix, and the form ID is fixed to the claim acknowledgement form.
        /// SetMessageLength runs last so A07 reflects every field already set.
        /// </summary>
        public ClaimAck(string quatavioProviderNumber, string providerOfficeNumber, int carrierIdentificationNumber, int officeSequenceNumber, double totalAmountOfService, string transactionReferenceNumber, string dispositionMessage = "", ResponseStatus responseStatus = ResponseStatus.ReceivedByCarrier_HeldForFurtherProcessing_ResponseMayBeSentBackElectronically, Language languageoftheInsured = Language.English, string prefix = "HD*") : base(quatavioProviderNumber, providerOfficeNumber, carrierIdentificationNumber, officeSequenceNumber, prefix)
        {
            // Lists and counts are reset together so G06 and G31 start consistent with empty
            // groups.
            _Errors.Clear();
            NumberofErrorCodes = 0;
            _Messages.Clear();
            DisplayMessageCount = 0;
            TotalAmountofService = totalAmountOfService;
            TransactionReferenceNumber = transactionReferenceNumber;
            ResponseStatus = responseStatus;
            DispositionMessage = dispositionMessage;
            LanguageoftheInsured = languageoftheInsured;
            FormID = FormId.ClaimAcknowledgmentForm;
            SetMessageLength();
        }

        /// <summary>
        /// Builds the acknowledgement from the claim it answers. It copies the prefix, sequence
        /// number, carrier, provider numbers and insured language through properties instead of
        /// passing them to a base constructor.
        /// </summary>
        public ClaimAck(Claim claim, string transactionReferenceNumber, string dispositionMessage = "", ResponseStatus responseStatus = ResponseStatus.ReceivedByCarrier_HeldForFurtherProcessing_ResponseMayBeSentBackElectronically)
        {
            _Errors.Clear();
            NumberofErrorCodes = 0;
            _Messages.Clear();
            DisplayMessageCount = 0;
            TransactionPrefix = claim.TransactionPrefix;
            ProvidersSequenceNumber = claim.ProvidersSequenceNumber;
            CarrierIdentificationNumber = claim.CarrierIdentificationNumber;
            QUATAVIOProviderNumber = claim.QUATAVIOProviderNumber;
            ProviderOfficeNumber = claim.ProviderOfficeNumber;
            // Total of service is the sum of dentist fees plus lab fees over all procedures. For
            // example, fees of 100 and 50 with lab fees of 20 and 0 give 170; an empty procedure
            // list yields 0.
            double dentistsFeeClaimed = claim.Procedures.Select(p => p.DentistsFeeClaimed).DefaultIfEmpty(0).Sum();
            double labFee = claim.Procedures.Select(p => p.LabFee).DefaultIfEmpty(0).Sum();
            TotalAmountofService = dentistsFeeClaimed + labFee;
            TransactionReferenceNumber = transactionReferenceNumber;
            ResponseStatus = responseStatus;
            DispositionMessage = dispositionMessage;
            LanguageoftheInsured = claim.LanguageoftheInsured;
            FormID = FormId.ClaimAcknowledgmentForm;
            SetMessageLength();
        }

        /// <summary>
        /// Major Transaction Identifier: Dental Claims (HD)
        /// </summary>
        public override string A03 => "04";

        /// <summary>
        /// Minor Transaction Identifier: Dental Claims Transaction - Claim Response (HD04){11}
        /// </summary>
        public override string A04 => "11";                

        /// <summary>
        /// Raw one-character value. The MailboxIndicator property reads and writes it as an enum
        /// whose values are character codes.
        /// </summary>
        public string A11 { get; private set; }

        /// <summary>
        /// Mailbox Indicator (M)
        /// </summary>
        [IgnoreSetDefault]
        public MailboxIndicator MailboxIndicator
        {
            // Casts the first character to the enum, so A11 must hold a value before this getter
            // is used.
            get { return (MailboxIndicator)A11[0]; }
            set { A11 = ParseAndValidateA(((char)value).ToString(), FieldValidators.A11Validator); }
        }

        public string G01 { get; private set; }

        /// <summary>
        /// Transaction Reference Number (M)
        /// </summary>
        [IgnoreSetDefault]
        public string TransactionReferenceNumber
        {
            get { return G01; }
            set { G01 = ParseAndValidateAN(value, FieldValidators.G01Validator); }
        }

        /// <summary>
        /// Stored as a number and only turned into a fixed 7-character field by OutputD when
        /// serialised.
        /// </summary>
        public double G04 { get; private set; }

        /// <summary>
        /// Total Amount of Service (O)
        /// </summary>
        [IgnoreSetDefault]
        public double TotalAmountofService
        {
            get { return G04; }
            set { G04 = ParseAndValidateD(value, FieldValidators.G04Validator); }
        }

        public string G05 { get; private set; }

        /// <summary>
        /// Response Status (O)
        /// </summary>
        [IgnoreSetDefault]
        public ResponseStatus ResponseStatus
        {
            get { return (ResponseStatus)G05[0]; }
            set { G05 = ParseAndValidateA(((char)value).ToString(), FieldValidators.G05Validator); }
        }

        public int G06 { get; private set; }

        /// <summary>
        /// Number of Error Codes
        /// </summary>
        [IgnoreSetDefault]
        public int NumberofErrorCodes
        {
            get { return G06; }
            set { G06 = ParseAndValidateN(value, FieldValidators.G06Validator); }
        }

        public string G07 { get; private set; }

        /// <summary>
        /// Disposition Message (O)
        /// </summary>
        [IgnoreSetDefault]
        public string DispositionMessage
        {
            get { return G07; }
            set { G07 = ParseAndValidateAEN(value, FieldValidators.G07Validator); }
        }

        public string G27 { get; private set; }

        /// <summary>
        /// Language of the Insured (O)
        /// </summary>
        [IgnoreSetDefault]
        public Language LanguageoftheInsured
        {
            get { return (Language)G27[0]; }
            set { G27 = ParseAndValidateA(((char)value).ToString(), FieldValidators.G27V4Validator); }
        }

        public int G31 { get; private set; }

        /// <summary>
        /// Number of Display Messages
        /// </summary>
        [IgnoreSetDefault]
        public int DisplayMessageCount
        {
            get { return G31; }
            set { G31 = ParseAndValidateN(value, FieldValidators.G31Validator); }
        }

        /// <summary>
        /// Length in characters of the embedded transaction's serialised form. Zero means none is
        /// present, and LoadMessage and every writer check this before touching G40.
        /// </summary>
        public int G39 { get; private set; }

        /// <summary>
        /// Embedded Transaction Length (O)
        /// </summary>
        [IgnoreSetDefault]
        public int EmbeddedTransactionLength
        {
            get { return G39; }
            set { G39 = ParseAndValidateN(value, FieldValidators.G39ClaimAckValidator); }
        }

        /// <summary>
        /// Holds the embedded message object. It is filled by LoadMessage or through
        /// AddEmbeddedTransaction, which also updates G39.
        /// </summary>
        [IgnoreSetDefault]
        public CDAnetMessage G40 { get; private set; }

        /// <summary>
        /// Embedded Transaction (O)
        /// </summary>
        [IgnoreSetDefault]
        public CDAnetMessage EmbeddedTransaction
        {
            get { return G40; }
            // The setter is internal, so outside callers go through AddEmbeddedTransaction, which
            // keeps G39 and A07 in step.
            internal set { G40 = value; }
        }

        public int G42 { get; private set; }

        /// <summary>
        /// Form ID (O)
        /// </summary>
        [IgnoreSetDefault]
        public FormId FormID
        {
            // Form ID is stored as an int and cast to FormId on read.
            get { return (FormId)G42; }
            set { G42 = ParseAndValidateN((int)value, FieldValidators.G42Validator); }
        }

        [IgnoreSetDefault]
        public ReadOnlyCollection<Errors> Errors => _Errors.AsReadOnly();

        [IgnoreSetDefault]
        public ReadOnlyCollection<Messages> Messages => _Messages.AsReadOnly();

        /// <summary>
        /// Parses a full payload at fixed offsets: the header fields through G39 end at position
        /// 152, display messages begin at 153, then G42, then the error pairs, then the embedded
        /// transaction. With two messages and one error, the messages fill 153–302, G42 sits at
        /// 303–304, the error at 305–308, and the embedded part starts at 309.
        /// </summary>
        public override void LoadMessage(string payload)
        {
            // Groups are cleared first so loading a second payload into the same object doesn't
            // append to the previous entries.
            _Errors.Clear();
            _Messages.Clear();

            base.LoadMessage(payload);
            //A07 Length of Message
            A07 = ParseAndValidateN(payload, 28, FieldValidators.A07V4Validator);
            //A11 Mailbox Indicator
            A11 = ParseAndValidateA(payload, 33, FieldValidators.A11Validator);
            //B01 Carrier Transaction Counter
            B01 = ParseAndValidateAN(payload, 34, FieldValidators.B01Validator);
            //B02 Carrier Application Type / Transaction Code
            B02 = ParseAndValidateAN(payload, 43, FieldValidators.B02Validator);
            //G01 Transaction Reference Number
            G01 = ParseAndValidateAN(payload, 47, FieldValidators.G01Validator);
            //G05 Response Status
            G05 = ParseAndValidateA(payload, 61, FieldValidators.G05Validator);
            //G06 Number of Error Codes
            G06 = ParseAndValidateN(payload, 62, FieldValidators.G06Validator);
            //G07 Disposition Message
            G07 = ParseAndValidateAEN(payload, 64, FieldValidators.G07Validator);
            //G04 Total Amount of Service
            G04 = ParseAndValidateD(payload, 139, FieldValidators.G04Validator);
            //G27 Language of the Insured
            G27 = ParseAndValidateA(payload, 146, FieldValidators.G27V4Validator);
            //G31 Number of Display Messages
            G31 = ParseAndValidateN(payload, 147, FieldValidators.G31Validator);
            //G39 Embedded Transaction Length
            G39 = ParseAndValidateN(payload, 149, FieldValidators.G39ClaimAckValidator);
            // First variable-length position. G39 is four characters starting at 149, so it ends
            // at 152.
            int startPosition = 153;
            //G32 Display Message
            for (int i = 1; i <= G31; i++)
            {
                // Each message is tagged with this transaction's A03/A04 and read as a
                // 75-character field. The loop runs G31 times, so a G31 of zero skips the group
                // entirely.
                _Messages.Add(new Messages(A03, A04) { G32 = ParseAndValidateAEN(payload, startPosition, FieldValidators.G32Validator) });
                startPosition = startPosition + 75;
            }

            //G42 Form ID
            G42 = ParseAndValidateN(payload, startPosition, FieldValidators.G42Validator);

            // Steps past the two-character G42 to reach the error group.
            startPosition = startPosition + 2;
            //F07 Procedure Line Number
            //G08 List of Error Codes
            for (int i = 1; i <= G06; i++)
            {
                // F07 is the single digit at startPosition and G08 the three digits after it,
                // giving four characters per error.
                _Errors.Add(new Errors() { F07 = ParseAndValidateN(payload, startPosition, FieldValidators.F07Validator), G08 = ParseAndValidateN(payload, startPosition + 1, FieldValidators.G08Validator) });
                startPosition = startPosition + 4;
            }

            // A zero length means no embedded transaction. Otherwise exactly G39 characters from
            // the current position are handed to CDAnetMessage.GetCDAnetMessageFromPayload.
            if (G39 != 0)
            {
                // Any failure here is swallowed, including a Substring throw when the payload is
                // shorter than startPosition plus G39. The acknowledgement itself still loads, and
                // G40 keeps whatever value it held before.
                try
                {
                    G40 = CDAnetMessage.GetCDAnetMessageFromPayload(payload.Substring(startPosition, G39));
                }
                catch (Exception) { }
            }
        }

        public override void Validate()
        {
            base.Validate();
        }

        /// <summary>
        /// Serialises fields in the same order and widths that LoadMessage reads. A07 is written as
        /// a five-star placeholder because the total length is only known once the variable groups
        /// and the embedded transaction have been appended.
        /// </summary>
        public override string ToString()
        {
            string payLoad = String.Empty;

            payLoad += OutputAN(A01, 12);
            payLoad += OutputN(A02, 6);
            payLoad += OutputAN(A03, 2);
            payLoad += OutputAN(A04, 2);
            payLoad += OutputN(A05, 6);
            payLoad += OutputTempMsgLength("*****", 5);
            payLoad += OutputA(A11, 1);
            payLoad += OutputAN(B01, 9);
            payLoad += OutputAN(B02, 4);
            payLoad += OutputAN(G01, 14);
            payLoad += OutputA(G05, 1);
            payLoad += OutputN(G06, 2);
            payLoad += OutputAEN(G07, 75);
            payLoad += OutputD(G04, 7, false);
            payLoad += OutputA(G27, 1);
            payLoad += OutputN(G31, 2);
            payLoad += OutputN(G39, 4);
            foreach (var m in _Messages)
            {
                payLoad += OutputAN(m.G32, 75);
            }
            payLoad += OutputN(G42, 2);
            foreach (var e in _Errors)
            {
                payLoad += OutputN(e.F07, 1);
                payLoad += OutputN(e.G08, 3);
            }
            // Embedded text is appended only when a length is recorded and an object exists, so an
            // object stored without a G39 value is not written.
            if (G39 != 0 && G40 != null)
            {
                payLoad += G40.ToString();
            }

            var len = payLoad.Length;
            // The replace is limited to positions 28–32, so only the placeholder is swapped and a
            // run of stars inside message text is untouched. For example, a 155-character result
            // (no messages, errors or embedded part) gets 155 written there as a five-wide numeric
            // field.
            payLoad = new StringBuilder(payLoad).Replace("*****", OutputN(len, 5), 28, 5).ToString();
            return payLoad;
        }

        /// <summary>
        /// Produces a human-readable listing in serialisation order, with each field value preceded
        /// by its label for the given language from CodeDictionary. Unlike ToString, it prints the
        /// stored A07 instead of recomputing it.
        /// </summary>
        public override string GetParsedVersion(Language language, bool includeHeaderFooter = true)
        {
            string parsedVersion = String.Empty;

            if (includeHeaderFooter)
            {
                parsedVersion += CodeDictionary.GetParsedVersionHeader(language);
            }

            parsedVersion += CodeDictionary.GetParsingInfo("A01", language) + OutputAN(A01, 12);
            parsedVersion += CodeDictionary.GetParsingInfo("A02", language) + OutputN(A02, 6);
            parsedVersion += CodeDictionary.GetParsingInfo("A03", language) + OutputAN(A03, 2);
            parsedVersion += CodeDictionary.GetParsingInfo("A04", language) + OutputAN(A04, 2);
            parsedVersion += CodeDictionary.GetParsingInfo("A05", language) + OutputN(A05, 6);
            parsedVersion += CodeDictionary.GetParsingInfo("A07", language) + OutputN(A07, 5);
            parsedVersion += CodeDictionary.GetParsingInfo("A11", language) + OutputA(A11, 1);
            parsedVersion += CodeDictionary.GetParsingInfo("B01", language) + OutputAN(B01, 9);
            parsedVersion += CodeDictionary.GetParsingInfo("B02", language) + OutputAN(B02, 4);
            parsedVersion += CodeDictionary.GetParsingInfo("G01", language) + OutputAN(G01, 14);
            parsedVersion += CodeDictionary.GetParsingInfo("G05", language) + OutputA(G05, 1);
            parsedVersion += CodeDictionary.GetParsingInfo("G06", language) + OutputN(G06, 2);
            parsedVersion += CodeDictionary.GetParsingInfo("G07", language) + OutputAEN(G07, 75);
            parsedVersion += CodeDictionary.GetParsingInfo("G04", language) + OutputD(G04, 7, true);
            parsedVersion += CodeDictionary.GetParsingInfo("G27", language) + OutputA(G27, 1);
            parsedVersion += CodeDictionary.GetParsingInfo("G31", language) + OutputN(G31, 2);
            parsedVersion += CodeDictionary.GetParsingInfo("G39", language) + OutputN(G39, 4);
            foreach (var m in _Messages)
            {
                parsedVersion += CodeDictionary.GetParsingInfo("G32", language) + OutputAN(m.G32, 75);
            }
            parsedVersion += CodeDictionary.GetParsingInfo("G42", language) + OutputN(G42, 2);
            foreach (var e in _Errors)
            {
                parsedVersion += CodeDictionary.GetParsingInfo("F07", language) + OutputN(e.F07, 1);
                parsedVersion += CodeDictionary.GetParsingInfo("G08", language) + OutputN(e.G08, 3);
            }
            if (G39 != 0 && G40 != null)
            {
                parsedVersion += CodeDictionary.GetEmbeddedEobHeader(language);
                // The embedded transaction is listed without its own header and footer. It is
                // framed instead by the embedded EOB markers so it reads as part of this listing.
                parsedVersion += G40.GetParsedVersion(language, false);
                parsedVersion += CodeDictionary.GetEmbeddedEobFooter(language);
            }

            if (includeHeaderFooter)
            {
                parsedVersion += CodeDictionary.GetParsedVersionFooter(language);
            }

            return parsedVersion;
        }

        /// <summary>
        /// Same layout as ToString with identifying values masked: A02 becomes the fixed sequence
        /// 000001, the reference number becomes fourteen X characters, and the insured language is
        /// forced to E. The embedded part is masked by its own GetDeIdentifiedVersion.
        /// </summary>
        public override string GetDeIdentifiedVersion()
        {
            string payLoad = String.Empty;

            payLoad += OutputAN(A01, 12);
            payLoad += "000001";
            payLoad += OutputAN(A03, 2);
            payLoad += OutputAN(A04, 2);
            payLoad += OutputN(A05, 6);
            payLoad += OutputTempMsgLength("*****", 5);
            payLoad += OutputA(A11, 1); //M
            payLoad += OutputAN(B01, 9); //M
            payLoad += OutputAN(B02, 4); //M
            payLoad += new string('X', 14); //M
            payLoad += OutputA(G05, 1);     //O
            payLoad += OutputN(G06, 2);     //O
            payLoad += OutputAEN(G07, 75);  //O
            payLoad += OutputD(G04, 7, false);     //O
            payLoad += "E";                 //O
            payLoad += OutputN(G31, 2);     //O
            payLoad += OutputN(G39, 4);     //O
            foreach (var m in _Messages)
            {
                payLoad += OutputAN(m.G32, 75);
            }
            payLoad += OutputN(G42, 2);     //O
            foreach (var e in _Errors)
            {
                payLoad += OutputN(e.F07, 1);   //O
                payLoad += OutputN(e.G08, 3); //O
            }
            if (G39 != 0 && G40 != null)
            {
                payLoad += G40.GetDeIdentifiedVersion();
            }

            // Length is measured on the masked text, not copied from A07, then placed at positions
            // 28–32 as in ToString.
            var len = payLoad.Length;
            payLoad = new StringBuilder(payLoad).Replace("*****", OutputN(len, 5), 28, 5).ToString();
            return payLoad;
        }

        /// <summary>
        /// Grows a repeating group so that a field code addressed by index can be set afterwards.
        /// The code is matched against property names on Errors and on Messages. If Index is -1,
        /// one entry is appended; otherwise entries are appended until the list holds Index+1 of
        /// them. fieldDataType is the matched property's type when something was added, and
        /// otherwise stays string.
        /// </summary>
        public override bool FieldCodeAdded(IndexedFieldDetail fieldDetail, out Type fieldDataType)
        {
            bool added = false;
            fieldDataType = typeof(string);
            var errorprop = typeof(Errors).GetProperties(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(c => c.Name == fieldDetail.FieldCode);
            if (errorprop != null && TransactionsPropertyExistIn(errorprop))
            {
                if (fieldDetail.Index != -1)
                {
                    // New errors get a line number equal to their position plus one; with no
                    // errors and Index 2, three entries with F07 values 1, 2 and 3 are added. If
                    // the list is already long enough, nothing is added for this group.
                    for (int i = _Errors.Count; i <= fieldDetail.Index; i++)
                    {
                        fieldDataType = errorprop.PropertyType;
                        _Errors.Add(new Errors { F07 = i + 1 });
                        added = true;
                    }
                }
                else
                {
                    fieldDataType = errorprop.PropertyType;
                    _Errors.Add(new Errors());
                    added = true;
                }
            }
            var msgsprop = typeof(Messages).GetProperties(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(c => c.Name == fieldDetail.FieldCode);
            if (msgsprop != null && TransactionsPropertyExistIn(msgsprop))
            {
                if (fieldDetail.Index != -1)
                {
                    for (int i = _Messages.Count; i <= fieldDetail.Index; i++)
                    {
                        fieldDataType = msgsprop.PropertyType;
                        // New messages carry this transaction's A03/A04 but no text yet.
                        _Messages.Add(new Messages(A03, A04));
                        added = true;
                    }
                }
                else
                {
                    fieldDataType = msgsprop.PropertyType;
                    _Messages.Add(new Messages(A03, A04));
                    added = true;
                }
            }
            // Counts and length are resynced on every call, even when nothing was added. Here A07
            // is taken straight from the ToString length instead of through SetMessageLength.
            G06 = _Errors.Count;
            G31 = _Messages.Count;
            A07 = ToString().Length;
            return added;
        }
#region for Embedded EOB

        /// <summary>
        /// Field codes that IndexedFieldDetail marks as embedded EOB fields are read from G40 by
        /// reflection, returning null when no embedded transaction exists. All other codes go to
        /// the base lookup.
        /// </summary>
        public override object GetProperty(string fieldCode)
        {
            if (IndexedFieldDetail.GetIndexedFieldDetails(fieldCode).IsEmbeddedEobField)
            {
                if (G40 == null)
                    return null;
                else
                    return ReflectionHelper.GetProperty(G40, fieldCode);
            }
            else
            {
                return base.GetProperty(fieldCode);
            }
        }

        /// <summary>
        /// Same routing for writes. With no embedded transaction, the write is refused with false
        /// instead of throwing.
        /// </summary>
        public override bool SetProperty(string fieldCode, object value)
        {
            if (IndexedFieldDetail.GetIndexedFieldDetails(fieldCode).IsEmbeddedEobField)
            {
                if (G40 == null)
                    return false;
                else
                    return ReflectionHelper.SetProperty(G40, fieldCode, value);
            }
            else 
            {
                return base.SetProperty(fieldCode, value);
            }
        }
#endregion

#region for Error

        /// <summary>
        /// Add Error
        /// </summary>
        /// <param name="procedureLineNumber">Procedure Line Number</param>
        /// <param name="errorCode">Error Code</param>
        /// <returns></returns>
        /// <exception cref="MaximumLimitReachedException">
        /// Thrown when more than 10 errors are added to a claim acknowledgement
        /// </exception> 
        public int AddError(int procedureLineNumber, int errorCode)
        {
            // At most 10 errors are allowed. The limit is checked before validation, so a full
            // list throws MaximumLimitReachedException whatever the values are.
            if (_Errors.Count >= 10)
                throw new MaximumLimitReachedException("Cannot add more than 10 errors");
            // Both values pass the F07 and G08 validators before the entry is stored.
            var err = new Errors()
            {
                ProcedureLineNumber = ParseAndValidateN(procedureLineNumber, FieldValidators.F07Validator),
                ErrorCode = ParseAndValidateN(errorCode, FieldValidators.G08Validator)
            };
            _Errors.Add(err);
            // Count and length are recomputed after each change so the serialised G06 and A07
            // match the list.
            NumberofErrorCodes = _Errors.Count;
            SetMessageLength();

            // Returns the entry's position in the list as found by IndexOf.
            return _Errors.IndexOf(err);
        }

        /// <summary>
        /// Adds a caller-built entry under the same 10-entry limit; unlike the int overload, its
        /// values are not run through the validators here.
        /// </summary>
        public int AddError(Errors error)
        {
            if (_Errors.Count >= 10)
                throw new MaximumLimitReachedException("Cannot add more than 10 errors");
            _Errors.Add(error);
            NumberofErrorCodes = _Errors.Count;
            SetMessageLength();

            return _Errors.IndexOf(error);
        }

        /// <summary>
        /// Removes one specific entry. Passing an entry not in the list changes nothing, but the
        /// count and length are still recomputed.
        /// </summary>
        public void RemoveError(Errors error)
        {
            _Errors.Remove(error);
            NumberofErrorCodes = _Errors.Count;
            SetMessageLength();
        }

        /// <summary>
        /// Removes every error carrying the given line number, not only the first.
        /// </summary>
        public void RemoveError(int procedureLineNumber)
        {
            _Errors.RemoveAll(p => p.ProcedureLineNumber == procedureLineNumber);
            NumberofErrorCodes = _Errors.Count;
            SetMessageLength();
        }

        /// <summary>
        /// Finds the first error with that line number and throws ArgumentOutOfRangeException if
        /// there is none. No length update follows because F07 has a fixed width.
        /// </summary>
        public void SetProcedureLineNumber(int procedureLineNumber, int value)
        {
            var err = _Errors.FirstOrDefault(e => e.ProcedureLineNumber == procedureLineNumber);
            if (err == null)
                throw new ArgumentOutOfRangeException($"Procedure does not exist for Line Number: {procedureLineNumber}");
            SetProcedureLineNumber(err, value);
        }

        public void SetProcedureLineNumber(Errors error, int value)
        {
            error.ProcedureLineNumber = ParseAndValidateN(value, FieldValidators.F07Validator);
        }

        /// <summary>
        /// Same lookup by line number as SetProcedureLineNumber, but the G08 code of the found
        /// entry is changed.
        /// </summary>
        public void SetErrorCode(int procedureLineNumber, int value)
        {
            var err = _Errors.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (err == null)
                throw new ArgumentOutOfRangeException($"Error does not exist for Line Number: {procedureLineNumber}");
            SetErrorCode(err, value);
        }

        public void SetErrorCode(Errors error, int value)
        {
            error.ErrorCode = ParseAndValidateN(value, FieldValidators.G08Validator);
        }

#endregion

#region for Display Message

        public int AddDisplayMessage(string message)
        {
            // At most 40 display messages; as with errors, the limit is checked before the text is
            // validated.
            if (_Messages.Count >= 40)
                throw new MaximumLimitReachedException("Cannot add more than 40 display messages");
            var msg = new Messages(A03, A04)
            {
                DisplayMessage = ParseAndValidateAEN(message, FieldValidators.G32Validator)
            };
            _Messages.Add(msg);
            DisplayMessageCount = _Messages.Count;
            SetMessageLength();

            return _Messages.IndexOf(msg);
        }

        public void RemoveDisplayMessage(Messages displayMessage)
        {
            _Messages.Remove(displayMessage);

            DisplayMessageCount = _Messages.Count;
            SetMessageLength();
        }

        /// <summary>
        /// The index is resolved through ReflectionHelper.GetAtIndex; a null result throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void SetDisplayMessage(int index, string value)
        {
            var msg = ReflectionHelper.GetAtIndex<Messages>(_Messages, index);
            if (msg == null)
                throw new ArgumentOutOfRangeException($"Message does not exist for Index: {index}");
            SetDisplayMessage(msg, value);
        }

        public void SetDisplayMessage(Messages message, string value)
        {
            // Text is validated against the G32 rules. The field width is fixed, so the count and
            // message length are unaffected.
            message.DisplayMessage = ParseAndValidateAEN(value, FieldValidators.G32Validator);
        }
#endregion

        /// <summary>
        /// Stores the embedded message, records its serialised length in G39, then recomputes A07.
        /// The length is captured at this call, so later edits to the embedded message are not
        /// reflected in G39 until this is called again.
        /// </summary>
        public void AddEmbeddedTransaction(CDAnetMessage embeddedTransaction)
        {
            EmbeddedTransaction = embeddedTransaction;
            EmbeddedTransactionLength = embeddedTransaction.ToString().Length;
            SetMessageLength();
        }
    }
}
