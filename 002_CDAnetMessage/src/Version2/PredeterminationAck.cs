/*
 * Builds, parses and renders the version 2 predetermination acknowledgement, which is a
 * fixed-width text message. Each field lives in a code-named backing property such as G01 or G05,
 * and is set through a named wrapper property that validates the value. The repeating error
 * entries sit in a private list, and its count is mirrored into G06. Constructors fill the fields
 * and end with SetMessageLength, and LoadMessage reads the fields back from fixed offsets.
 * ToString and GetDeIdentifiedVersion write the fields at those same offsets and patch the total
 * length into the four characters at offset 28.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace CDAnetMessage.Version2
{
    /// <summary>
    /// The header runs from offset 0 to 31 and the body from B01 through G04 is 113 characters, so
    /// the fixed part is 145 characters plus four per error entry; a reply with two errors is 145 +
    /// 8 = 153 characters.
    /// </summary>
    public class PredeterminationAck : CDAnetMessage
    {
        /// <summary>
        /// Backing list for the error entries, kept private so changes go through methods that
        /// refresh G06 and the message length.
        /// </summary>
        List<Errors> _Errors { get; set; } = new List<Errors>();

        /// <summary>
        /// Leaves every field unset, and G05 stays null, so reading ResponseStatus fails until
        /// LoadMessage or the ResponseStatus setter fills it.
        /// </summary>
        public PredeterminationAck()
        {

        }

        public PredeterminationAck(string quatavioProviderNumber, string providerOfficeNumber, int carrierIdentificationNumber, int officeSequenceNumber, double totalAmountOfService,
            string transactionReferenceNumber, string dispositionMessage = "", ResponseStatus responseStatus = ResponseStatus.Accepted,
            string employerCertifiedFlag = "N", string prefix = "HD*") : base(quatavioProviderNumber, providerOfficeNumber, carrierIdentificationNumber, officeSequenceNumber, prefix)
        {
            // Each field goes through its validating setter, and SetMessageLength runs last so the
            // stored length reflects every value set above.
            _Errors.Clear();
            NumberofErrorCodes = 0;
            TotalAmountofService = totalAmountOfService;
            TransactionReferenceNumber = transactionReferenceNumber;
            ResponseStatus = responseStatus;
            DispositionMessage = dispositionMessage;
            EmployerCertifiedFlag = employerCertifiedFlag;
            SetMessageLength();
        }

        /// <summary>
        /// Copies the header fields from the request rather than passing them to a base
        /// constructor, so the acknowledgement echoes the request's prefix, sequence, carrier and
        /// provider numbers.
        /// </summary>
        public PredeterminationAck(Predetermination predetermination, string transactionReferenceNumber, string dispositionMessage = "", ResponseStatus responseStatus = ResponseStatus.Accepted, string employerCertifiedFlag = "N") {
            _Errors.Clear();
            NumberofErrorCodes = 0;
            TransactionPrefix = predetermination.TransactionPrefix;
            ProvidersSequenceNumber = predetermination.ProvidersSequenceNumber;
            CarrierIdentificationNumber = predetermination.CarrierIdentificationNumber;
            QUATAVIOProviderNumber = predetermination.QUATAVIOProviderNumber;
            ProviderOfficeNumber = predetermination.ProviderOfficeNumber;
            // The total is the claimed dentist fees plus the lab fees over all procedures, and
            // DefaultIfEmpty(0) makes an empty list give 0; fees of 100 and 50 with lab fees of 20
            // and 0 give 170.
            var totalAmountOfService = predetermination.Procedures.Select(p => p.DentistsFeeClaimed).DefaultIfEmpty(0).Sum() +
                predetermination.Procedures.Select(p => p.LabFee).DefaultIfEmpty(0).Sum();
            TotalAmountofService = totalAmountOfService;
            TransactionReferenceNumber = transactionReferenceNumber;
            ResponseStatus = responseStatus;
            DispositionMessage = dispositionMessage;
            EmployerCertifiedFlag = employerCertifiedFlag;
            SetMessageLength();
        }

        /// <summary>
        /// Message version and transaction code, written into the header slots at offsets 18 and
        /// 20.
        /// </summary>
        public override string A03 => "02";
        public override string A04 => "13";

        public string G01 { get; private set; }

        /// <summary>
        /// AN 14. Identifier assigned by the dental insurance carrier for this predetermination transaction. Perhaps pre-estimate number. It will provide a consistent means for both provider and carrier to identify the predetermination/preauthorization reflected in this transaction.
        /// </summary>
        [IgnoreSetDefault]
        public string TransactionReferenceNumber { 
            get
            {
                return G01;
            }
            set
            {
                G01 = ParseAndValidateAN(value, FieldValidators.G01Validator);
            }
        }


        public string G02 { get; private set; }

        /// <summary>
        /// A 1.Employer flag of the subscriber covered by the benefit (Y/N).
        /// </summary>
        [IgnoreSetDefault]
        public string EmployerCertifiedFlag
        {
            get
            {
                return G02;
            }
            set
            {
                G02 = ParseAndValidateA(value, FieldValidators.G02V2Validator);
            }
        }

        public double G04 { get; private set; }

        /// <summary>
        /// D 7,2 Total amount charged/claimed for dental services.
        /// </summary>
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

        /// <summary>
        /// A 1. Primary status of the predetermination processed by the carrier/payer. See Table 2-7.
        /// </summary>
        [IgnoreSetDefault]
        public ResponseStatus ResponseStatus
        {
            get
            {
                // Casts the single stored character back to the enum, which needs G05 to have been
                // set first.
                return (ResponseStatus)G05[0];
            }
            set
            {
                // Stores the enum as its one-character code, so the enum's values are characters.
                G05 = ParseAndValidateA(((char)value).ToString(), FieldValidators.G05Validator);
            }
        }


        public int G06 { get; private set; }

        /// <summary>
        /// N 2. Quantity of occurrences of the following two fields (maximum 10). See Table 2-8.
        /// </summary>
        [IgnoreSetDefault]
        public int NumberofErrorCodes
        {
            get
            {
                return G06;
            }
            set
            {
                // Setting this by hand does not change the error list; ToString writes one entry
                // per list item whatever this holds, while LoadMessage trusts it to count the
                // entries it reads.
                G06 = ParseAndValidateN(value, FieldValidators.G06Validator);
            }
        }


        public string G07 { get; private set; }

        /// <summary>
        /// AN 75. A comment or explanation of the predetermination primary status.
        /// </summary>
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

        /// <summary>
        /// An Array of Errors, the number of errors are populated from NumberofErrorCodes
        /// </summary>
        [IgnoreSetDefault]
        public ReadOnlyCollection<Errors> Errors => _Errors.AsReadOnly();

        public override void LoadMessage(string payload)
        {
            // Clearing first keeps a reload from appending to entries left from an earlier
            // message.
            _Errors.Clear();
            base.LoadMessage(payload);
            /*--------------------------------------------------------*/
            A07 = ParseAndValidateN(payload, 28, FieldValidators.A07V2Validator);
            /*--------------------------------------------------------*/
            B01 = ParseAndValidateAN(payload, 32, FieldValidators.B01Validator);
            /*--------------------------------------------------------*/
            B02 = ParseAndValidateAN(payload, 41, FieldValidators.B02Validator);
            /*--------------------------------------------------------*/
            G01 = ParseAndValidateAN(payload, 45, FieldValidators.G01Validator);
            /*--------------------------------------------------------*/
            G05 = ParseAndValidateA(payload, 59, FieldValidators.G05Validator);
            /*--------------------------------------------------------*/
            G06 = ParseAndValidateN(payload, 60, FieldValidators.G06Validator);
            /*--------------------------------------------------------*/
            G07 = ParseAndValidateAEN(payload, 62, FieldValidators.G07Validator);
            /*--------------------------------------------------------*/
            G02 = ParseAndValidateA(payload, 137, FieldValidators.G02V2Validator);
            /*--------------------------------------------------------*/
            G04 = ParseAndValidateD(payload, 138, FieldValidators.G04Validator);
            /*--------------------------------------------------------*/
            // Loop Scenario Starts Here
            int startPos = 145;
            // Each error entry is four characters, a one-digit line number then a three-digit
            // code, starting right after G04 at offset 145; with G06 = 2 the entries are read at
            // 145 and 149.
            for (int loopIterativeCount = 1; loopIterativeCount <= G06; loopIterativeCount++)
            {
                _Errors.Add(new Errors()
                {
                    F07 = ParseAndValidateN(payload, startPos, FieldValidators.F07Validator),
                    G08 = ParseAndValidateN(payload, startPos + 1, FieldValidators.G08Validator),
                });
                startPos = startPos + 4;
            }
        }

        public override void Validate()
        {
            // Adds no checks of its own beyond the base validation.
            base.Validate();

        }
        public override string ToString()
        {
            StringBuilder message = new StringBuilder();
            message.Append(OutputAN(A01, 12)); //A01
            message.Append(OutputN(A02, 6)); // A02
            message.Append(OutputAN(A03, 2)); // A03
            message.Append(OutputAN(A04, 2)); // A04
            message.Append(OutputN(A05, 6)); // A05
            // Reserves the four length characters at offset 28 so every later offset matches the
            // ones LoadMessage reads.
            message.Append(OutputTempMsgLength("****", 4)); // Temporary Message length to be replaced at the end
            /*----------------------------------------------------------------------------------------*/
            message.Append(OutputAN(B01, 9)); // B01
            message.Append(OutputAN(B02, 4)); // B02
            // Fields are written in wire order rather than code order, with G05, G06 and G07
            // before G02 and G04, matching the LoadMessage offsets.
            message.Append(OutputAN(G01, 14)); // G01
            message.Append(OutputA(G05, 1)); // G05
            message.Append(OutputN(G06, 2)); // G06
            message.Append(OutputAN(G07, 75)); // G07
            message.Append(OutputA(G02, 1)); // G02
            message.Append(OutputD(G04, 7, false)); // G04
            foreach (var err in _Errors)
            {
                message.Append(OutputN(err.F07, 1)); // F07
                message.Append(OutputN(err.G08, 3)); // G08
            }
            var messageLength = message.Length;
            // The replacement is limited to the four characters at offset 28, so a "****" inside
            // the disposition message is left alone; the length is measured while the placeholder
            // fills the length slot.
            message = message.Replace("****", OutputN(messageLength, 4), 28, 4);
            return message.ToString();
        }

        public override string GetParsedVersion(Language language, bool includeHeaderFooter = true)
        {
            StringBuilder message = new StringBuilder();
            // Header and footer text come from CodeDictionary for the chosen language and are left
            // out when includeHeaderFooter is false.
            if (includeHeaderFooter)
            {
                message.Append(CodeDictionary.GetParsedVersionHeader(language));
            }
            /*----------------------------------------------------------------------------------------*/
            message.Append(CodeDictionary.GetParsingInfo("A01", language) + OutputAN(A01, 12)); // A01
            message.Append(CodeDictionary.GetParsingInfo("A02", language) + OutputN(A02, 6)); // A02
            message.Append(CodeDictionary.GetParsingInfo("A03", language) + OutputAN(A03, 2)); // A03
            message.Append(CodeDictionary.GetParsingInfo("A04", language) + OutputAN(A04, 2)); // A04
            message.Append(CodeDictionary.GetParsingInfo("A05", language) + OutputN(A05, 6)); // A05
            // Unlike ToString, this prints the stored A07 as it is rather than recomputing it.
            message.Append(CodeDictionary.GetParsingInfo("A07", language) + OutputN(A07, 4)); // A07
            /*----------------------------------------------------------------------------------------*/
            message.Append(CodeDictionary.GetParsingInfo("B01", language) + OutputAN(B01, 9)); // B01
            message.Append(CodeDictionary.GetParsingInfo("B02", language) + OutputAN(B02, 4)); // B02
            message.Append(CodeDictionary.GetParsingInfo("G01", language) + OutputAN(G01, 14)); // G01
            message.Append(CodeDictionary.GetParsingInfo("G05", language) + OutputA(G05, 1)); // G05
            message.Append(CodeDictionary.GetParsingInfo("G06", language) + OutputN(G06, 2)); // G06
            message.Append(CodeDictionary.GetParsingInfo("G07", language) + OutputAN(G07, 75)); // G07
            // G02 uses the G02V2 description key, matching the version 2 validator used for this
            // field.
            message.Append(CodeDictionary.GetParsingInfo("G02", language, "G02V2") + OutputA(G02, 1)); // G02
            message.Append(CodeDictionary.GetParsingInfo("G04", language) + OutputD(G04, 7, true)); // G04
            foreach (var err in _Errors)
            {
                message.Append(CodeDictionary.GetParsingInfo("F07", language) + OutputN(err.F07, 1)); // F07
                message.Append(CodeDictionary.GetParsingInfo("G08", language) + OutputN(err.G08, 3)); // G08
            }
            if (includeHeaderFooter)
            {
                message.Append(CodeDictionary.GetParsedVersionFooter(language));
            }
            return message.ToString();
        }


        public override string GetDeIdentifiedVersion()
        {

            StringBuilder messageBuilder = new StringBuilder();
            messageBuilder.Append(OutputAN(A01, 12)); // A01
            // The provider's sequence number becomes a constant, and the carrier's reference
            // number G01 becomes fourteen X characters; both keep their widths, so the offsets and
            // the patched length match ToString.
            messageBuilder.Append("000001"); // A02
            messageBuilder.Append(OutputAN(A03, 2)); // A03
            messageBuilder.Append(OutputAN(A04, 2)); // A04
            messageBuilder.Append(OutputN(A05, 6)); // A05
            messageBuilder.Append(OutputTempMsgLength("****", 4)); // Temporary Message length to be replaced at the end
            /*----------------------------------------------------------------------------------------*/
            messageBuilder.Append(OutputAN(B01, 9)); // B01
            messageBuilder.Append(OutputAN(B02, 4)); // B02
            messageBuilder.Append(new string('X', 14));  // G01
            messageBuilder.Append(OutputA(G05, 1)); // G05
            messageBuilder.Append(OutputN(G06, 2)); // G06
            messageBuilder.Append(OutputAN(G07, 75)); // G07
            messageBuilder.Append(OutputA(G02, 1)); // G02
            messageBuilder.Append(OutputD(G04, 7, false)); // G04
            foreach (var err in _Errors)
            {
                messageBuilder.Append(OutputN(err.F07, 1)); // F07
                messageBuilder.Append(OutputN(err.G08, 3)); // G08
            }
            var messageLength = messageBuilder.Length;
            messageBuilder = messageBuilder.Replace("****", OutputN(messageLength, 4), 28, 4);
            return messageBuilder.ToString();
        }

        public override bool FieldCodeAdded(IndexedFieldDetail fieldDetail, out System.Type fieldDataType)
        {
            bool found = false;
            fieldDataType = typeof(string);
            // Looks up a property of Errors whose name equals the field code, including non-public
            // ones, so codes naming message-level fields find nothing here.
            var propertyInfo = typeof(Errors).GetProperties(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(p => p.Name == fieldDetail.FieldCode);
            if (propertyInfo != null && TransactionsPropertyExistIn(propertyInfo))
            {
                // An index pads the list up to and including that position, setting each new
                // entry's F07 to its position plus one; with one entry and Index 3 it adds entries
                // with F07 of 2, 3 and 4. An index already inside the list adds nothing and
                // returns false, with the type left as string.
                if (fieldDetail.Index != -1)
                {
                    for (int i = _Errors.Count; i <= fieldDetail.Index; i++)
                    {
                        fieldDataType = propertyInfo.PropertyType;
                        _Errors.Add(new Errors { F07 = i + 1 });
                        found = true;
                    }
                }
                else
                {
                    // An index of -1 appends a single blank entry.
                    fieldDataType = propertyInfo.PropertyType;
                    _Errors.Add(new Errors());
                    found = true;
                }
            }
            // Runs whether or not anything was found, syncing G06 to the list count and A07 to the
            // rendered length.
            G06 = _Errors.Count;
            A07 = this.ToString().Length;
            return found;
        }
        

        public int AddError(int procedureLineNumber, int errorCode)
        {
            // The cap of ten matches the maximum count that G06 may hold.
            if (_Errors.Count >= 10)
            {
                throw new MaximumLimitReachedException("Cannot add more than 10 errors");
            }
            // Both values pass through the same validators that LoadMessage uses for F07 and G08
            // before the entry is stored.
            Errors error = new Errors()
            {
                ProcedureLineNumber = ParseAndValidateN(procedureLineNumber, FieldValidators.F07Validator),
                ErrorCode = ParseAndValidateN(errorCode, FieldValidators.G08Validator)
            };
            _Errors.Add(error);
            NumberofErrorCodes = _Errors.Count;
            SetMessageLength();
            // Returns the position of the new entry in the list.
            return _Errors.IndexOf(error);
        }

        public int AddError(Errors error)
        {
            if (_Errors.Count >= 10)
            {
                throw new MaximumLimitReachedException("Cannot add more than 10 errors");
            }
            // The given entry is added as it is, without the validators that the other overload
            // applies.
            _Errors.Add(error);
            NumberofErrorCodes = _Errors.Count;
            SetMessageLength();
            return _Errors.IndexOf(error);
        }

        public void RemoveError(Errors error)
        {
            // Removes the first matching entry; if none matches, the list is unchanged but the
            // count and length are still refreshed.
            _Errors.Remove(error);
            NumberofErrorCodes = _Errors.Count;
            SetMessageLength();
        }

        public void RemoveError(int procedureLineNumber)
        {
            // Removes every entry with that line number, not just the first.
            _Errors.RemoveAll(p => p.ProcedureLineNumber == procedureLineNumber);
            NumberofErrorCodes = _Errors.Count;
            SetMessageLength();
        }

        public void SetProcedureLineNumber(int procedureLineNumber, int value)
        {
            // Only the first entry with this line number is changed, and any others with the same
            // number keep their old value.
            var error = _Errors.FirstOrDefault(e => e.ProcedureLineNumber == procedureLineNumber);
            if(error == null)
            {
                throw new ArgumentOutOfRangeException($"Procedure does not exist for Line Number: {procedureLineNumber}");
            }
            SetProcedureLineNumber(error, value);
        }

        public void SetProcedureLineNumber(Errors error, int value)
        {
            // An entry's width in ToString is fixed, so changing a value needs no count or length
            // refresh.
            error.ProcedureLineNumber = ParseAndValidateN(value, FieldValidators.F07Validator);
        }

        public void SetErrorCode(int procedureLineNumber, int value)
        {
            // The lookup is by procedure line number, so this changes the code of the first entry
            // on that line.
            var error = _Errors.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (error == null)
            {
                throw new ArgumentOutOfRangeException($"Error does not exist for Line Number: {procedureLineNumber}");
            }
            SetErrorCode(error, value);
        }

        public void SetErrorCode(Errors error, int value)
        {
            error.ErrorCode = ParseAndValidateN(value, FieldValidators.G08Validator);
        }
    }

}
