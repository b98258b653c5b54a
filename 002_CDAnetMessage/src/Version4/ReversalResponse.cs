using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text;

namespace CDAnetMessage.Version4
{
    /// <summary>
    /// Insurer's answer to a version 4 reversal: mailbox indicator, status, disposition text and up
    /// to 10 three-digit error codes. The fixed part is 139 characters plus 3 per error.
    /// </summary>
    public class ReversalResponse : CDAnetMessage
    {
        /// <summary>
        /// The backing list stays private so every change goes through methods that update G06 and
        /// A07.
        /// </summary>
        List<Errors> _Errors { get; set; } = new List<Errors>();

        public ReversalResponse() : base() { }

        public ReversalResponse(string quatavioProviderNumber,
                        string providerOfficeNumber,
                        int carrierIdentificationNumber,
                        int officeSequenceNumber,
                        string transactionReferenceNumber,
                        ResponseStatus responseStatus,
                        string dispositionMessage = "",
                        string prefix = "HD*")
                        : base(quatavioProviderNumber, providerOfficeNumber, carrierIdentificationNumber, officeSequenceNumber, prefix)
        {
            // The list is empty on a new instance; clearing and zeroing here keeps G06 in step
            // with it.
            _Errors.Clear();
            NumberofErrorCodes = 0;
            TransactionReferenceNumber = transactionReferenceNumber;
            ResponseStatus = responseStatus;
            DispositionMessage = dispositionMessage;

            SetMessageLength();
        }

        /// <summary>
        /// Copies the routing fields and the reference number of the reversed claim from the
        /// reversal, so the response is addressed back to the same provider and office.
        /// </summary>
        public ReversalResponse(Reversal reversal,
                                string dispositionMessage = "",
                                ResponseStatus responseStatus = ResponseStatus.Accepted)
        {
            _Errors.Clear();
            NumberofErrorCodes = 0;
            TransactionPrefix = reversal.TransactionPrefix;
            OfficeSequenceNumber = reversal.OfficeSequenceNumber;
            CarrierIdentificationNumber = reversal.CarrierIdentificationNumber;
            QUATAVIOProviderNumber = reversal.QUATAVIOProviderNumber;
            ProviderOfficeNumber = reversal.ProviderOfficeNumber;
            TransactionReferenceNumber = reversal.TransactionReferenceNumber;
            ResponseStatus = responseStatus;
            DispositionMessage = dispositionMessage;

            SetMessageLength();
        }

        public override string A03 => "04";

        public override string A04 => "12";

        /// <summary>
        /// A11
        /// </summary>
        public string A11 { get; private set; }
        /// <summary>
        /// A11
        /// </summary>
        [IgnoreSetDefault]
        public MailboxIndicator MailboxIndicator
        {
            // A11 is null until it is set or loaded, so reading this before then throws.
            get { return (MailboxIndicator)A11[0]; }
            set { A11 = ParseAndValidateA(((char)value).ToString(), FieldValidators.A11Validator); }
        }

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
        /// G05
        /// </summary>
        public string G05 { get; private set; }
        /// <summary>
        /// G05
        /// </summary>
        [IgnoreSetDefault]
        public ResponseStatus ResponseStatus
        {
            // G05 stores the enum's character value as a one-letter string.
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


        public override void LoadMessage(string payload)
        {
            _Errors.Clear();

            base.LoadMessage(payload);

            // Version 4 widens A07 to five characters and adds A11 right after it, so B01 starts at
            // 34 instead of 32.
            A07 = ParseAndValidateN(payload, 28, FieldValidators.A07V4Validator);
            A11 = ParseAndValidateA(payload, 33, FieldValidators.A11Validator);
            B01 = ParseAndValidateAN(payload, 34, FieldValidators.B01Validator);
            B02 = ParseAndValidateAN(payload, 43, FieldValidators.B02Validator);
            G01 = ParseAndValidateAN(payload, 47, FieldValidators.G01Validator);
            G05 = ParseAndValidateA(payload, 61, FieldValidators.G05Validator);
            G06 = ParseAndValidateN(payload, 62, FieldValidators.G06Validator);
            G07 = ParseAndValidateAEN(payload, 64, FieldValidators.G07Validator);
            // Error codes follow the 75-character G07 from 139, three digits each; G06 = 2 reads
            // codes at 139 and 142.
            for (int i = 1, startIndex = 139; i <= G06; i++)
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

        /// <summary>
        /// Base length is 139 plus 3 per error; with two errors A07 is 145.
        /// </summary>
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
            messageBuilder.Append(OutputTempMsgLength("*****", 5));
            messageBuilder.Append(OutputA(A11, 1));
            messageBuilder.Append(OutputAN(B01, 9));
            messageBuilder.Append(OutputAN(B02, 4));

            // Free form fields consolidated in one section
            messageBuilder.Append(OutputAN(G01, 14));

            // Response specific fields
            messageBuilder.Append(OutputA(G05, 1));
            messageBuilder.Append(OutputN(G06, 2));
            messageBuilder.Append(OutputAEN(G07, 75));

            foreach (var error in _Errors)
            {
                messageBuilder.Append(OutputN(error.G08, 3));
            }

            int length = messageBuilder.Length;
            // Replace temp message length with actual (A07)
            messageBuilder = messageBuilder.Replace("*****", OutputN(length, 5), 28, 5);

            return messageBuilder.ToString();
        }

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
            parsedVersion.Append(CodeDictionary.GetParsingInfo("A07", language) + OutputN(A07, 5));
            parsedVersion.Append(CodeDictionary.GetParsingInfo("A11", language) + OutputA(A11, 1));
            parsedVersion.Append(CodeDictionary.GetParsingInfo("B01", language) + OutputAN(B01, 9));
            parsedVersion.Append(CodeDictionary.GetParsingInfo("B02", language) + OutputAN(B02, 4));

            // Free form fields consolidated in one section
            parsedVersion.Append(CodeDictionary.GetParsingInfo("G01", language) + OutputAN(G01, 14));

            // Response specific fields
            parsedVersion.Append(CodeDictionary.GetParsingInfo("G05", language) + OutputA(G05, 1));
            parsedVersion.Append(CodeDictionary.GetParsingInfo("G06", language) + OutputN(G06, 2));
            parsedVersion.Append(CodeDictionary.GetParsingInfo("G07", language) + OutputAEN(G07, 75));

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
        /// A02 and G01 are masked; mailbox, status, message and error codes are kept.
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
            messageBuilder.Append(OutputTempMsgLength("*****", 5));
            messageBuilder.Append(OutputA(A11, 1));
            messageBuilder.Append(OutputAN(B01, 9));
            messageBuilder.Append(OutputAN(B02, 4));

            // Free form fields consolidated in one section
            messageBuilder.Append(new string('X', 14));

            // Response specific fields
            messageBuilder.Append(OutputA(G05, 1));
            messageBuilder.Append(OutputN(G06, 2));
            messageBuilder.Append(OutputAEN(G07, 75));

            foreach (var error in _Errors)
            {
                messageBuilder.Append(OutputN(error.G08, 3));
            }

            int length = messageBuilder.Length;
            // Replace temp message length with actual (A07)
            messageBuilder = messageBuilder.Replace("*****", OutputN(length, 5), 28, 5);

            return messageBuilder.ToString();
        }

        /// <summary>
        /// Adds Errors entries for a field code that names an Errors property; an index pads the
        /// list with entries up to that index, and -1 appends one entry.
        /// </summary>
        public override bool FieldCodeAdded(IndexedFieldDetail fieldDetail, out Type fieldDataType)
        {
            bool fieldAdded = false;
            fieldDataType = typeof(string);

            // F07 is not part of this response (Errors limits it to 11 and 13), so only G08 and
            // its alias add entries here.
            if (typeof(Errors).GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Where(a => a.Name == fieldDetail.FieldCode).FirstOrDefault() is PropertyInfo property && TransactionsPropertyExistIn(property))
            {
                if (fieldDetail.Index != -1)
                {
                    for (int i = _Errors.Count; i <= fieldDetail.Index; i++)
                    {
                        fieldDataType = property.PropertyType;
                        _Errors.Add(new Errors());
                        fieldAdded = true;
                    }
                }
                else
                {
                    fieldDataType = property.PropertyType;
                    _Errors.Add(new Errors());
                    fieldAdded = true;
                }
            }

            // Count and length are recomputed even when nothing was added.
            G06 = _Errors.Count;
            A07 = ToString().Length;
            return fieldAdded;
        }

        public int AddError(int errorCode)
        {
            // The cap of 10 matches the error block size of the other responses.
            if (_Errors.Count >= 10)
            {
                throw new MaximumLimitReachedException("Cannot add more than 10 errors");
            }

            var error = new Errors() { ErrorCode = ParseAndValidateN(errorCode, FieldValidators.G08Validator) };
            _Errors.Add(error);

            NumberofErrorCodes = _Errors.Count;
            SetMessageLength();

            // Returns the new entry's position, which SetErrorCode(int, int) accepts.
            return _Errors.IndexOf(error);
        }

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
            _Errors.Remove(error);

            NumberofErrorCodes = _Errors.Count;
            SetMessageLength();
        }

        public void SetErrorCode(int index, int value)
        {
            var error = ReflectionHelper.GetAtIndex<Errors>(_Errors, index);

            if (error == null)
            {
                throw new ArgumentOutOfRangeException($"Error does not exist for Index: {index}");
            }

            SetErrorCode(error, value);
        }

        public void SetErrorCode(Errors error, int value)
        {
            error.ErrorCode = ParseAndValidateN(value, FieldValidators.G08Validator);
        }
    }
}
