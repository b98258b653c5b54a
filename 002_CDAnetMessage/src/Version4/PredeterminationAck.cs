/*
 * Represents a predetermination acknowledgment as fixed-width field codes, each held in a
 * code-named backing property and reached through a named wrapper that validates on set. The two
 * constructors fill the fields either from explicit values or from a received Predetermination,
 * and LoadMessage fills them by reading a payload at fixed offsets. ToString, GetParsedVersion and
 * GetDeIdentifiedVersion write the fields in the same order that LoadMessage reads them. Error
 * entries and display messages live in two private lists whose sizes are mirrored in G06 and G31,
 * and the add and remove methods refresh those counts and then call SetMessageLength. An optional
 * embedded transaction (G40, length G39) comes last in the layout and is reached through
 * GetProperty and SetProperty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text;

namespace CDAnetMessage.Version4
{
    public class PredeterminationAck : CDAnetMessage
    {
        /// <summary>
        /// Display-message entries, written in order as 75-character G32 fields after G39; outside
        /// code sees them only through the read-only Messages property.
        /// </summary>
        private List<Messages> _Messages { get; set; } = new List<Messages>();

        /// <summary>
        /// Error entries, each a 1-digit F07 and a 3-digit G08; both AddError overloads cap the
        /// list at 10 entries.
        /// </summary>
        private List<Errors> _Errors { get; set; } = new List<Errors>();

        /// <summary>
        /// Leaves the field properties unset, so the getters that index into A11, G05 or G27 need
        /// those fields filled first, for example by LoadMessage.
        /// </summary>
        public PredeterminationAck() : base()
        { }

        /// <summary>
        /// The base constructor receives the header values, and each remaining assignment goes
        /// through a wrapper property, so each argument is passed through its field validator.
        /// </summary>
        public PredeterminationAck(string quatavioProviderNumber, string providerOfficeNumber, int carrierIdentificationNumber, int officeSequenceNumber, double totalAmountOfService,
            string transactionReferenceNumber, string dispositionMessage = "", ResponseStatus responseStatus = ResponseStatus.Accepted, int currentPredeterminationPageNumber = 1,
            int lastPredeterminationPageNumber = 1, Language languageoftheInsured = Language.English, string prefix = "HD*") : base(quatavioProviderNumber, providerOfficeNumber,
                carrierIdentificationNumber, officeSequenceNumber, prefix)
        {
            // Each count is zeroed together with its list, so G06 and G31 agree with the empty
            // collections from the start.
            _Errors.Clear();
            NumberofErrorCodes = 0;

            _Messages.Clear();
            DisplayMessageCount = 0;

            TotalAmountofService = totalAmountOfService;
            TransactionReferenceNumber = transactionReferenceNumber;
            ResponseStatus = responseStatus;
            DispositionMessage = dispositionMessage;
            LanguageoftheInsured = languageoftheInsured;
            CurrentPredeterminationPageNumber = currentPredeterminationPageNumber;
            LastPredeterminationPageNumber = lastPredeterminationPageNumber;
            // The form ID is fixed whatever arguments are passed.
            FormID = FormId.PredeterminationAcknowledgmentForm;
            // Called last, once every serialized field has its value.
            SetMessageLength();
        }

        /// <summary>
        /// Header identifiers, language and page numbers are copied from the predetermination, and
        /// the total is computed from its procedures.
        /// </summary>
        public PredeterminationAck(Predetermination predetermination, string transactionReferenceNumber, string dispositionMessage = "", ResponseStatus responseStatus = ResponseStatus.Accepted)
        {
            _Errors.Clear();
            NumberofErrorCodes = 0;

            _Messages.Clear();
            DisplayMessageCount = 0;

            // These header fields are copied from the predetermination as they are.
            TransactionPrefix = predetermination.TransactionPrefix;
            ProvidersSequenceNumber = predetermination.ProvidersSequenceNumber;
            CarrierIdentificationNumber = predetermination.CarrierIdentificationNumber;
            QUATAVIOProviderNumber = predetermination.QUATAVIOProviderNumber;
            ProviderOfficeNumber = predetermination.ProviderOfficeNumber;

            // DefaultIfEmpty(0) makes each sum 0 when there are no procedures; for example, fees
            // of 100 and 50 with lab fees of 20 and 0 give 150 + 20 = 170 for G04.
            double dentistAmount = (from p in predetermination.Procedures
                                    select p.DentistsFeeClaimed).DefaultIfEmpty(0).Sum(),
                 labAmount = (from p in predetermination.Procedures
                              select p.LabFee).DefaultIfEmpty(0).Sum();

            TotalAmountofService = dentistAmount + labAmount;
            TransactionReferenceNumber = transactionReferenceNumber;
            ResponseStatus = responseStatus;
            DispositionMessage = dispositionMessage;
            LanguageoftheInsured = predetermination.LanguageoftheInsured;
            CurrentPredeterminationPageNumber = predetermination.CurrentPredeterminationPageNumber;
            LastPredeterminationPageNumber = predetermination.LastPredeterminationPageNumber;
            FormID = FormId.PredeterminationAcknowledgmentForm;
            SetMessageLength();
        }

        /// <summary>
        /// Fixed value for every instance; it is also passed to each new Messages entry.
        /// </summary>
        public override string A03
        {
            get
            {
                return "04";
            }
        }

        public override string A04
        {
            get
            {
                return "13";
            }
        }

        /// <summary>
        /// Stored as a one-character string, whose first character MailboxIndicator reads back as
        /// the enum value.
        /// </summary>
        public string A11 { get; private set; }

        [IgnoreSetDefault]
        public MailboxIndicator MailboxIndicator
        {
            get
            {
                // The enum values are character codes, so the first character casts straight back
                // to the enum; A11 must be set before this is read.
                return (MailboxIndicator)A11[0];
            }
            set
            {
                // The enum is cast to its char, and the one-character string is validated before
                // it is stored.
                A11 = ParseAndValidateA(((char)value).ToString(), FieldValidators.A11Validator);
            }
        }

        public string G01 { get; private set; }

        [IgnoreSetDefault]
        public string TransactionReferenceNumber
        {
            get
            {
                return G01;
            }
            set
            {
                G01 = ParseAndValidateAN(value, FieldValidators.G01Validator);
            }
        }

        public double G04 { get; private set; }

        [IgnoreSetDefault]
        public double TotalAmountofService
        {
            get
            {
                return G04;
            }
            set
            {
                G04 = ParseAndValidateD(value, FieldValidators.G04Validator);
            }
        }

        public string G05 { get; private set; }

        [IgnoreSetDefault]
        public ResponseStatus ResponseStatus
        {
            get
            {
                return (ResponseStatus)G05[0];
            }
            set
            {
                G05 = ParseAndValidateA(((char)value).ToString(), FieldValidators.G05Validator);
            }
        }

        /// <summary>
        /// Number of error entries: kept equal to _Errors.Count by the error methods and
        /// FieldCodeAdded, and used by LoadMessage as the number of 4-character error entries to
        /// read.
        /// </summary>
        public int G06 { get; private set; }

        [IgnoreSetDefault]
        public int NumberofErrorCodes
        {
            get
            {
                return G06;
            }
            set
            {
                G06 = ParseAndValidateN(value, FieldValidators.G06Validator);
            }
        }

        public string G07 { get; private set; }

        [IgnoreSetDefault]
        public string DispositionMessage
        {
            get
            {
                return G07;
            }
            set
            {
                G07 = ParseAndValidateAEN(value, FieldValidators.G07Validator);
            }
        }

        public string G27 { get; private set; }

        [IgnoreSetDefault]
        public Language LanguageoftheInsured
        {
            get
            {
                return (Language)G27[0];
            }
            set
            {
                G27 = ParseAndValidateA(((char)value).ToString(), FieldValidators.G27V4Validator);
            }
        }

        /// <summary>
        /// Number of display messages: kept equal to _Messages.Count, and used by LoadMessage as
        /// the number of 75-character messages to read.
        /// </summary>
        public int G31 { get; private set; }

        [IgnoreSetDefault]
        public int DisplayMessageCount
        {
            get
            {
                return G31;
            }
            set
            {
                G31 = ParseAndValidateN(value, FieldValidators.G31Validator);
            }
        }

        /// <summary>
        /// Character length of the embedded transaction text; 0 means there is none, and parsing
        /// and all three writers then skip G40.
        /// </summary>
        public int G39 { get; private set; }

        [IgnoreSetDefault]
        public int EmbeddedTransactionLength
        {
            get
            {
                return G39;
            }
            set
            {
                G39 = ParseAndValidateN(value, FieldValidators.G39PredeterminationAckValidator);
            }
        }

        [IgnoreSetDefault]
        public CDAnetMessage G40 { get; private set; }

        /// <summary>
        /// The setter is internal, so outside code attaches a transaction through
        /// AddEmbeddedTransaction, which also sets G39.
        /// </summary>
        [IgnoreSetDefault]
        public CDAnetMessage EmbeddedTransaction
        {
            get
            {
                return G40;
            }
            internal set
            {
                G40 = value;
            }
        }

        /// <summary>
        /// Holds the FormId enum as its integer value, and FormID converts in both directions.
        /// </summary>
        public int G42 { get; private set; }

        [IgnoreSetDefault]
        public FormId FormID
        {
            get
            {
                return (FormId)G42;
            }
            set
            {
                G42 = ParseAndValidateN((int)value, FieldValidators.G42Validator);
            }
        }

        public int G46 { get; private set; }

        [IgnoreSetDefault]
        public int CurrentPredeterminationPageNumber
        {
            get
            {
                return G46;
            }
            set
            {
                G46 = ParseAndValidateN(value, FieldValidators.G46Validator);
            }
        }

        public int G47 { get; private set; }

        [IgnoreSetDefault]
        public int LastPredeterminationPageNumber
        {
            get
            {
                return G47;
            }
            set
            {
                G47 = ParseAndValidateN(value, FieldValidators.G47Validator);
            }
        }

        /// <summary>
        /// AsReadOnly wraps the live list, so callers see later changes but must add or remove
        /// entries through the methods below.
        /// </summary>
        [IgnoreSetDefault]
        public ReadOnlyCollection<Messages> Messages
        {
            get
            {
                return _Messages.AsReadOnly();
            }
        }

        [IgnoreSetDefault]
        public ReadOnlyCollection<Errors> Errors
        {
            get
            {
                return _Errors.AsReadOnly();
            }
        }

        /// <summary>
        /// The base call runs first. Each read below starts where the previous field ends: A07 sits
        /// at 28 and is 5 wide, so A11 is at 33, and G01 at 47 is 14 wide, so G05 is at 61.
        /// </summary>
        public override void LoadMessage(string payload)
        {
            // Both lists are cleared first so that loading into a reused instance does not append
            // to old entries.
            _Errors.Clear();
            _Messages.Clear();
            base.LoadMessage(payload);

            A07 = ParseAndValidateN(payload, 28, FieldValidators.A07V4Validator);
            A11 = ParseAndValidateA(payload, 33, FieldValidators.A11Validator);
            B01 = ParseAndValidateAN(payload, 34, FieldValidators.B01Validator);
            B02 = ParseAndValidateAN(payload, 43, FieldValidators.B02Validator);
            G01 = ParseAndValidateAN(payload, 47, FieldValidators.G01Validator);
            G05 = ParseAndValidateA(payload, 61, FieldValidators.G05Validator);
            G06 = ParseAndValidateN(payload, 62, FieldValidators.G06Validator);
            G07 = ParseAndValidateAEN(payload, 64, FieldValidators.G07Validator);
            G04 = ParseAndValidateD(payload, 139, FieldValidators.G04Validator);
            G27 = ParseAndValidateA(payload, 146, FieldValidators.G27V4Validator);
            G31 = ParseAndValidateN(payload, 147, FieldValidators.G31Validator);
            G39 = ParseAndValidateN(payload, 149, FieldValidators.G39PredeterminationAckValidator);
            // 153 is where G39 (4 digits from 149) ends, and the variable-length part begins
            // there.
            int cursor = 153;

            // G31, read just above, sets how many 75-character messages are read.
            for (int i = 1; i <= G31; i++)
            {
                _Messages.Add(new Messages(A03, A04)
                {
                    G32 = ParseAndValidateAEN(payload, cursor, FieldValidators.G32Validator)
                });
                cursor += 75;
            }
            // The form ID and page numbers follow the messages, so their offsets depend on G31:
            // with two messages the cursor is 153 + 150 = 303, which puts G42 at 303, G46 at 305,
            // G47 at 306 and the first error at 307.
            G42 = ParseAndValidateN(payload, cursor, FieldValidators.G42Validator);
            G46 = ParseAndValidateN(payload, cursor + 2, FieldValidators.G46Validator);
            G47 = ParseAndValidateN(payload, cursor + 3, FieldValidators.G47Validator);
            cursor += 4;

            // Each error takes 4 characters, with F07 at the cursor and G08 one character later.
            for (int i = 1; i <= G06; i++)
            {
                _Errors.Add(new Errors
                {
                    F07 = ParseAndValidateN(payload, cursor, FieldValidators.F07Validator),
                    G08 = ParseAndValidateN(payload, cursor + 1, FieldValidators.G08Validator)
                });
                cursor += 4;
            }

            // The embedded transaction is the G39 characters that follow the errors, and it is
            // parsed into its own message object.
            if (G39 != 0)
            {
                // A failure while cutting out or parsing the embedded text is swallowed, so G40
                // keeps its previous value and the fields already loaded stand.
                try
                {
                    string embeddedTransaction = payload.Substring(cursor, G39);
                    G40 = GetCDAnetMessageFromPayload(embeddedTransaction);
                }
                catch (Exception) { }
            }
        }

        public override void Validate()
        {
            base.Validate();
        }

        /// <summary>
        /// A07 is written as a five-character placeholder because the total length is known only
        /// once everything has been appended.
        /// </summary>
        public override string ToString()
        {
            StringBuilder output = new StringBuilder();
            // A01 to A05 take 12 + 6 + 2 + 2 + 6 = 28 characters, which is why the placeholder
            // sits at index 28.
            output.Append(OutputAN(A01, 12));
            output.Append(OutputN(A02, 6));
            output.Append(OutputAN(A03, 2));
            output.Append(OutputAN(A04, 2));
            output.Append(OutputN(A05, 6));
            output.Append(OutputTempMsgLength("*****", 5));
            output.Append(OutputA(A11, 1));
            output.Append(OutputAN(B01, 9));
            output.Append(OutputAN(B02, 4));
            output.Append(OutputAN(G01, 14));
            output.Append(OutputA(G05, 1));
            output.Append(OutputN(G06, 2));
            output.Append(OutputAEN(G07, 75));
            output.Append(OutputD(G04, 7, false));
            output.Append(OutputA(G27, 1));
            output.Append(OutputN(G31, 2));
            output.Append(OutputN(G39, 4));

            // Writes one entry per list item, so G31 and the list size must match for LoadMessage
            // to read the output back.
            foreach (Messages message in _Messages)
            {
                output.Append(OutputAN(message.G32, 75));
            }

            output.Append(OutputN(G42, 2));
            output.Append(OutputN(G46, 1));
            output.Append(OutputN(G47, 1));

            foreach (Errors error in _Errors)
            {
                output.Append(OutputN(error.F07, 1));
                output.Append(OutputN(error.G08, 3));
            }

            // A nonzero length and an attached object are both required before the embedded text
            // is appended.
            if (G39 != 0 && G40 != null)
            {
                output.Append(G40.ToString());
            }

            // Replace is limited to the 5 characters at index 28, so any other occurrence of the
            // placeholder text further on is left alone; for a 400-character result the
            // placeholder becomes OutputN(400, 5).
            int length = output.Length;
            output = output.Replace("*****", OutputN(length, 5), 28, 5);

            return output.ToString();
        }

        /// <summary>
        /// Each field value is prefixed with its label from CodeDictionary in the requested
        /// language. Unlike ToString, this prints the stored A07 and does not recompute it.
        /// </summary>
        public override string GetParsedVersion(Language language, bool includeHeaderFooter = true)
        {
            StringBuilder output = new StringBuilder();

            // Left out when called for an embedded transaction, as the G40 call below does.
            if (includeHeaderFooter)
            {
                output.Append(CodeDictionary.GetParsedVersionHeader(language));
            }
            output.Append(CodeDictionary.GetParsingInfo("A01", language) + OutputAN(A01, 12));
            output.Append(CodeDictionary.GetParsingInfo("A02", language) + OutputN(A02, 6));
            output.Append(CodeDictionary.GetParsingInfo("A03", language) + OutputAN(A03, 2));
            output.Append(CodeDictionary.GetParsingInfo("A04", language) + OutputAN(A04, 2));
            output.Append(CodeDictionary.GetParsingInfo("A05", language) + OutputN(A05, 6));
            output.Append(CodeDictionary.GetParsingInfo("A07", language) + OutputN(A07, 5));
            output.Append(CodeDictionary.GetParsingInfo("A11", language) + OutputA(A11, 1));
            output.Append(CodeDictionary.GetParsingInfo("B01", language) + OutputAN(B01, 9));
            output.Append(CodeDictionary.GetParsingInfo("B02", language) + OutputAN(B02, 4));
            output.Append(CodeDictionary.GetParsingInfo("G01", language) + OutputAN(G01, 14));
            output.Append(CodeDictionary.GetParsingInfo("G05", language) + OutputA(G05, 1));
            output.Append(CodeDictionary.GetParsingInfo("G06", language) + OutputN(G06, 2));
            output.Append(CodeDictionary.GetParsingInfo("G07", language) + OutputAEN(G07, 75));
            output.Append(CodeDictionary.GetParsingInfo("G04", language) + OutputD(G04, 7, true));
            output.Append(CodeDictionary.GetParsingInfo("G27", language) + OutputA(G27, 1));
            output.Append(CodeDictionary.GetParsingInfo("G31", language) + OutputN(G31, 2));
            output.Append(CodeDictionary.GetParsingInfo("G39", language) + OutputN(G39, 4));

            foreach (Messages message in _Messages)
            {
                output.Append(CodeDictionary.GetParsingInfo("G32", language) + OutputAN(message.G32, 75));
            }

            output.Append(CodeDictionary.GetParsingInfo("G42", language) + OutputN(G42, 2));
            output.Append(CodeDictionary.GetParsingInfo("G46", language) + OutputN(G46, 1));
            output.Append(CodeDictionary.GetParsingInfo("G47", language) + OutputN(G47, 1));

            foreach (Errors error in _Errors)
            {
                output.Append(CodeDictionary.GetParsingInfo("F07", language) + OutputN(error.F07, 1));
                output.Append(CodeDictionary.GetParsingInfo("G08", language) + OutputN(error.G08, 3));
            }

            // The embedded transaction is listed in the same language between its own header and
            // footer, with its outer header and footer left out.
            if (G39 != 0 && G40 != null)
            {
                output.Append(CodeDictionary.GetEmbeddedEobHeader(language));
                output.Append(G40.GetParsedVersion(language, false));
                output.Append(CodeDictionary.GetEmbeddedEobFooter(language));
            }

            if (includeHeaderFooter)
            {
                output.Append(CodeDictionary.GetParsedVersionFooter(language));
            }

            return output.ToString();
        }

        /// <summary>
        /// Follows the ToString layout, with fixed literals in place of A02, G01 and G27; the
        /// embedded transaction, if any, is written through its own de-identified form.
        /// </summary>
        public override string GetDeIdentifiedVersion()
        {
            StringBuilder output = new StringBuilder();
            output.Append(OutputAN(A01, 12));
            output.Append("000001");
            output.Append(OutputAN(A03, 2));
            output.Append(OutputAN(A04, 2));
            output.Append(OutputN(A05, 6));
            output.Append(OutputTempMsgLength("*****", 5));
            output.Append(OutputA(A11, 1));
            output.Append(OutputAN(B01, 9));
            output.Append(OutputAN(B02, 4));
            output.Append(new string('X', 14)); // Transaction Reference Number
            output.Append(OutputA(G05, 1));
            output.Append(OutputN(G06, 2));
            output.Append(OutputAEN(G07, 75));
            output.Append(OutputD(G04, 7, false));
            output.Append("E"); // G27
            output.Append(OutputN(G31, 2));
            output.Append(OutputN(G39, 4));

            foreach (Messages message in _Messages)
            {
                output.Append(OutputAN(message.G32, 75));
            }

            output.Append(OutputN(G42, 2));
            output.Append(OutputN(G46, 1));
            output.Append(OutputN(G47, 1));

            foreach (Errors error in _Errors)
            {
                output.Append(OutputN(error.F07, 1));
                output.Append(OutputN(error.G08, 3));
            }

            if (G39 != 0 && G40 != null)
            {
                // The embedded transaction is written through its own de-identified form.
                output.Append(G40.GetDeIdentifiedVersion());
            }

            // The length placeholder is patched as in ToString, from this output's own length.
            int length = output.Length;
            output = output.Replace("*****", OutputN(length, 5), 28, 5);

            return output.ToString();
        }

        /// <summary>
        /// Grows the error or message list so that an indexed field code can be set afterwards. The
        /// code is matched by name against properties of Errors and then of Messages, and both
        /// checks run. fieldDataType reports the matched property's type, or string when nothing
        /// matches.
        /// </summary>
        public override bool FieldCodeAdded(IndexedFieldDetail fieldDetail, out Type fieldDataType)
        {
            bool fieldAdded = false;

            fieldDataType = typeof(string);
            PropertyInfo property = typeof(Errors).GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .FirstOrDefault(c => c.Name == fieldDetail.FieldCode);

            // Check if Errors Property exists
            if (property != null && TransactionsPropertyExistIn(property))
            {
                // With an index, entries are appended until the list holds Index + 1 items; with 1
                // error and index 3, this adds three errors numbered F07 = 2, 3 and 4. If the
                // index already exists, nothing is added and the result stays false.
                if (fieldDetail.Index != -1)
                {
                    for (int i = _Errors.Count; i <= fieldDetail.Index; i++)
                    {
                        fieldDataType = property.PropertyType;
                        _Errors.Add(new Errors
                        {
                            F07 = i + 1
                        });
                        fieldAdded = true;
                    }
                }
                else
                {
                    // An index of -1 means no index was given, so exactly one entry is appended.
                    fieldDataType = property.PropertyType;
                    _Errors.Add(new Errors());
                    fieldAdded = true;
                }
            }

            property = typeof(Messages).GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .FirstOrDefault(c => c.Name == fieldDetail.FieldCode);

            // Check if Messages Property exists
            if (property != null && TransactionsPropertyExistIn(property))
            {
                if (fieldDetail.Index != -1)
                {
                    for (int i = _Messages.Count; i <= fieldDetail.Index; i++)
                    {
                        fieldDataType = property.PropertyType;
                        // Message entries get no numbering, only A03 and A04.
                        _Messages.Add(new Messages(A03, A04));
                        fieldAdded = true;
                    }
                }
                else
                {
                    fieldDataType = property.PropertyType;
                    _Messages.Add(new Messages(A03, A04));
                    fieldAdded = true;
                }
            }

            // Update Items Length
            G06 = _Errors.Count;
            // The counts go straight into the backing fields without their validators, and A07
            // takes the full ToString length, which includes the new entries.
            G31 = _Messages.Count;
            A07 = ToString().Length;

            return fieldAdded;
        }

        public override object GetProperty(string fieldCode)
        {
            // Field codes flagged as embedded-EOB are answered from G40, with null when no
            // transaction is attached; all other codes go to the base lookup.
            IndexedFieldDetail fieldDetail = IndexedFieldDetail.GetIndexedFieldDetails(fieldCode);

            if (fieldDetail.IsEmbeddedEobField)
            {
                if (G40 == null)
                {
                    return null;
                }

                return ReflectionHelper.GetProperty(G40, fieldCode);
            }

            return base.GetProperty(fieldCode);
        }

        public override bool SetProperty(string fieldCode, object value)
        {
            // An embedded-EOB code returns false when G40 is null, and no embedded transaction is
            // created.
            IndexedFieldDetail fieldDetail = IndexedFieldDetail.GetIndexedFieldDetails(fieldCode);

            if (fieldDetail.IsEmbeddedEobField)
            {
                if (G40 == null)
                {
                    return false;
                }

                return ReflectionHelper.SetProperty(G40, fieldCode, value);
            }

            return base.SetProperty(fieldCode, value);
        }

        /// <summary>
        /// The limit check comes first, so an eleventh call throws MaximumLimitReachedException and
        /// leaves the list unchanged. Both values are validated before the entry is appended, then
        /// the count and length are refreshed and the entry's position is returned.
        /// </summary>
        public int AddError(int procedureLineNumber, int errorCode)
        {
            if (_Errors.Count >= 10)
            {
                throw new MaximumLimitReachedException("Cannot add more than 10 errors");
            }

            Errors newError = new Errors
            {
                ProcedureLineNumber = ParseAndValidateN(procedureLineNumber, FieldValidators.F07Validator),
                ErrorCode = ParseAndValidateN(errorCode, FieldValidators.G08Validator)
            };
            _Errors.Add(newError);
            NumberofErrorCodes = _Errors.Count;

            SetMessageLength();

            return _Errors.IndexOf(newError);
        }

        /// <summary>
        /// Appends a prepared entry without validating its fields, under the same 10-entry limit.
        /// IndexOf returns the first equal entry, so an instance that is already in the list
        /// reports its earlier position.
        /// </summary>
        public int AddError(Errors error)
        {
            if (_Errors.Count >= 10)
            {
                throw new MaximumLimitReachedException("Cannot add more than 10 errors");
            }

            _Errors.Add(error);
            NumberofErrorCodes = _Errors.Count;

            SetMessageLength();

            return _Errors.IndexOf(error);
        }

        public void RemoveError(Errors error)
        {
            // List.Remove drops only the first matching entry and does nothing when there is none;
            // the count and length are refreshed either way.
            _Errors.Remove(error);
            NumberofErrorCodes = _Errors.Count;

            SetMessageLength();
        }

        public void RemoveError(int procedureLineNumber)
        {
            // Removes every error that carries this procedure line number, not only the first one.
            _Errors.RemoveAll(p => p.ProcedureLineNumber == procedureLineNumber);
            NumberofErrorCodes = _Errors.Count;

            SetMessageLength();
        }

        /// <summary>
        /// Renumbers the first error with the given line number, and throws
        /// ArgumentOutOfRangeException when no error matches; no count changes, so SetMessageLength
        /// is not called.
        /// </summary>
        public void SetProcedureLineNumber(int procedureLineNumber, int value)
        {
            Errors error = _Errors.FirstOrDefault(e => e.ProcedureLineNumber == procedureLineNumber);

            if (error == null)
            {
                throw new ArgumentOutOfRangeException(string.Format("Procedure does not exist for Line Number: {0}", procedureLineNumber));
            }

            SetProcedureLineNumber(error, value);
        }

        public void SetProcedureLineNumber(Errors error, int value)
        {
            // The entry need not belong to this message's list; only the value is checked, by the
            // F07 validator.
            error.ProcedureLineNumber = ParseAndValidateN(value, FieldValidators.F07Validator);
        }

        public void SetErrorCode(int procedureLineNumber, int value)
        {
            // Matches on the first error with this line number, so when several errors share a
            // line only that first one is changed.
            Errors error = _Errors.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);

            if (error == null)
            {
                throw new ArgumentOutOfRangeException(string.Format("Error does not exist for Line Number: {0}", procedureLineNumber));
            }

            SetErrorCode(error, value);
        }

        public void SetErrorCode(Errors error, int value)
        {
            error.ErrorCode = ParseAndValidateN(value, FieldValidators.G08Validator);
        }

        /// <summary>
        /// Follows the AddError pattern with a 40-entry limit, and the text is validated as a G32
        /// value before the entry is created.
        /// </summary>
        public int AddDisplayMessage(string message)
        {
            if (_Messages.Count >= 40)
            {
                throw new MaximumLimitReachedException("Cannot add more than 40 display messages");
            }

            Messages newMessage = new Messages(A03, A04)
            {
                DisplayMessage = ParseAndValidateAEN(message, FieldValidators.G32Validator)
            };
            _Messages.Add(newMessage);
            DisplayMessageCount = _Messages.Count;

            SetMessageLength();

            return _Messages.IndexOf(newMessage);
        }

        public void RemoveDisplayMessage(Messages displayMessage)
        {
            // Removes only the first matching entry; the count and length are refreshed even when
            // nothing was removed.
            _Messages.Remove(displayMessage);
            DisplayMessageCount = _Messages.Count;

            SetMessageLength();
        }

        public void SetDisplayMessage(int index, string value)
        {
            // A null result from GetAtIndex is treated as a missing index and raised as
            // ArgumentOutOfRangeException.
            Messages message = ReflectionHelper.GetAtIndex(_Messages, index);

            if (message == null)
            {
                throw new ArgumentOutOfRangeException(string.Format("Message does not exist for Index: {0}", index));
            }

            SetDisplayMessage(message, value);
        }

        public void SetDisplayMessage(Messages message, string value)
        {
            message.DisplayMessage = ParseAndValidateAEN(value, FieldValidators.G32Validator);
        }

        /// <summary>
        /// G39 records the transaction's serialized length at this moment, so it reflects later
        /// changes to that object only if this is called again.
        /// </summary>
        public void AddEmbeddedTransaction(CDAnetMessage embeddedTransaction)
        {
            EmbeddedTransaction = embeddedTransaction;
            EmbeddedTransactionLength = embeddedTransaction.ToString().Length;

            SetMessageLength();
        }
    }
}
