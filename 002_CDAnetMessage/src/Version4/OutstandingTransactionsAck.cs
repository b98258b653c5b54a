using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text;

namespace CDAnetMessage.Version4
{
    /// <summary>
    /// Outstanding-transactions acknowledgment (A03 "04", A04 "14"). G06 mirrors the count of
    /// entries in _Errors, and the mutators here resynchronise it and the message length after each
    /// change.
    /// </summary>
    public class OutstandingTransactionsAck : CDAnetMessage
    {
        private List<Errors> _Errors { get; set; } = new List<Errors>();

        public OutstandingTransactionsAck() { }

        /// <param name="quatavioProviderNumber">Dentist or physician's identifier</param>
        /// <param name="providerOfficeNumber">Dentist or physician's office identifier</param>
        /// <param name="carrierIdentificationNumber">Insurance carrier identifier</param>
        /// <param name="officeSequenceNumber">Office transaction reference number</param>
        /// <param name="responseStatus">
        /// Indicates whether all response transactions have been sent or there are more responses needed.
        /// If the response is say Mailbox message ‘D’ (duplicate), and there are more responses to follow, 
        /// the Response Status equals ‘2’, otherwise 4 (Full response).
        /// </param>
        /// <param name="dispositionMessage">
        /// This element is used to report Mailbox and/or transaction processing errors that do not 
        /// warrant a response of 8.
        /// In the case of a message for which the response contains a non-zero value in the A11 element, 
        /// Disposition Message provides a 75 character textual description of the particular error encountered.
        /// </param>
        public OutstandingTransactionsAck(
            string quatavioProviderNumber, 
            string providerOfficeNumber,
            int carrierIdentificationNumber,
            int officeSequenceNumber,
            string billingProviderNumber = "", 
            ResponseStatus responseStatus = ResponseStatus.NoMoreOutstandingResponsesToFollow,
            string dispositionMessage = "",
            string prefix = "HD*"
        ) : base(quatavioProviderNumber, providerOfficeNumber, carrierIdentificationNumber, officeSequenceNumber, prefix)
        {
            // The list is empty on a new instance, so this clear and the zero count just make the
            // starting state explicit before the length is computed.
            _Errors.Clear();
            this.NumberofErrorCodes = 0;
            // When no billing provider is given, the QUATAVIO provider number is used for B03, so a
            // two-argument call still yields a filled field.
            this.BillingProviderNumber = GetDefault(billingProviderNumber, quatavioProviderNumber);
            this.ResponseStatus = responseStatus;
            this.DispositionMessage = dispositionMessage;

            // Runs last so the stored length reflects every field assigned above.
            SetMessageLength();
        }

        /// <summary>
        /// Creates an Outstanding Transactions Response from an Outstanding Transactions Request in the same session
        /// </summary>
        public OutstandingTransactionsAck
        (
            RequestForOutstandingTransactions requestForOutstandingTransactions,
            string dispositionMessage = "",
            ResponseStatus responseStatus = ResponseStatus.NoMoreOutstandingResponsesToFollow
        )
        {
            // This constructor does not chain to the base fields constructor; every header value
            // that must match the request is copied from it instead.
            _Errors.Clear();

            this.NumberofErrorCodes = 0;

            // Prefix, sequence number, carrier and provider identifiers are taken from the request
            // so the reply pairs with it in the same session.
            this.TransactionPrefix = requestForOutstandingTransactions.TransactionPrefix;
            this.OfficeSequenceNumber = requestForOutstandingTransactions.OfficeSequenceNumber;
            this.CarrierIdentificationNumber = requestForOutstandingTransactions.CarrierIdentificationNumber;
            this.QUATAVIOProviderNumber = requestForOutstandingTransactions.QUATAVIOProviderNumber;
            this.ProviderOfficeNumber = requestForOutstandingTransactions.ProviderOfficeNumber;
            this.BillingProviderNumber = requestForOutstandingTransactions.BillingProviderNumber;
            this.DispositionMessage = dispositionMessage;
            this.ResponseStatus = responseStatus;
            
            SetMessageLength();
        }

        public override string A03 { get { return "04"; } }
        public override string A04 { get { return "14"; } }

        /// <summary>
        /// Mailbox indicator of the response.
        /// </summary>
        public string A11 { get; private set; }

        [IgnoreSetDefault]
        public MailboxIndicator MailboxIndicator
        {
            get
            {
                // Reads the first character of A11 as the enum value, so A11 must be set before
                // this getter is used or it throws.
                return (MailboxIndicator)A11[0];
            }
            set
            {
                // The enum's underlying value is cast to a character, so each member must map to a
                // single character A11Validator accepts.
                A11 = ParseAndValidateA(((char)value).ToString(), FieldValidators.A11Validator);
            }
        }

        /// <summary>
        /// Identifies the transaction billing provider.
        /// </summary>
        public string B03 { get; private set; }

        [IgnoreSetDefault]
        public string BillingProviderNumber
        {
            get
            {
                return B03;
            }
            set
            {
                B03 = ParseAndValidateAN(value, FieldValidators.B03Validator);
            }
        }

        /// <summary>
        /// Indicates whether all response transactions have been sent or there 
        /// are more responses needed.
        /// If the response is say Mailbox message ‘D’ (duplicate), and there are more responses to follow, 
        /// the Response Status equals ‘2’, otherwise 4 (Full response).
        /// </summary>
        public string G05 { get; private set; }

        [IgnoreSetDefault]
        public ResponseStatus ResponseStatus
        {
            get
            {
                // G05 holds one character; reading before it has been set throws.
                return (ResponseStatus)G05[0];
            }
            set
            {
                G05 = ParseAndValidateA(((char)value).ToString(), FieldValidators.G05Validator);
            }
        }

        /// <summary>
        /// Used to denote the total number of error codes to follow. If zero, then no error codes follow.
        /// Maximum of 10.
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

        /// <summary>
        /// This element is used to report Mailbox and/or transaction processing errors that do not warrant 
        /// a response of 8.
        /// In the case of a message for which the response contains a non-zero value in the A11 element, 
        /// Disposition Message provides a 75 character textual description of the particular error encountered.
        /// </summary>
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

        /// <summary>
        /// Error codes reported in the response.
        /// </summary>
        [IgnoreSetDefault]
        public ReadOnlyCollection<Errors> Errors
        {
            get
            {
                return _Errors.AsReadOnly();
            }
        }

        /// <summary>
        /// Offsets are fixed: A11 at 33, B01 at 34, B02 at 43, B03 at 47, G05 at 56, G06 at 57, G07
        /// at 59, and error codes from 134.
        /// </summary>
        public override void LoadMessage(string payload)
        {
            // Clearing first keeps a reload from appending to errors parsed earlier.
            _Errors.Clear();

            base.LoadMessage(payload);

            // A07 – V.4 converted to N
            A07 = ParseAndValidateN(payload, 28, FieldValidators.A07V4Validator);
            // A11 sits directly after the five-character length field that starts at 28.
            A11 = ParseAndValidateA(payload, 33, FieldValidators.A11Validator);
            B01 = ParseAndValidateAN(payload, 34, FieldValidators.B01Validator);
            B02 = ParseAndValidateAN(payload, 43, FieldValidators.B02Validator);
            B03 = ParseAndValidateAN(payload, 47, FieldValidators.B03Validator);
            G05 = ParseAndValidateA(payload, 56, FieldValidators.G05Validator);
            G06 = ParseAndValidateN(payload, 57, FieldValidators.G06Validator);
            G07 = ParseAndValidateAEN(payload, 59, FieldValidators.G07Validator);

            // 134 is 59 plus the 75-character disposition message, so error codes start right
            // after G07.
            int index = 134;

            // G06 must be parsed before this loop because it sets how many three-character codes
            // are read; for example G06 = 2 reads offsets 134 and 137.
            for (int i = 1; i <= G06; i++)
            {
                _Errors.Add(new Errors()
                {
                    G08 = ParseAndValidateN(payload, index, FieldValidators.G08Validator)
                });
                index = index + 3; // Increment to next error code position
            }

        }

        public override void Validate()
        {
            base.Validate();
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(OutputAN(A01, FieldLength.A01));
            sb.Append(OutputN(A02, FieldLength.A02));
            sb.Append(OutputAN(A03, FieldLength.A03));
            sb.Append(OutputAN(A04, FieldLength.A04));
            sb.Append(OutputN(A05, FieldLength.A05));
            // A placeholder of A07's width is written here and replaced once the full length is
            // known.
            sb.Append(OutputTempMsgLength("*****", FieldLength.A07));
            sb.Append(OutputA(A11, FieldLength.A11));
            sb.Append(OutputAN(B01, FieldLength.B01));
            sb.Append(OutputAN(B02, FieldLength.B02));
            sb.Append(OutputAN(B03, FieldLength.B03));
            sb.Append(OutputA(G05, FieldLength.G05));
            sb.Append(OutputN(G06, FieldLength.G06));
            sb.Append(OutputAEN(G07, FieldLength.G07));

            // Append each error code.
            foreach (Errors errors in _Errors)
            {
                sb.Append(OutputN(errors.G08, FieldLength.G08));
            }

            int length = sb.Length;
            // The length counts every character, including the placeholder; with two error codes
            // it is 134 + 6 = 140, written at offset 28.
            sb = sb.Replace("*****", OutputN(length, FieldLength.A07), 28, FieldLength.A07);

            return sb.ToString();
        }

        public override string GetParsedVersion(Language language, bool includeHeaderFooter = true)
        {
            StringBuilder sb = new StringBuilder();

            if (includeHeaderFooter)
            {
                sb.Append(CodeDictionary.GetParsedVersionHeader(language));
            }

            sb.Append($"{CodeDictionary.GetParsingInfo(nameof(A01), language)}{OutputAN(A01, FieldLength.A01)}");
            sb.Append($"{CodeDictionary.GetParsingInfo(nameof(A02), language)}{OutputN(A02, FieldLength.A02)}");
            sb.Append($"{CodeDictionary.GetParsingInfo(nameof(A03), language)}{OutputAN(A03, FieldLength.A03)}");
            sb.Append($"{CodeDictionary.GetParsingInfo(nameof(A04), language)}{OutputAN(A04, FieldLength.A04)}");
            sb.Append($"{CodeDictionary.GetParsingInfo(nameof(A05), language)}{OutputN(A05, FieldLength.A05)}");
            sb.Append($"{CodeDictionary.GetParsingInfo(nameof(A07), language)}{OutputN(A07, FieldLength.A07)}");
            sb.Append($"{CodeDictionary.GetParsingInfo(nameof(A11), language)}{OutputA(A11, FieldLength.A11)}");
            sb.Append($"{CodeDictionary.GetParsingInfo(nameof(B01), language)}{OutputAN(B01, FieldLength.B01)}");
            sb.Append($"{CodeDictionary.GetParsingInfo(nameof(B02), language)}{OutputAN(B02, FieldLength.B02)}");
            sb.Append($"{CodeDictionary.GetParsingInfo(nameof(B03), language)}{OutputAN(B03, FieldLength.B03)}");
            sb.Append($"{CodeDictionary.GetParsingInfo(nameof(G05), language)}{OutputA(G05, FieldLength.G05)}");
            sb.Append($"{CodeDictionary.GetParsingInfo(nameof(G06), language)}{OutputN(G06, FieldLength.G06)}");
            sb.Append($"{CodeDictionary.GetParsingInfo(nameof(G07), language)}{OutputAEN(G07, FieldLength.G07)}");

            // Append each error code.
            foreach (Errors errors in _Errors)
            {
                // The literal "G08" is used because the label refers to a property of Errors, not
                // of this class.
                sb.Append($"{CodeDictionary.GetParsingInfo("G08", language)}{OutputN(errors.G08, FieldLength.G08)}");
            }

            if (includeHeaderFooter)
            {
                sb.Append(CodeDictionary.GetParsedVersionFooter(language));
            }

            return sb.ToString();

        }

        public override string GetDeIdentifiedVersion()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(OutputAN(A01, FieldLength.A01));
            // The sequence number is replaced by a fixed string, and all later fields are kept, so
            // the length placeholder still sits at offset 28.
            sb.Append("000001");
            sb.Append(OutputAN(A03, FieldLength.A03));
            sb.Append(OutputAN(A04, FieldLength.A04));
            sb.Append(OutputN(A05, FieldLength.A05));
            sb.Append(OutputTempMsgLength("*****", FieldLength.A07));
            sb.Append(OutputA(A11, FieldLength.A11));
            sb.Append(OutputAN(B01, FieldLength.B01));
            sb.Append(OutputAN(B02, FieldLength.B02));
            sb.Append(OutputAN(B03, FieldLength.B03));
            sb.Append(OutputA(G05, FieldLength.G05));
            sb.Append(OutputN(G06, FieldLength.G06));
            sb.Append(OutputAEN(G07, FieldLength.G07));

            // Append each error code.
            foreach (Errors errors in _Errors)
            {
                sb.Append(OutputN(errors.G08, FieldLength.G08));
            }

            int length = sb.Length;
            sb = sb.Replace("*****", OutputN(length, FieldLength.A07), 28, FieldLength.A07);

            return sb.ToString();
        }

        public override bool FieldCodeAdded(IndexedFieldDetail fieldDetail, out Type fieldDataType)
        {
            bool fieldCodeAdded = false;
            fieldDataType = typeof(string);

            // Only properties of Errors are considered, matched by exact name against the field
            // code.
            var field = typeof(Errors).GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(x => x.Name == fieldDetail.FieldCode);
            if (field != null)
            {
                if (TransactionsPropertyExistIn(field))
                {
                    if (fieldDetail.Index != -1)
                    {
                        // Adds entries until the given index exists, numbering F07 from 1; if the
                        // index already exists, nothing is added and the method returns false.
                        for (int i = _Errors.Count; i <= fieldDetail.Index; i++)
                        {
                            fieldDataType = field.PropertyType;
                            _Errors.Add(new Errors { F07 = i + 1 });
                            fieldCodeAdded = true;
                        }
                    }
                    else
                    {
                        fieldDataType = field.PropertyType;
                        _Errors.Add(new Errors());
                        fieldCodeAdded = true;
                    }
                }
            }

            // G06 is set directly, without G06Validator, so the limit of ten is not enforced on
            // this path.
            this.G06 = _Errors.Count;
            // A07 is recalculated by rendering the whole message.
            this.A07 = this.ToString().Length;

            return fieldCodeAdded;
        }

        public int AddError(int errorCode)
        {
            // The limit of ten follows from the G06 rule that at most ten codes follow.
            if (_Errors.Count >= 10)
            {
                throw new MaximumLimitReachedException("Cannot add more than 10 errors");
            }

            Errors error = new Errors()
            {
                ErrorCode = ParseAndValidateN(errorCode, FieldValidators.G08Validator)
            };
            _Errors.Add(error);
            this.NumberofErrorCodes = _Errors.Count;

            SetMessageLength();

            // Returns the position of the new entry, which is the last index.
            return _Errors.IndexOf(error);
        }

        public int AddError(Errors error)
        {
            if (_Errors.Count >= 10)
            {
                throw new MaximumLimitReachedException("Cannot add more than 10 errors");
            }

            _Errors.Add(error);
            this.NumberofErrorCodes = _Errors.Count;

            SetMessageLength();

            return _Errors.IndexOf(error);
        }

        public void RemoveError(Errors error)
        {
            // Removing an entry that is not present leaves the list alone, but the count and
            // length are still recomputed.
            _Errors.Remove(error);
            this.NumberofErrorCodes = _Errors.Count;

            SetMessageLength();
        }

        public void SetErrorCode(int index, int value)
        {
            Errors error = ReflectionHelper.GetAtIndex<Errors>(_Errors, index);
            if (error == null)
            {
                // This exception's single string argument is used as the parameter name, not as
                // the message.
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
