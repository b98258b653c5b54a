/*
 * Builds, parses and prints the fixed-width Version 4 message whose A03 is "04" and A04 is "06",
 * carrying billing provider and office, a reconciliation date and a page number. LoadMessage lets
 * the base class read the shared header, then reads the remaining fields at fixed character
 * offsets. ToString writes the same fields in the same order, holding the A07 slot with "*****"
 * until the full length is known and then overwriting it at offset 32. GetParsedVersion prints
 * each field behind its label from CodeDictionary. GetDeIdentifiedVersion repeats ToString but
 * writes A02 as the constant 000001 and passes the date through DeIdentifyDay.
 */
using System;
using System.Text;

namespace CDAnetMessage.Version4
{
    public class PaymentReconciliationRequest : CDAnetMessage
    {
        /// <summary>
        /// Leaves every field at its default, so LoadMessage or the property setters must fill them
        /// before ToString gives a complete message.
        /// </summary>
        public PaymentReconciliationRequest() { }

        public PaymentReconciliationRequest(string quatavioProviderNumber, string providerOfficeNumber, int carrierIdentificationNumber, int officeSequenceNumber, string prefix = "HD*") : base(quatavioProviderNumber, providerOfficeNumber, carrierIdentificationNumber, officeSequenceNumber, prefix)
        {
            // Billing provider and billing office default to the treating provider's own numbers,
            // and go through the same validating setters that later assignments use.
            this.BillingProviderNumber = quatavioProviderNumber;
            this.BillingOfficeNumber = providerOfficeNumber;
        }

        public override string A03 { get { return "04"; } }
        public override string A04 { get { return "06"; } }
        
        /// <summary>
        /// Identifies the organization or agency that has developed the 
        /// software system that produces ADA QUATAVIO eTech/eTech V.2 Version 4 
        /// or CDAnet Version 4 messages.
        /// This reference number identifies the organization or agency which 
        /// developed the software.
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
                // The setter is the only way besides LoadMessage to change A06, so every value
                // that ToString emits has passed A06Validator.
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
                // A plain C# cast does not check that the stored number is a defined
                // EncryptionMethod member, so a loaded A10 outside the enum still comes back as a
                // value.
                return (EncryptionMethod)A10;
            }
            set
            {
                // The enum is stored as its integer value, which is what ToString writes with
                // OutputN.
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
        /// Identifies the transaction billing provider (the provider directly associated to the 
        /// location at which the service was rendered).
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
        /// Identifies the transaction billing provider office.
        /// </summary>
        public string B04 { get; private set; }
        [IgnoreSetDefault]
        public string BillingOfficeNumber
        {
            get
            {
                return B04;
            }
            set
            {
                B04 = ParseAndValidateAN(value, FieldValidators.B04Validator);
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
                // Dates are validated on the way in. ToString later writes them at
                // QUATAVIODateDefaultLength with the flag false, while GetParsedVersion passes
                // true.
                F33 = ParseAndValidateQUATAVIODate(value, FieldValidators.F33Validator);
            }
        }
        
        /// <summary>
        /// Indicates the page number of the reconciliation report.
        /// </summary>
        public int F38 { get; private set; }
        [IgnoreSetDefault]
        public int CurrentReconciliationPageNumber
        {
            get
            {
                return F38;
            }
            set
            {
                F38 = ParseAndValidateN(value, FieldValidators.F38Validator);
            }
        }

        public override void LoadMessage(string payload)
        {
            // The base class parses the common header first. The fields below assume that header
            // fills positions 0 to 27.
            base.LoadMessage(payload);

            // A06 field added in Version 4
            A06 = ParseAndValidateAN(payload, 28, FieldValidators.A06Validator);
            // A10 is read at 31 right after A06 at 28, so A06 takes three characters (28 to 30)
            // and A10 a single one.
            A10 = ParseAndValidateN(payload, 31, FieldValidators.A10Validator);
            // A07 starts at 32 and A09 at 37, so the length field spans five characters. ToString
            // and GetDeIdentifiedVersion must replace at this same offset.
            A07 = ParseAndValidateN(payload, 32, FieldValidators.A07V4Validator);
            A09 = ParseAndValidateN(payload, 37, FieldValidators.A09Validator);
            B01 = ParseAndValidateAN(payload, 42, FieldValidators.B01Validator);
            B02 = ParseAndValidateAN(payload, 51, FieldValidators.B02Validator);
            B03 = ParseAndValidateAN(payload, 55, FieldValidators.B03Validator);
            B04 = ParseAndValidateAN(payload, 64, FieldValidators.B04Validator);
            // F33 at 68 and F38 at 76 give the date eight characters, matching YYYYMMDD.
            F33 = ParseAndValidateQUATAVIODate(payload, 68, FieldValidators.F33Validator);
            F38 = ParseAndValidateN(payload, 76, FieldValidators.F38Validator);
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
            sb.Append(OutputAN(A06, FieldLength.A06));
            sb.Append(OutputN(A10, FieldLength.A10));
            // The placeholder keeps A09 and every later field at the offsets that LoadMessage
            // expects, while the real length is unknown until all fields are appended.
            sb.Append(OutputTempMsgLength("*****", FieldLength.A07));
            sb.Append(OutputN(A09, FieldLength.A09));
            sb.Append(OutputAN(B01, FieldLength.B01));
            sb.Append(OutputAN(B02, FieldLength.B02));
            sb.Append(OutputAN(B03, FieldLength.B03));
            sb.Append(OutputAN(B04, FieldLength.B04));
            sb.Append(OutputQUATAVIODate(F33, FieldLength.QUATAVIODateDefaultLength, false));
            sb.Append(OutputN(F38, FieldLength.F38));

            // The length is taken with the placeholder still in place, so it counts the A07 field
            // itself. For example, an 80-character string gets OutputN(80, FieldLength.A07)
            // written over its own placeholder.
            int length = sb.Length;

            // The replacement is limited to the A07 range starting at index 32, so the same five
            // characters appearing elsewhere, such as inside a provider number, are left
            // untouched.
            return sb.Replace("*****", OutputN(length, FieldLength.A07), 32, FieldLength.A07).ToString();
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
            sb.Append($"{CodeDictionary.GetParsingInfo(nameof(A06), language)}{OutputAN(A06, FieldLength.A06)}");
            sb.Append($"{CodeDictionary.GetParsingInfo(nameof(A10), language)}{OutputN(A10, FieldLength.A10)}");
            // Prints the stored A07 value instead of recomputing it the way ToString does, so it
            // shows whatever LoadMessage read or was last assigned.
            sb.Append($"{CodeDictionary.GetParsingInfo(nameof(A07), language)}{OutputN(A07, FieldLength.A07)}");
            sb.Append($"{CodeDictionary.GetParsingInfo(nameof(A09), language)}{OutputN(A09, FieldLength.A09)}");
            sb.Append($"{CodeDictionary.GetParsingInfo(nameof(B01), language)}{OutputAN(B01, FieldLength.B01)}");
            sb.Append($"{CodeDictionary.GetParsingInfo(nameof(B02), language)}{OutputAN(B02, FieldLength.B02)}");
            sb.Append($"{CodeDictionary.GetParsingInfo(nameof(B03), language)}{OutputAN(B03, FieldLength.B03)}");
            sb.Append($"{CodeDictionary.GetParsingInfo(nameof(B04), language)}{OutputAN(B04, FieldLength.B04)}");
            // The date is printed with the flag true here, unlike the wire form in ToString, which
            // passes false.
            sb.Append($"{CodeDictionary.GetParsingInfo(nameof(F33), language)}{OutputQUATAVIODate(F33, FieldLength.QUATAVIODateDefaultLength, true)}");
            sb.Append($"{CodeDictionary.GetParsingInfo(nameof(F38), language)}{OutputN(F38, FieldLength.F38)}");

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

            sb.Append(OutputAN(A01, FieldLength.A01));
            // A02 is written as the constant 000001 instead of the stored value, while the other
            // header fields keep their real contents.
            sb.Append("000001");
            sb.Append(OutputAN(A03, FieldLength.A03));
            sb.Append(OutputAN(A04, FieldLength.A04));
            sb.Append(OutputN(A05, FieldLength.A05));
            sb.Append(OutputAN(A06, FieldLength.A06));
            sb.Append(OutputN(A10, FieldLength.A10));
            sb.Append(OutputTempMsgLength("*****", FieldLength.A07));
            sb.Append(OutputN(A09, FieldLength.A09));
            sb.Append(OutputAN(B01, FieldLength.B01));
            sb.Append(OutputAN(B02, FieldLength.B02));
            sb.Append(OutputAN(B03, FieldLength.B03));
            sb.Append(OutputAN(B04, FieldLength.B04));
            // The date goes through DeIdentifyDay rather than OutputQUATAVIODate, and its output
            // width decides where F38 lands.
            sb.Append(ExtensionMethods.DeIdentifyDay(F33));
            sb.Append(OutputN(F38, FieldLength.F38));

            int length = sb.Length;

            // Uses the same offset-32 replacement as ToString, so the length written reflects the
            // de-identified content that was actually produced.
            return sb.Replace("*****", OutputN(length, FieldLength.A07), 32, FieldLength.A07).ToString();
        }
        
    }
}
