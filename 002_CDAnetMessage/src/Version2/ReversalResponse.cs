/*
 * Represents the V.02 reversal response, with header, trailer, transaction reference G01, response
 * status G05, error count G06, disposition text G07, total amount G04, and up to ten three-digit
 * error codes held in a private list. It is built from explicit values, copied from a Reversal, or
 * parsed from a payload. AddError, RemoveError and FieldCodeAdded keep the list, the count G06 and
 * the length A07 in step. ToString writes fields in the order LoadMessage reads them, puts error
 * codes last from offset 144, and patches the length into A07 at offset 28.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text;

namespace CDAnetMessage.Version2
{
    public class ReversalResponse : CDAnetMessage
    {
        /// <summary>
        /// The list itself changes only through this class's methods, since Errors exposes it
        /// read-only; its Count is what gets copied into G06.
        /// </summary>
        List<Errors> _Errors { get; set; } = new List<Errors>();

        public ReversalResponse() : base() { }

        public ReversalResponse(string quatavioProviderNumber,
                        string providerOfficeNumber,
                        int carrierIdentificationNumber,
                        int officeSequenceNumber,
                        double totalAmountOfService,
                        string transactionReferenceNumber,
                        ResponseStatus responseStatus,
                        string dispositionMessage = "",
                        string prefix = "HD*")
                        : base(quatavioProviderNumber, providerOfficeNumber, carrierIdentificationNumber, officeSequenceNumber, prefix)
        {
            // Starts with no error codes, so G06 and the computed length describe an empty list.
            _Errors.Clear();
            NumberofErrorCodes = 0;
            TotalAmountofService = totalAmountOfService;
            TransactionReferenceNumber = transactionReferenceNumber;
            ResponseStatus = responseStatus;
            DispositionMessage = dispositionMessage;

            SetMessageLength();
        }

        /// <summary>
        /// Takes the header and reference from the reversal, and the status defaults to accepted.
        /// </summary>
        public ReversalResponse(Reversal reversal,
                                double totalAmountOfService,
                                string dispositionMessage = "",
                                ResponseStatus responseStatus = ResponseStatus.Accepted)
        {
            _Errors.Clear();
            NumberofErrorCodes = 0;
            TransactionPrefix = reversal.TransactionPrefix;
            ProvidersSequenceNumber = reversal.ProvidersSequenceNumber;
            CarrierIdentificationNumber = reversal.CarrierIdentificationNumber;
            QUATAVIOProviderNumber = reversal.QUATAVIOProviderNumber;
            ProviderOfficeNumber = reversal.ProviderOfficeNumber;
            TransactionReferenceNumber = reversal.TransactionReferenceNumber;
            TotalAmountofService = totalAmountOfService;
            ResponseStatus = responseStatus;
            DispositionMessage = dispositionMessage;

            SetMessageLength();
        }

        public override string A03 => "02";

        public override string A04 => "12";

        /// <summary>
        /// G01
        /// </summary>
        public string G01 { get; private set; }
        /// <summary>
        /// G01
        /// </summary>
        [IgnoreSetDefault]
        public string TransactionReferenceNumber
        {
            get { return G01; }
            set { G01 = ParseAndValidateAN(value, FieldValidators.G01Validator); }
        }

        /// <summary>
        /// G04
        /// </summary>
        public double G04 { get; private set; }
        /// <summary>
        /// G04
        /// </summary>
        [IgnoreSetDefault]
        public double TotalAmountofService
        {
            get { return G04; }
            set { G04 = ParseAndValidateD(value, FieldValidators.G04Validator); }
        }

        /// <summary>
        /// G05
        /// </summary>
        public string G05 { get; private set; }
        /// <summary>
        /// G05
        /// </summary>
        [IgnoreSetDefault]
        public ResponseStatus ResponseStatus
        {
            // Reads the first character of G05 as the enum value, so G05 must hold at least one
            // character. Writing stores the enum's character as a one-character string.
            get { return (ResponseStatus)G05[0]; }
            set { G05 = ParseAndValidateA(((char)value).ToString(), FieldValidators.G05Validator); }
        }

        /// <summary>
        /// G06
        /// </summary>
        public int G06 { get; private set; }
        /// <summary>
        /// G06
        /// </summary>
        [IgnoreSetDefault]
        public int NumberofErrorCodes
        {
            get { return G06; }
            set { G06 = ParseAndValidateN(value, FieldValidators.G06Validator); }
        }

        /// <summary>
        /// G07
        /// </summary>
        public string G07 { get; private set; }
        /// <summary>
        /// G07
        /// </summary>
        [IgnoreSetDefault]
        public string DispositionMessage
        {
            get { return G07; }
            set { G07 = ParseAndValidateAEN(value, FieldValidators.G07Validator); }
        }

        /// <summary>
        /// G08
        /// </summary>
        [IgnoreSetDefault]
        public ReadOnlyCollection<Errors> Errors => _Errors.AsReadOnly();


        /// <summary>
        /// Clears old errors first, so reloading a payload replaces the error list rather than
        /// appending to it.
        /// </summary>
        public override void LoadMessage(string payload)
        {
            _Errors.Clear();

            base.LoadMessage(payload);

            // This message has no A06, so the trailer begins straight after the 28 header
            // characters.
            A07 = ParseAndValidateN(payload, 28, FieldValidators.A07V2Validator);
            B01 = ParseAndValidateAN(payload, 32, FieldValidators.B01Validator);
            B02 = ParseAndValidateAN(payload, 41, FieldValidators.B02Validator);
            G01 = ParseAndValidateAN(payload, 45, FieldValidators.G01Validator);
            G05 = ParseAndValidateA(payload, 59, FieldValidators.G05Validator);
            G06 = ParseAndValidateN(payload, 60, FieldValidators.G06Validator);
            G07 = ParseAndValidateAEN(payload, 62, FieldValidators.G07Validator);
            // G04 is read last among the fixed fields, at 137, after the 75-character G07 that
            // starts at 62.
            G04 = ParseAndValidateD(payload, 137, FieldValidators.G04Validator);
            // Reads one three-digit error code for each unit of G06, at 144, 147, 150 and so on.
            // With G06 of 2, the codes sit at 144 and 147 and the message ends at 150.
            for (int i = 1, startIndex = 144; i <= G06; i++)
            {
                _Errors.Add(new Errors()
                {
                    G08 = ParseAndValidateN(payload, startIndex, FieldValidators.G08Validator)
                });

                startIndex += 3;
            }
        }

        public override void Validate()
        {
            base.Validate();
        }

        public override string ToString()
        {
            StringBuilder messageBuilder = new StringBuilder();

            // Header
            messageBuilder.Append(OutputAN(A01, 12));
            messageBuilder.Append(OutputN(A02, 6));
            messageBuilder.Append(OutputAN(A03, 2));
            messageBuilder.Append(OutputAN(A04, 2));
            messageBuilder.Append(OutputN(A05, 6));

            // Message trailer
            messageBuilder.Append(OutputTempMsgLength("****", 4));
            messageBuilder.Append(OutputAN(B01, 9));
            messageBuilder.Append(OutputAN(B02, 4));

            // Free form fields consolidated in one section
            messageBuilder.Append(OutputAN(G01, 14));

            // Response specific fields
            messageBuilder.Append(OutputA(G05, 1));
            messageBuilder.Append(OutputN(G06, 2));
            messageBuilder.Append(OutputAN(G07, 75));
            // G04 comes after G07 here, which matches LoadMessage's offset 137 rather than the
            // letter order.
            messageBuilder.Append(OutputD(G04, 7));

            // Each stored code adds three characters, so the length written into A07 grows by
            // three per error.
            foreach (var error in _Errors)
            {
                messageBuilder.Append(OutputN(error.G08, 3));
            }

            // Replace searches only positions 28 to 31, right after the 12+6+2+2+6 header
            // characters.
            int length = messageBuilder.Length;
            // Replace temp message length with actual (A07)
            messageBuilder = messageBuilder.Replace("****", OutputN(length, 4), 28, 4);

            return messageBuilder.ToString();
        }

        /// <summary>
        /// Labels each field through CodeDictionary in the same order ToString writes, with one G08
        /// entry per stored error.
        /// </summary>
        public override string GetParsedVersion(Language language, bool includeHeaderFooter = true)
        {
            StringBuilder parsedVersion = new StringBuilder();

            if (includeHeaderFooter)
            {
                parsedVersion.Append(CodeDictionary.GetParsedVersionHeader(language));
            }

            // Header
            parsedVersion.Append(CodeDictionary.GetParsingInfo("A01", language) + OutputAN(A01, 12));
            parsedVersion.Append(CodeDictionary.GetParsingInfo("A02", language) + OutputN(A02, 6));
            parsedVersion.Append(CodeDictionary.GetParsingInfo("A03", language) + OutputAN(A03, 2));
            parsedVersion.Append(CodeDictionary.GetParsingInfo("A04", language) + OutputAN(A04, 2));
            parsedVersion.Append(CodeDictionary.GetParsingInfo("A05", language) + OutputN(A05, 6));

            // Message trailer
            parsedVersion.Append(CodeDictionary.GetParsingInfo("B01", language) + OutputAN(B01, 9));
            parsedVersion.Append(CodeDictionary.GetParsingInfo("B02", language) + OutputAN(B02, 4));

            // Free form fields consolidated in one section
            parsedVersion.Append(CodeDictionary.GetParsingInfo("G01", language) + OutputAN(G01, 14));

            // Response specific fields
            parsedVersion.Append(CodeDictionary.GetParsingInfo("G05", language) + OutputA(G05, 1));
            parsedVersion.Append(CodeDictionary.GetParsingInfo("G06", language) + OutputN(G06, 2));
            parsedVersion.Append(CodeDictionary.GetParsingInfo("G07", language) + OutputAN(G07, 75));
            parsedVersion.Append(CodeDictionary.GetParsingInfo("G04", language) + OutputD(G04, 7, true));

            foreach (var error in _Errors)
            {
                parsedVersion.Append(CodeDictionary.GetParsingInfo("G08", language) + OutputN(error.G08, 3));
            }

            if (includeHeaderFooter)
            {
                parsedVersion.Append(CodeDictionary.GetParsedVersionFooter(language));
            }

            return parsedVersion.ToString();
        }

        /// <summary>
        /// Matches ToString except that A02 becomes a fixed 000001 and G01 is filled with fourteen
        /// X characters; status, count, disposition, amount and error codes are kept.
        /// </summary>
        public override string GetDeIdentifiedVersion()
        {
            StringBuilder messageBuilder = new StringBuilder();

            // Header
            messageBuilder.Append(OutputAN(A01, 12));
            messageBuilder.Append("000001");
            messageBuilder.Append(OutputAN(A03, 2));
            messageBuilder.Append(OutputAN(A04, 2));
            messageBuilder.Append(OutputN(A05, 6));

            // Message trailer
            messageBuilder.Append(OutputTempMsgLength("****", 4));
            messageBuilder.Append(OutputAN(B01, 9));
            messageBuilder.Append(OutputAN(B02, 4));

            // Free form fields consolidated in one section
            messageBuilder.Append(new string('X', 14));

            // Response specific fields
            messageBuilder.Append(OutputA(G05, 1));
            messageBuilder.Append(OutputN(G06, 2));
            messageBuilder.Append(OutputAN(G07, 75));
            messageBuilder.Append(OutputD(G04, 7));

            foreach (var error in _Errors)
            {
                messageBuilder.Append(OutputN(error.G08, 3));
            }

            int length = messageBuilder.Length;
            // Replace temp message length with actual (A07)
            messageBuilder = messageBuilder.Replace("****", OutputN(length, 4), 28, 4);

            return messageBuilder.ToString();
        }

        /// <summary>
        /// Grows the error list when the field code names a public or non-public instance property
        /// of Errors that TransactionsPropertyExistIn accepts, and reports that property's type.
        /// Otherwise nothing is added and the type stays string.
        /// </summary>
        public override bool FieldCodeAdded(IndexedFieldDetail fieldDetail, out Type fieldDataType)
        {
            bool fieldAdded = false;
            fieldDataType = typeof(string);

            if (typeof(Errors).GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Where(a => a.Name == fieldDetail.FieldCode).FirstOrDefault() is PropertyInfo property && TransactionsPropertyExistIn(property))
            {
                // With an index, the list is padded up to that index, and each new entry gets F07
                // one past its position. For example, three existing entries and index 4 add two
                // entries with F07 of 4 and 5, while an index already inside the list adds
                // nothing.
                if (fieldDetail.Index != -1)
                {
                    for (int i = _Errors.Count; i <= fieldDetail.Index; i++)
                    {
                        fieldDataType = property.PropertyType;
                        _Errors.Add(new Errors() { F07 = i + 1 });
                        fieldAdded = true;
                    }
                }
                else
                {
                    // An index of -1 appends a single entry without setting F07.
                    fieldDataType = property.PropertyType;
                    _Errors.Add(new Errors());
                    fieldAdded = true;
                }
            }

            // Runs whether or not an entry was added, so G06 and A07 reflect the current list; A07
            // comes from a full ToString pass.
            G06 = _Errors.Count;
            A07 = ToString().Length;
            return fieldAdded;
        }

        /// <summary>
        /// Validates the code with the G08 validator before adding it and throws once ten codes are
        /// stored. It then refreshes G06 and the length and returns the new entry's position.
        /// </summary>
        public int AddError(int errorCode)
        {
            // Ten is the cap, so with ten codes stored the next call throws and leaves the list
            // unchanged.
            if (_Errors.Count >= 10)
            {
                throw new MaximumLimitReachedException("Cannot add more than 10 errors");
            }

            var error = new Errors() { ErrorCode = ParseAndValidateN(errorCode, FieldValidators.G08Validator) };
            _Errors.Add(error);

            NumberofErrorCodes = _Errors.Count;
            SetMessageLength();

            return _Errors.IndexOf(error);
        }

        /// <summary>
        /// Adds a caller-built entry without validating its code, under the same ten-entry cap.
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

        /// <summary>
        /// Refreshes the count and length even when the entry is not found and the list is
        /// unchanged.
        /// </summary>
        public void RemoveError(Errors error)
        {
            _Errors.Remove(error);

            NumberofErrorCodes = _Errors.Count;
            SetMessageLength();
        }

        /// <summary>
        /// Looks the entry up by position and throws ArgumentOutOfRangeException when
        /// ReflectionHelper.GetAtIndex returns null, before any change is made.
        /// </summary>
        public void SetErrorCode(int index, int value)
        {
            var error = ReflectionHelper.GetAtIndex<Errors>(_Errors, index);

            if (error == null)
            {
                throw new ArgumentOutOfRangeException($"Error does not exist for Index: {index}");
            }

            SetErrorCode(error, value);
        }

        /// <summary>
        /// Changes only the code of an existing entry, so the count stays the same and neither G06
        /// nor the length is refreshed.
        /// </summary>
        public void SetErrorCode(Errors error, int value)
        {
            error.ErrorCode = ParseAndValidateN(value, FieldValidators.G08Validator);
        }
    }
}
