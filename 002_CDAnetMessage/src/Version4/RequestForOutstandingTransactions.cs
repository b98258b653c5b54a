/*
 * Builds, parses and prints a fixed-width version 4 message whose transaction code and subcode are
 * both 04, holding a header and a three-field body. Fields are filled either by the constructor,
 * whose property setters validate each value into a backing field, or by LoadMessage, which lets
 * the base class read the shared fields and then reads the rest at fixed offsets. ToString,
 * GetParsedVersion and GetDeIdentifiedVersion all write the fields back in one wire order. Each
 * LoadMessage offset is the running sum of the widths used by the writers, so a width change in
 * one place must be matched in the other.
 */
using System;
using System.Text;

namespace CDAnetMessage.Version4
{
    #region Implementation.

    /// <summary>
    /// Adds A06, A09, A10 and B03 to the inherited message; A01, A02, A05, A07, B01 and B02 are
    /// used here but are not declared in this class, so they come from CDAnetMessage.
    /// </summary>
    public class RequestForOutstandingTransactions : CDAnetMessage
    {
        #region Constructors

        /// <summary>
        /// Leaves A06 and B03 null and A09 and A10 at 0 until LoadMessage or the property setters
        /// fill them.
        /// </summary>
        public RequestForOutstandingTransactions()
        {
        }

        /// <summary>
        /// The billing provider defaults to the QUATAVIO provider when it is left empty.
        /// SetMessageLength runs last, after every field it measures has been set.
        /// </summary>
        public RequestForOutstandingTransactions(string quatavioProviderNumber, string providerOfficeNumber,
            int carrierIdentificationNumber, int officeSequenceNumber, string softwareSystemId,
            int carrierTransactionCounter, string billingProviderNumber = "", string prefix = "HD*")
            : base(quatavioProviderNumber, providerOfficeNumber, carrierIdentificationNumber, officeSequenceNumber, prefix)
        {
            // Each assignment goes through its public property, so the field's validator runs
            // before the value reaches the private backing field.
            SoftwareSystemID = softwareSystemId;
            CarrierTransactionCounter = carrierTransactionCounter;
            // GetDefault swaps an empty billing provider for quatavioProviderNumber, so B03 is never
            // left empty by this constructor.
            BillingProviderNumber = GetDefault(billingProviderNumber, quatavioProviderNumber);
            SetMessageLength();
        }

        #endregion
        #region Header

        /// <summary>
        /// Fixed codes written into the header; Reversal in this document keeps 04 as the code but
        /// uses 02 as the subcode.
        /// </summary>
        public override string A03 => "04";
        public override string A04 => "04";

        /// <summary>
        /// Private setter: only LoadMessage and the validating SoftwareSystemID setter write this
        /// field.
        /// </summary>
        public string A06 { get; private set; }

        [IgnoreSetDefault]
        public string SoftwareSystemID { get => A06; set => A06 = ParseAndValidateAN(value, FieldValidators.A06Validator); }

        public int A09 { get; private set; }

        [IgnoreSetDefault]
        public int CarrierTransactionCounter { get => A09; set => A09 = ParseAndValidateN(value, FieldValidators.A09Validator); }

        public int A10 { get; private set; }

        /// <summary>
        /// Stored as the raw int A10 and cast to the enum on read; the setter validates the int
        /// form of the enum value.
        /// </summary>
        [IgnoreSetDefault]
        public EncryptionMethod EncryptionMethod { get => (EncryptionMethod)A10; set => A10 = ParseAndValidateN((int)value, FieldValidators.A10Validator); }

        #endregion
        #region Body

        public string B03 { get; private set; }

        [IgnoreSetDefault]
        public string BillingProviderNumber { get => B03; set => B03 = ParseAndValidateAN(value, FieldValidators.B03Validator); }

        #endregion

        /// <summary>
        /// base.LoadMessage runs first for the inherited fields. The offsets below follow the
        /// ToString widths, e.g. A06 at 28 = 12+6+2+2+6 for A01 through A05, and B03 at 55 = B02's
        /// 51 + 4.
        /// </summary>
        public override void LoadMessage(String payload)
        {
            base.LoadMessage(payload);

            A06 = ParseAndValidateAN(payload, 28, FieldValidators.A06Validator);
            A10 = ParseAndValidateN(payload, 31, FieldValidators.A10Validator);
            // A07 keeps the length as read from the payload; ToString does not use it and
            // recomputes the length instead.
            A07 = ParseAndValidateN(payload, 32, FieldValidators.A07V4Validator);
            A09 = ParseAndValidateN(payload, 37, FieldValidators.A09Validator);

            B01 = ParseAndValidateAN(payload, 42, FieldValidators.B01Validator);
            B02 = ParseAndValidateAN(payload, 51, FieldValidators.B02Validator);
            B03 = ParseAndValidateAN(payload, 55, FieldValidators.B03Validator);
        }

        public override void Validate()
        {
            base.Validate();
        }

        /// <summary>
        /// Fields go out in wire order rather than number order: A10 and the length slot come
        /// before A09. Five stars reserve the length slot until the full size is known.
        /// </summary>
        public override string ToString()
        {
            var transaction = new StringBuilder();
            // Header
            transaction.Append(OutputAN(A01, 12));      // Data Set ID
            transaction.Append(OutputN(A02, 6));        // IdentityID
            transaction.Append(OutputAN(A03, 2));       // Transactions Code
            transaction.Append(OutputAN(A04, 2));       // Transaction Subcode
            transaction.Append(OutputN(A05, 6));        // Provider number
            transaction.Append(OutputAN(A06, 3));       // Software System ID
            transaction.Append(OutputN(A10, 1));        // Encryption method
            transaction.Append(OutputTempMsgLength("*****", 5));    // Length (placeholder)
            transaction.Append(OutputN(A09, 5));        // Carrier Transaction Counter
            // Body
            transaction.Append(OutputAN(B01, 9));       // CarrierIdentificationNumber
            transaction.Append(OutputAN(B02, 4));       // OfficeSequenceNumber
            transaction.Append(OutputAN(B03, 9));       // Billing Provider Number
            // Close off
            var length = transaction.Length;
            // Index 32 is the width of everything before the placeholder (12+6+2+2+6+3+1), and
            // limiting Replace to those 5 characters leaves any star run inside field data
            // untouched. With every field at its width the total is 64, so OutputN(64, 5) fills
            // the slot.
            return transaction.Replace("*****", OutputN(length, 5),
                32, 5).ToString();
        }

        /// <summary>
        /// Each field value follows a label that CodeDictionary looks up by field id in the given
        /// language; unlike ToString, the length shown is the stored A07, not a recomputed one.
        /// </summary>
        public override string GetParsedVersion(Language language, bool includeHeaderFooter = true)
        {
            var parsedVersion = new StringBuilder();
            // With includeHeaderFooter false only the labelled fields are returned, with no
            // surrounding header or footer text.
            if (includeHeaderFooter)
                parsedVersion.Append(CodeDictionary.GetParsedVersionHeader(language));

            // Header
            parsedVersion.Append(CodeDictionary.GetParsingInfo("A01", language) + OutputAN(A01, 12));      // Data Set ID
            parsedVersion.Append(CodeDictionary.GetParsingInfo("A02", language) + OutputN(A02, 6));        // IdentityID
            parsedVersion.Append(CodeDictionary.GetParsingInfo("A03", language) + OutputAN(A03, 2));       // Transactions Code
            parsedVersion.Append(CodeDictionary.GetParsingInfo("A04", language) + OutputAN(A04, 2));       // Transaction Subcode
            parsedVersion.Append(CodeDictionary.GetParsingInfo("A05", language) + OutputN(A05, 6));        // Provider number
            parsedVersion.Append(CodeDictionary.GetParsingInfo("A06", language) + OutputAN(A06, 3));       // Software System ID
            parsedVersion.Append(CodeDictionary.GetParsingInfo("A10", language) + OutputN(A10, 1));        // Encryption method
            parsedVersion.Append(CodeDictionary.GetParsingInfo("A07", language) + OutputN(A07, 5));        // Message length
            parsedVersion.Append(CodeDictionary.GetParsingInfo("A09", language) + OutputN(A09, 5));        // Carrier Transaction Counter
            // Body
            parsedVersion.Append(CodeDictionary.GetParsingInfo("B01", language) + OutputAN(B01, 9));       // CarrierIdentificationNumber
            parsedVersion.Append(CodeDictionary.GetParsingInfo("B02", language) + OutputAN(B02, 4));       // OfficeSequenceNumber
            parsedVersion.Append(CodeDictionary.GetParsingInfo("B03", language) + OutputAN(B03, 9));       // Billing Provider Number
            if (includeHeaderFooter)
                parsedVersion.Append(CodeDictionary.GetParsedVersionFooter(language));

            return parsedVersion.ToString();
        }

        /// <summary>
        /// Same layout and length patch as ToString; only A02 is swapped for the literal 000001,
        /// which has A02's width of 6, so the length and the index 32 still match.
        /// </summary>
        public override string GetDeIdentifiedVersion()
        {
            var transaction = new StringBuilder();
            // Header
            transaction.Append(OutputAN(A01, 12));      // Data Set ID
            transaction.Append("000001");               // IdentityID
            transaction.Append(OutputAN(A03, 2));       // Transactions Code
            transaction.Append(OutputAN(A04, 2));       // Transaction Subcode
            transaction.Append(OutputN(A05, 6));        // Provider number
            transaction.Append(OutputAN(A06, 3));       // Software System ID
            transaction.Append(OutputN(A10, 1));        // Encryption method
            transaction.Append(OutputTempMsgLength("*****", 5));    // Length (placeholder)
            transaction.Append(OutputN(A09, 5));        // Carrier Transaction Counter
            // Body
            transaction.Append(OutputAN(B01, 9));       // CarrierIdentificationNumber
            transaction.Append(OutputAN(B02, 4));       // OfficeSequenceNumber
            transaction.Append(OutputAN(B03, 9));       // Billing Provider Number
            // Close off
            var length = transaction.Length;
            return transaction.Replace("*****", OutputN(length, 5),
                32, 5).ToString();
        }
    }
}
#endregion
