/*
 * Represents the V.02 reversal message, which carries the header, software system ID, trailer,
 * policy fields C01, C11, C02 and C03, subscriber name fields D02 to D04, and transaction
 * reference G01. It is filled from a Policy plus explicit values, copied from a Claim, or parsed
 * by LoadMessage, and each named property writes its coded field through a validator. ToString
 * writes the fields in the order LoadMessage reads them, at widths adding up to 133, and patches
 * the length into A07 at offset 31. GetDeIdentifiedVersion keeps that layout but masks the
 * identifying fields.
 */
using CDAnetMessage;
using System;
using System.Text;

namespace CDAnetMessage.Version2
{
    public class Reversal : CDAnetMessage
    {
        public Reversal() : base() { }

        /// <summary>
        /// Copies the policy's plan, identification, relationship and division values, so policy
        /// must not be null. When Subscriber is missing, null is passed for the last and first
        /// names.
        /// </summary>
        public Reversal(string quatavioProviderNumber,
                        string providerOfficeNumber,
                        int carrierIdentificationNumber,
                        int officeSequenceNumber,
                        Policy policy,
                        string softwareSystemId,
                        string transactionReferenceNumber,
                        string prefix = "HD*")
                        : base(quatavioProviderNumber, providerOfficeNumber, carrierIdentificationNumber, officeSequenceNumber, prefix)
        {
            SoftwareSystemID = softwareSystemId;
            PrimaryPolicyPlanNumber = policy.PolicyPlanNumber;
            SubscriberIdentificationNumber = policy.IdentificationNumber;
            RelationshipCode = policy.RelationshipCode;
            PrimaryDivisionSectionNumber = policy.DivisionSectionNumber;
            SubscribersLastName = policy.Subscriber?.LastName;
            SubscribersFirstName = policy.Subscriber?.FirstName;
            // A subscriber with no middle initial, or no subscriber at all, yields a single space.
            SubscribersMiddleInitial = policy.Subscriber?.MiddleInitial ?? " ";
            TransactionReferenceNumber = transactionReferenceNumber ?? "";

            // Called last so the length reflects every field set above.
            SetMessageLength();
        }

        /// <summary>
        /// Copies the header, insurance and subscriber fields from the claim through the same
        /// validating setters, so claim must not be null. Only the reference number comes from the
        /// argument.
        /// </summary>
        public Reversal(Claim claim, string transactionReferenceNumber = null)
        {
            // Header values are assigned through properties here because this constructor chains
            // to the parameterless base constructor.
            TransactionPrefix = claim.TransactionPrefix;
            ProvidersSequenceNumber = claim.ProvidersSequenceNumber;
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
            TransactionReferenceNumber = transactionReferenceNumber ?? "";

            SetMessageLength();
        }

        /// <summary>
        /// A03 and A04 are fixed for this type, so ToString and the parsed view always show these
        /// codes.
        /// </summary>
        public override string A03 => "02";

        public override string A04 => "02";

        /// <summary>
        /// A06
        /// </summary>
        public string A06 { get; private set; }
        /// <summary>
        /// A06
        /// </summary>
        [IgnoreSetDefault]
        public string SoftwareSystemID
        {
            get { return A06; }
            // Each named property below wraps its coded field the same way: reads return the
            // stored code, and writes pass through that field's validator.
            set { A06 = ParseAndValidateAN(value, FieldValidators.A06Validator); }
        }

        /// <summary>
        /// C01
        /// </summary>
        public string C01 { get; private set; }
        /// <summary>
        /// C01
        /// </summary>
        [IgnoreSetDefault]
        public string PrimaryPolicyPlanNumber
        {
            get { return C01; }
            set { C01 = ParseAndValidateAN(value, FieldValidators.C01V2Validator); }
        }

        /// <summary>
        /// C02
        /// </summary>
        public string C02 { get; private set; }
        /// <summary>
        /// C02
        /// </summary>
        [IgnoreSetDefault]
        public string SubscriberIdentificationNumber
        {
            get { return C02; }
            set { C02 = ParseAndValidateAN(value, FieldValidators.C02V2Validator); }
        }

        /// <summary>
        /// C03
        /// </summary>
        public int C03 { get; private set; }
        /// <summary>
        /// C03
        /// </summary>
        [IgnoreSetDefault]
        public RelationshipCode RelationshipCode
        {
            // The enum is rebuilt from the stored integer on each read and written back as its
            // integer value, so the C03 validator checks the number.
            get { return (RelationshipCode)C03; }
            set { C03 = ParseAndValidateN((int)value, FieldValidators.C03Validator); }
        }

        /// <summary>
        /// C11
        /// </summary>
        public string C11 { get; private set; }
        /// <summary>
        /// C11
        /// </summary>
        [IgnoreSetDefault]
        public string PrimaryDivisionSectionNumber
        {
            get { return C11; }
            set { C11 = ParseAndValidateAN(value, FieldValidators.C11Validator); }
        }

        /// <summary>
        /// D02
        /// </summary>
        public string D02 { get; private set; }
        /// <summary>
        /// D02
        /// </summary>
        [IgnoreSetDefault]
        public string SubscribersLastName
        {
            get { return D02; }
            set { D02 = ParseAndValidateAE(value, FieldValidators.D02Validator); }
        }

        /// <summary>
        /// D03
        /// </summary>
        public string D03 { get; private set; }
        /// <summary>
        /// D03
        /// </summary>
        [IgnoreSetDefault]
        public string SubscribersFirstName
        {
            get { return D03; }
            set { D03 = ParseAndValidateAE(value, FieldValidators.D03Validator); }
        }

        /// <summary>
        /// D04
        /// </summary>
        public string D04 { get; private set; }
        /// <summary>
        /// D04
        /// </summary>
        [IgnoreSetDefault]
        public string SubscribersMiddleInitial
        {
            get { return D04; }
            set { D04 = ParseAndValidateAE(value, FieldValidators.D04Validator); }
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
        /// Reads each field at a fixed offset made of cumulative widths. For example, C01 at 48
        /// plus width 8 gives C11 at 56, and 10 more gives C02 at 66, matching the order in which
        /// ToString writes C01, C11 and C02.
        /// </summary>
        public override void LoadMessage(string payload)
        {
            base.LoadMessage(payload);

            // The six characters of A05 precede A06, so A06 starts at 28 here.
            A06 = ParseAndValidateAN(payload, 28, FieldValidators.A06Validator);
            A07 = ParseAndValidateN(payload, 31, FieldValidators.A07V2Validator);
            B01 = ParseAndValidateAN(payload, 35, FieldValidators.B01Validator);
            B02 = ParseAndValidateAN(payload, 44, FieldValidators.B02Validator);
            C01 = ParseAndValidateAN(payload, 48, FieldValidators.C01V2Validator);
            C11 = ParseAndValidateAN(payload, 56, FieldValidators.C11Validator);
            C02 = ParseAndValidateAN(payload, 66, FieldValidators.C02V2Validator);
            C03 = ParseAndValidateN(payload, 77, FieldValidators.C03Validator);
            // D02 at 78 is 25 wide, D03 at 103 is 15 wide and D04 at 118 is one character, leaving
            // G01 at positions 119 through 132.
            D02 = ParseAndValidateA(payload, 78, FieldValidators.D02Validator);
            D03 = ParseAndValidateA(payload, 103, FieldValidators.D03Validator);
            D04 = ParseAndValidateA(payload, 118, FieldValidators.D04Validator);
            G01 = ParseAndValidateAN(payload, 119, FieldValidators.G01Validator);
        }

        /// <summary>
        /// On top of the base checks, adds an error when the policy plan number C01 or the
        /// subscriber identification C02 is null, empty or whitespace.
        /// </summary>
        public override void Validate()
        {
            base.Validate();

            if (string.IsNullOrWhiteSpace(C01))
                AddValidationError(0, 9, nameof(C01), C01);

            if (string.IsNullOrWhiteSpace(C02))
                AddValidationError(0, 11, nameof(C02), C02);
        }

        /// <summary>
        /// Writes the same sequence LoadMessage reads; C03 is written through the RelationshipCode
        /// property, which casts the stored integer back to the enum.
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

            // Message body
            messageBuilder.Append(OutputAN(A06, 3));

            // Message trailer
            messageBuilder.Append(OutputTempMsgLength("****", 4));
            messageBuilder.Append(OutputAN(B01, 9));
            messageBuilder.Append(OutputAN(B02, 4));

            // Insurance body
            messageBuilder.Append(OutputAN(C01, 8));
            messageBuilder.Append(OutputAN(C11, 10));
            messageBuilder.Append(OutputAN(C02, 11));
            messageBuilder.Append(OutputN((int)RelationshipCode, 1));

            // Subscriber Information
            messageBuilder.Append(OutputA(D02, 25));
            messageBuilder.Append(OutputA(D03, 15));
            messageBuilder.Append(OutputA(D04, 1));

            // Free form fields consolidated in one section
            messageBuilder.Append(OutputAN(G01, 14));

            // Replace searches only positions 31 to 34, the A07 slot after 12+6+2+2+6+3
            // characters, so an earlier field of another width would leave the placeholder in the
            // output.
            int length = messageBuilder.Length;
            // Replace temp message length with actual (A07)
            return messageBuilder.Replace("****", OutputN(length, 4), 31, 4).ToString();

        }

        /// <summary>
        /// Follows ToString's order with each value prefixed by its CodeDictionary label. It shows
        /// the stored A07 instead of a recomputed length and shows C03 as its raw integer.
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

            // Message body
            parsedVersion.Append(CodeDictionary.GetParsingInfo("A06", language) + OutputAN(A06, 3));

            // Message trailer
            parsedVersion.Append(CodeDictionary.GetParsingInfo("A07", language) + OutputN(A07, 4));
            parsedVersion.Append(CodeDictionary.GetParsingInfo("B01", language) + OutputAN(B01, 9));
            parsedVersion.Append(CodeDictionary.GetParsingInfo("B02", language) + OutputAN(B02, 4));

            // Insurance body
            parsedVersion.Append(CodeDictionary.GetParsingInfo("C01", language) + OutputAN(C01, 8));
            parsedVersion.Append(CodeDictionary.GetParsingInfo("C11", language) + OutputAN(C11, 10));
            parsedVersion.Append(CodeDictionary.GetParsingInfo("C02", language) + OutputAN(C02, 11));
            parsedVersion.Append(CodeDictionary.GetParsingInfo("C03", language) + OutputN(C03, 1));

            // Subscriber Information
            parsedVersion.Append(CodeDictionary.GetParsingInfo("D02", language) + OutputA(D02, 25));
            parsedVersion.Append(CodeDictionary.GetParsingInfo("D03", language) + OutputA(D03, 15));
            parsedVersion.Append(CodeDictionary.GetParsingInfo("D04", language) + OutputA(D04, 1));

            // Free form fields consolidated in one section
            parsedVersion.Append(CodeDictionary.GetParsingInfo("G01", language) + OutputAN(G01, 14));

            if (includeHeaderFooter)
            {
                parsedVersion.Append(CodeDictionary.GetParsedVersionFooter(language));
            }

            return parsedVersion.ToString();
        }

        /// <summary>
        /// Keeps the header, trailer and C11, but writes fixed filler in the policy, subscriber and
        /// reference fields at their normal widths. The result therefore keeps the same layout, and
        /// the A07 patch still lands at offset 31.
        /// </summary>
        public override string GetDeIdentifiedVersion()
        {
            StringBuilder messageBuilder = new StringBuilder();

            // Header
            messageBuilder.Append(OutputAN(A01, 12));
            // A02 is replaced by a constant sequence value.
            messageBuilder.Append("000001");
            messageBuilder.Append(OutputAN(A03, 2));
            messageBuilder.Append(OutputAN(A04, 2));
            messageBuilder.Append(OutputN(A05, 6));

            // Message body
            messageBuilder.Append(OutputAN(A06, 3));

            // Message trailer
            messageBuilder.Append(OutputTempMsgLength("****", 4));
            messageBuilder.Append(OutputAN(B01, 9));
            messageBuilder.Append(OutputAN(B02, 4));

            // Insurance body
            messageBuilder.Append(new string('X', 8));
            messageBuilder.Append(OutputAN(C11, 10));
            messageBuilder.Append(new string('X', 11));
            // C03 becomes a fixed 5 rather than the real relationship.
            messageBuilder.Append("5");

            // Subscriber Information
            messageBuilder.Append(new string('X', 25));
            messageBuilder.Append(new string('X', 15));
            messageBuilder.Append("X");

            // Free form fields consolidated in one section
            messageBuilder.Append(new string('X', 14));

            // The length counts the masked fields too, which keep their normal widths, so A07
            // matches the length of the unmasked message.
            int length = messageBuilder.Length;
            // Replace temp message length with actual (A07)
            return messageBuilder.Replace("****", OutputN(length, 4), 31, 4).ToString();
        }
    }
}
