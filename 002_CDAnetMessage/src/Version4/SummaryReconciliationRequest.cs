using System;
using System.Text;

namespace CDAnetMessage.Version4
{
    /// <summary>
    /// Summary reconciliation request (A03 "04", A04 "05"): asks for the payments of one provider
    /// office on a reconciliation date. As in the payment reconciliation request, A06 and A10 come
    /// before the length field, which moves A07 to offset 32; the message is 63 characters.
    /// </summary>
    public class SummaryReconciliationRequest : CDAnetMessage
    {
        public SummaryReconciliationRequest() { }

        public SummaryReconciliationRequest(string quatavioProviderNumber, string providerOfficeNumber, int carrierIdentificationNumber, int officeSequenceNumber, string prefix = "HD*") : base(quatavioProviderNumber, providerOfficeNumber, carrierIdentificationNumber, officeSequenceNumber, prefix)
        {
        }

        public override string A03 { get { return "04"; } }
        public override string A04 { get { return "05"; } }

        /// <summary>
        /// Identifies the organization or agency that has developed the 
        /// software system that produces CDAnet Version 4 messages.
        /// </summary>
        public string A06 { get; private set; }
        [IgnoreSetDefault]
        public string SoftwareSystemID
        {
            get
            {
                return A06;
            }
            set
            {
                A06 = ParseAndValidateAN(value, FieldValidators.A06Validator);
            }
        }

        /// <summary>
        /// Identifies the type of encryption used to provide application level encryption.
        /// </summary>
        public int A10 { get; private set; }
        [IgnoreSetDefault]
        public EncryptionMethod EncryptionMethod
        {
            get
            {
                return (EncryptionMethod)A10;
            }
            set
            {
                A10 = ParseAndValidateN((int)value, FieldValidators.A10Validator);
            }
        }

        /// <summary>
        /// Is the count of request files transmitted in the interchange 
        /// (Carrier) Control Header (HD01). 
        /// The count starts at 1.
        /// </summary>
        public int A09 { get; private set; }
        [IgnoreSetDefault]
        public int CarrierTransactionCounter
        {
            get
            {
                return A09;
            }
            set
            {
                A09 = ParseAndValidateN(value, FieldValidators.A09Validator);
            }
        }

        /// <summary>
        /// The reconciliation date, in the form of YYYYMMDD.
        /// </summary>
        public DateTime F33 { get; private set; }
        [IgnoreSetDefault]
        public DateTime ReconciliationDate
        {
            get
            {
                return F33;
            }
            set
            {
                F33 = ParseAndValidateQUATAVIODate(value, FieldValidators.F33Validator);
            }
        }

        public override void LoadMessage(string payload)
        {
            base.LoadMessage(payload);

            // A06 field added in Version 4
            A06 = ParseAndValidateAN(payload, 28, FieldValidators.A06Validator);
            // A10 is one digit at 31, so A07 starts at 32 and A09 at 37 after the five-character
            // length.
            A10 = ParseAndValidateN(payload, 31, FieldValidators.A10Validator);
            A07 = ParseAndValidateN(payload, 32, FieldValidators.A07V4Validator);
            A09 = ParseAndValidateN(payload, 37, FieldValidators.A09Validator);
            B01 = ParseAndValidateAN(payload, 42, FieldValidators.B01Validator);
            B02 = ParseAndValidateAN(payload, 51, FieldValidators.B02Validator);
            // F33 is eight characters in YYYYMMDD form, starting at 55, and ends the message.
            F33 = ParseAndValidateQUATAVIODate(payload, 55, FieldValidators.F33Validator);
        }

        public override void Validate()
        {
            base.Validate();
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(OutputAN(A01, 12));
            sb.Append(OutputN(A02, 6));
            sb.Append(OutputAN(A03, 2));
            sb.Append(OutputAN(A04, 2));
            sb.Append(OutputN(A05, 6));
            sb.Append(OutputAN(A06, 3));
            sb.Append(OutputN(A10, 1));
            // A placeholder is written here; it must stay at offset 32 for the replace below to
            // find it.
            sb.Append(OutputTempMsgLength("*****", 5));
            sb.Append(OutputN(A09, 5));
            sb.Append(OutputAN(B01, 9));
            sb.Append(OutputAN(B02, 4));
            // false selects the wire date format; the parsed version passes true.
            sb.Append(OutputQUATAVIODate(F33, 8, false));

            int length = sb.Length;

            return sb.Replace("*****", OutputN(length, 5), 32, 5).ToString();
        }

        public override string GetParsedVersion(Language language, bool includeHeaderFooter = true)
        {
            StringBuilder sb = new StringBuilder();

            if (includeHeaderFooter)
            {
                sb.Append(CodeDictionary.GetParsedVersionHeader(language));
            }

            sb.Append($"{CodeDictionary.GetParsingInfo(nameof(A01), language)}{OutputAN(A01, 12)}");
            sb.Append($"{CodeDictionary.GetParsingInfo(nameof(A02), language)}{OutputN(A02, 6)}");
            sb.Append($"{CodeDictionary.GetParsingInfo(nameof(A03), language)}{OutputAN(A03, 2)}");
            sb.Append($"{CodeDictionary.GetParsingInfo(nameof(A04), language)}{OutputAN(A04, 2)}");
            sb.Append($"{CodeDictionary.GetParsingInfo(nameof(A05), language)}{OutputN(A05, 6)}");
            sb.Append($"{CodeDictionary.GetParsingInfo(nameof(A06), language)}{OutputAN(A06, 3)}");
            sb.Append($"{CodeDictionary.GetParsingInfo(nameof(A10), language)}{OutputN(A10, 1)}");
            sb.Append($"{CodeDictionary.GetParsingInfo(nameof(A07), language)}{OutputN(A07, 5)}");
            sb.Append($"{CodeDictionary.GetParsingInfo(nameof(A09), language)}{OutputN(A09, 5)}");
            sb.Append($"{CodeDictionary.GetParsingInfo(nameof(B01), language)}{OutputAN(B01, 9)}");
            sb.Append($"{CodeDictionary.GetParsingInfo(nameof(B02), language)}{OutputAN(B02, 4)}");
            sb.Append($"{CodeDictionary.GetParsingInfo(nameof(F33), language)}{OutputQUATAVIODate(F33, 8, true)}");

            // If request to include header and footer
            if (includeHeaderFooter)
            {
                sb.Append(CodeDictionary.GetParsedVersionFooter(language));
            }

            return sb.ToString();
        }

        public override string GetDeIdentifiedVersion()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(OutputAN(A01, 12));
            // The sequence string takes A02's place; it must be exactly A02's width or the
            // placeholder moves away from offset 32.
            sb.Append("000001");
            sb.Append(OutputAN(A03, 2));
            sb.Append(OutputAN(A04, 2));
            sb.Append(OutputN(A05, 6));
            sb.Append(OutputAN(A06, 3));
            sb.Append(OutputN(A10, 1));
            sb.Append(OutputTempMsgLength("*****", 5));
            sb.Append(OutputN(A09, 5));
            sb.Append(OutputAN(B01, 9));
            sb.Append(OutputAN(B02, 4));
            // The reconciliation date is written with its day de-identified, in the same eight
            // characters.
            sb.Append(ExtensionMethods.DeIdentifyDay(F33));

            int length = sb.Length;

            return sb.Replace("*****", OutputN(length, 5), 32, 5).ToString();
        }
    }
}
