/*
 * Builds, parses and prints a fixed-width version 4 message with transaction code 04 and subcode
 * 02, carrying header, billing, subscriber and a trailing reference number. A message is filled in
 * one of three ways: from a Policy plus explicit numbers, by copying the matching fields of a
 * Claim, or by LoadMessage reading each field at a fixed offset from a payload. Each public setter
 * runs a field validator and stores into a private backing field, and the three writers emit those
 * fields in one wire order whose widths give LoadMessage's offsets. GetDeIdentifiedVersion keeps
 * that layout but fills identity-bearing fields with fixed filler, so its length matches ToString.
 */
using System;
using System.Text;

namespace CDAnetMessage.Version4
{
    #region Implementation.

    /// <summary>
    /// Adds billing, subscriber and reference fields to the inherited message; A01, A02, A05, A07,
    /// B01 and B02 are not declared here, so they come from CDAnetMessage.
    /// </summary>
    public class Reversal : CDAnetMessage
    {
        #region Constructors

        /// <summary>
        /// Leaves every field declared here at null or 0 until LoadMessage or the setters fill it.
        /// </summary>
        public Reversal() { }

        /// <summary>
        /// An empty billing provider or billing office falls back to the QUATAVIO provider or
        /// provider office. A null policy throws on the first policy read. A null policy.Subscriber
        /// passes null to the last and first name setters.
        /// </summary>
        public Reversal(string quatavioProviderNumber, string providerOfficeNumber, int carrierIdentificationNumber,
           int officeSequenceNumber, Policy policy, string softwareSystemId, string transactionReferenceNumber,
           string billingProviderNumber = "", string billingOfficeNumber = "", string prefix = "HD*")
           : base(quatavioProviderNumber, providerOfficeNumber, carrierIdentificationNumber, officeSequenceNumber, prefix)
        {
            SoftwareSystemID = softwareSystemId;
            PrimaryPolicyPlanNumber = policy.PolicyPlanNumber;
            SubscriberIdentificationNumber = policy.IdentificationNumber;
            RelationshipCode = policy.RelationshipCode;
            PrimaryDivisionSectionNumber = policy.DivisionSectionNumber;
            SubscribersLastName = policy.Subscriber?.LastName;
            SubscribersFirstName = policy.Subscriber?.FirstName;
            // The ?? covers both a missing Subscriber and a null MiddleInitial, so D04 gets one
            // blank character rather than null.
            SubscribersMiddleInitial = policy.Subscriber?.MiddleInitial ?? " ";
            TransactionReferenceNumber = transactionReferenceNumber;
            BillingProviderNumber = GetDefault(billingProviderNumber, quatavioProviderNumber);
            BillingOfficeNumber = GetDefault(billingOfficeNumber, providerOfficeNumber);
            // Called after every field above is assigned, matching the order in the other
            // constructors.
            SetMessageLength();
        }

        /// <summary>
        /// Uses the parameterless base constructor and sets the base-level values through inherited
        /// properties. CarrierTransactionCounter and EncryptionMethod are not copied, so A09 and
        /// A10 stay 0 until set. FutureUse also stays null.
        /// </summary>
        public Reversal(Claim claim, string transactionReferenceNumber = null)
        {
            TransactionPrefix = claim.TransactionPrefix;
            OfficeSequenceNumber = claim.OfficeSequenceNumber;
            CarrierIdentificationNumber = claim.CarrierIdentificationNumber;
            QUATAVIOProviderNumber = claim.QUATAVIOProviderNumber;
            ProviderOfficeNumber = claim.ProviderOfficeNumber;
            SoftwareSystemID = claim.SoftwareSystemID;
            PrimaryPolicyPlanNumber = claim.PrimaryPolicyPlanNumber;
            SubscriberIdentificationNumber = claim.SubscriberIdentificationNumber;
            RelationshipCode = claim.RelationshipCode;
            PrimaryDivisionSectionNumber = claim.PrimaryDivisionSectionNumber;
            SubscribersLastName = claim.SubscribersLastName;
            SubscribersFirstName = claim.SubscribersFirstName;
            SubscribersMiddleInitial = claim.SubscribersMiddleInitial;
            // A null reference number becomes an empty string before the G01 validator sees it.
            TransactionReferenceNumber = transactionReferenceNumber ?? "";
            // Copied as-is from the claim, with no GetDefault fallback to the provider numbers as
            // in the policy constructor.
            BillingProviderNumber = claim.BillingProviderNumber;
            BillingOfficeNumber = claim.BillingOfficeNumber;

            SetMessageLength();
        }

        #endregion
        #region Header

        /// <summary>
        /// A03 matches RequestForOutstandingTransactions; this 02 subcode is what tells the two
        /// messages apart in the header.
        /// </summary>
        public override string A03 => "04";
        public override string A04 => "02";

        public string A06 { get; private set; }

        [IgnoreSetDefault]
        public string SoftwareSystemID { get => A06; set => A06 = ParseAndValidateAN(value, FieldValidators.A06Validator); }

        public int A09 { get; private set; }

        [IgnoreSetDefault]
        public int CarrierTransactionCounter { get => A09; set => A09 = ParseAndValidateN(value, FieldValidators.A09Validator); }

        public int A10 { get; private set; }

        /// <summary>
        /// Stored as the raw int A10 and cast on read; the setter validates the int form of the
        /// enum value.
        /// </summary>
        [IgnoreSetDefault]
        public EncryptionMethod EncryptionMethod { get => (EncryptionMethod)A10; set => A10 = ParseAndValidateN((int)value, FieldValidators.A10Validator); }

        #endregion
        #region Body

        public string B03 { get; private set; }

        [IgnoreSetDefault]
        public string BillingProviderNumber { get => B03; set => B03 = ParseAndValidateAN(value, FieldValidators.B03Validator); }

        public string B04 { get; private set; }

        [IgnoreSetDefault]
        public string BillingOfficeNumber { get => B04; set => B04 = ParseAndValidateAN(value, FieldValidators.B04Validator); }

        #endregion
        #region Patient

        public string C01 { get; private set; }

        /// <summary>
        /// C01 and C02 use V4-specific validators, while C03, C11 and the D fields use the shared
        /// ones.
        /// </summary>
        [IgnoreSetDefault]
        public string PrimaryPolicyPlanNumber { get => C01; set => C01 = ParseAndValidateAN(value, FieldValidators.C01V4Validator); }

        public string C02 { get; private set; }

        [IgnoreSetDefault]
        public string SubscriberIdentificationNumber { get => C02; set => C02 = ParseAndValidateAN(value, FieldValidators.C02V4Validator); }

        public int C03 { get; private set; }

        /// <summary>
        /// Stored as int C03 and cast to the enum on read, so the wire holds the one-digit number
        /// written by OutputN.
        /// </summary>
        [IgnoreSetDefault]
        public RelationshipCode RelationshipCode { get => (RelationshipCode)C03; set => C03 = ParseAndValidateN((int)value, FieldValidators.C03Validator); }

        public string C11 { get; private set; }

        [IgnoreSetDefault]
        public string PrimaryDivisionSectionNumber { get => C11; set => C11 = ParseAndValidateAN(value, FieldValidators.C11Validator); }

        public string D02 { get; private set; }

        /// <summary>
        /// The name fields use the AE parse, validate and output path rather than AN, both here and
        /// in every writer.
        /// </summary>
        [IgnoreSetDefault]
        public string SubscribersLastName { get => D02; set => D02 = ParseAndValidateAE(value, FieldValidators.D02Validator); }

        public string D03 { get; private set; }

        [IgnoreSetDefault]
        public string SubscribersFirstName { get => D03; set => D03 = ParseAndValidateAE(value, FieldValidators.D03Validator); }

        public string D04 { get; private set; }

        [IgnoreSetDefault]
        public string SubscribersMiddleInitial { get => D04; set => D04 = ParseAndValidateAE(value, FieldValidators.D04Validator); }

        #endregion
        #region Footer

        public string G01 { get; private set; }

        [IgnoreSetDefault]
        public string TransactionReferenceNumber { get => G01; set => G01 = ParseAndValidateAN(value, FieldValidators.G01Validator); }

        /// <summary>
        /// Unlike every other field it has a public setter with no validator. It is checked only
        /// when LoadMessage reads it, and neither constructor sets it.
        /// </summary>
        public string FutureUse { get; set; }

        #endregion

        /// <summary>
        /// Offsets are running sums of the ToString widths: B04 at 64 follows B03 (55+9), C01 at 68
        /// follows B04 (64+4), and G01 at 150 follows FutureUse (144+6), so a full payload ends at
        /// 164.
        /// </summary>
        public override void LoadMessage(String payload)
        {
            base.LoadMessage(payload);

            A06 = ParseAndValidateAN(payload, 28, FieldValidators.A06Validator);
            A10 = ParseAndValidateN(payload, 31, FieldValidators.A10Validator);
            // The length is read here for GetParsedVersion; ToString and GetDeIdentifiedVersion
            // recompute it.
            A07 = ParseAndValidateN(payload, 32, FieldValidators.A07V4Validator);
            A09 = ParseAndValidateN(payload, 37, FieldValidators.A09Validator);

            B01 = ParseAndValidateAN(payload, 42, FieldValidators.B01Validator);
            B02 = ParseAndValidateAN(payload, 51, FieldValidators.B02Validator);
            B03 = ParseAndValidateAN(payload, 55, FieldValidators.B03Validator);
            B04 = ParseAndValidateAN(payload, 64, FieldValidators.B04Validator);

            C01 = ParseAndValidateAN(payload, 68, FieldValidators.C01V4Validator);
            // C11 sits before C02 on the wire although its number is higher: its offset 80 is
            // C01's 68 plus 12, and C02 then starts at 90.
            C11 = ParseAndValidateAN(payload, 80, FieldValidators.C11Validator);
            C02 = ParseAndValidateAN(payload, 90, FieldValidators.C02V4Validator);
            C03 = ParseAndValidateN(payload, 102, FieldValidators.C03Validator);
            // D02 spans 103 to 127 (25 wide), so D03 starts at 128 and the one-character D04 at
            // 143.
            D02 = ParseAndValidateAE(payload, 103, FieldValidators.D02Validator);
            D03 = ParseAndValidateAE(payload, 128, FieldValidators.D03Validator);
            D04 = ParseAndValidateAE(payload, 143, FieldValidators.D04Validator);
            // FutureUse goes through the AN validator here even though its property setter skips
            // validation.
            FutureUse = ParseAndValidateAN(payload, 144, FieldValidators.FutureUseValidator);
            G01 = ParseAndValidateAN(payload, 150, FieldValidators.G01Validator);
        }

        public override void Validate()
        {
            base.Validate();
        }

        /// <summary>
        /// The wire puts C11 between C01 and C02 and the length slot between A10 and A09. When each
        /// Output call returns its given width, the total is 164.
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
            // B04 adds 4 characters after B03 and makes the body 26 wide, against 22 in
            // RequestForOutstandingTransactions.
            transaction.Append(OutputAN(B04, 4));       // Billing Office Number
            // Patient
            transaction.Append(OutputAN(C01, 12));      // Policy Number
            transaction.Append(OutputAN(C11, 10));      // Division/Section Number
            transaction.Append(OutputAN(C02, 12));      // Subscriber ID
            transaction.Append(OutputN(C03, 1));        // Patient’s Relationship Code
            transaction.Append(OutputAE(D02, 25));      // Subscriber’s Last Name
            transaction.Append(OutputAE(D03, 15));      // Subscriber’s First Name
            transaction.Append(OutputAE(D04, 1));       // Subscriber’s Middle Init
            // Written after the subscriber names and before G01, keeping G01 at offset 150.
            transaction.Append(OutputAN(FutureUse, 6)); // Future Use
            transaction.Append(OutputAN(G01, 14));      // Transaction Reference Number
                                                        // Close off
            var length = transaction.Length;
            // Index 32 = 12+6+2+2+6+3+1, the width of everything before the placeholder. Bounding
            // Replace to those 5 characters leaves star runs in names or other fields intact.
            return transaction.Replace("*****", OutputN(length, 5),
                32, 5).ToString();
        }

        /// <summary>
        /// Labels come from CodeDictionary keyed by field id, including the key FutureUse. A07 is
        /// printed as stored, not recomputed.
        /// </summary>
        public override string GetParsedVersion(Language language, bool includeHeaderFooter = true)
        {
            var parsedVersion = new StringBuilder();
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
            parsedVersion.Append(CodeDictionary.GetParsingInfo("B04", language) + OutputAN(B04, 4));       // Billing Office Number
            // Patient
            parsedVersion.Append(CodeDictionary.GetParsingInfo("C01", language) + OutputAN(C01, 12));      // Policy Number
            parsedVersion.Append(CodeDictionary.GetParsingInfo("C11", language) + OutputAN(C11, 10));      // Division/Section Number
            parsedVersion.Append(CodeDictionary.GetParsingInfo("C02", language) + OutputAN(C02, 12));      // Subscriber ID
            parsedVersion.Append(CodeDictionary.GetParsingInfo("C03", language) + OutputN(C03, 1));        // Patient’s Relationship Code
            parsedVersion.Append(CodeDictionary.GetParsingInfo("D02", language) + OutputAE(D02, 25));      // Subscriber’s Last Name
            parsedVersion.Append(CodeDictionary.GetParsingInfo("D03", language) + OutputAE(D03, 15));      // Subscriber’s First Name
            parsedVersion.Append(CodeDictionary.GetParsingInfo("D04", language) + OutputAE(D04, 1));       // Subscriber’s Middle Init
            // Uses the property name FutureUse as its lookup key, since this field has no lettered
            // id.
            parsedVersion.Append(CodeDictionary.GetParsingInfo("FutureUse", language) + OutputAN(FutureUse, 6)); // Future use
            parsedVersion.Append(CodeDictionary.GetParsingInfo("G01", language) + OutputAN(G01, 14));      // Transaction Reference Number
            if (includeHeaderFooter)
                parsedVersion.Append(CodeDictionary.GetParsedVersionFooter(language));

            return parsedVersion.ToString();
        }

        /// <summary>
        /// Masked fields are filled with X or fixed literals of exactly their wire widths (12, 12,
        /// 1, 25, 15, 1, 14). The offsets and the 164 total stay the same as in ToString, so the
        /// patch at index 32 still lands on the placeholder.
        /// </summary>
        public override string GetDeIdentifiedVersion()
        {
            var transaction = new StringBuilder();
            // Header
            transaction.Append(OutputAN(A01, 12));      // Data Set ID
            // A fixed IdentityID of width 6 in place of A02.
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
            transaction.Append(OutputAN(B04, 4));       // Billing Office Number
            // Patient
            transaction.Append(new string('X', 12));    // Policy Number
            transaction.Append(OutputAN(C11, 10));      // Division/Section Number
            transaction.Append(new string('X', 12));    // Subscriber ID
            // A fixed one-digit code stands in for C03 whatever relationship is stored.
            transaction.Append("5");                    // Patient Relationship Code
            transaction.Append(new string('X', 25));    // Subscriber’s Last Name
            transaction.Append(new string('X', 15));    // Subscriber’s First Name
            transaction.Append("X");                    // Subscriber’s Middle Initial
            transaction.Append(OutputAN(FutureUse, 6)); // Future Use
            // The reference number is masked too, so the de-identified text cannot be matched back
            // to the original claim by G01.
            transaction.Append(new string('X', 14));    // Transaction Reference Number
            // Close off
            var length = transaction.Length;
            return transaction.Replace("*****", OutputN(length, 5),
                32, 5).ToString();
        }
    }
}
#endregion
