/*
 * Models a version-4 eligibility message as fixed-width fields, and converts it between a typed
 * object and its flat text form. Each field is stored in a property named by its field code, which
 * has a private setter. A descriptively named property in front of it passes each value through a
 * ParseAndValidate helper with the matching FieldValidators rule. The constructor fills these
 * fields from a Person and a Policy, LoadMessage reads them from a payload at fixed offsets, and
 * ToString, GetParsedVersion and GetDeIdentifiedVersion write them out in the same field order.
 * The plan record count and the plan record keep each other in step, and C19 is read or written
 * only when that count is 1.
 */
using System;
using System.Text;

namespace CDAnetMessage.Version4
{
    /// <summary>
    /// CDAnet Eligibility Message Version 4.
    /// </summary>
    public class Eligibility : CDAnetMessage
    {
        /// <summary>
        /// Constructor used for the XML Serializer. Use the other .
        /// </summary>
        public Eligibility()
        {
        }

        /// <summary>
        /// Fills the fields from the arguments, the policy and the patient, then calls
        /// SetMessageLength only after every assignment is done. The prefix defaults to "HD*" and
        /// is passed to the base constructor along with the four leading numbers. Both policy and
        /// patient are dereferenced without null checks, so both are required. An empty plan record
        /// leaves the plan record count at its prior value, which is 0 for a new object.
        /// </summary>
        public Eligibility(string quatavioProviderNumber, string providerOfficeNumber, int carrierIdentificationNumber,
            int officeSequenceNumber, string softwareSystemId, Person patient, Policy policy,
            EligibilityExceptionCodeV4 eligibilityExceptionCode, string billingProviderNumber = "", 
            DateTime? eligibilityDate = null, PlanFlag planFlag = PlanFlag.NotApplicable, string planRecord = "",
            string prefix = "HD*")
            : base(quatavioProviderNumber, providerOfficeNumber, carrierIdentificationNumber, officeSequenceNumber, prefix)
        {
            // A missing date becomes DateTime.Today, so the later eligibilityDate.Value always has
            // a value to read; a call made without this argument records today's date at midnight.
            if (eligibilityDate == null)
            {
                eligibilityDate = DateTime.Today;
            }
            SoftwareSystemID = softwareSystemId;
            PrimaryPolicyPlanNumber = policy.PolicyPlanNumber;
            PrimaryDivisionSectionNumber = policy.DivisionSectionNumber;
            SubscriberIdentificationNumber = policy.IdentificationNumber;
            RelationshipCode = policy.RelationshipCode;
            CardSequenceVersionNumber = policy.CardSequenceVersionNumber;
            // Subscriber fields are set only when the policy has a subscriber; otherwise D01 to
            // D04 keep their language defaults (DateTime.MinValue and null strings), and the
            // output methods receive them as they are.
            if (policy.Subscriber != null)
            {
                SubscribersBirthday = policy.Subscriber.Birthday;
                SubscribersLastName = policy.Subscriber.LastName;
                SubscribersFirstName = policy.Subscriber.FirstName;
                // A null middle initial becomes a single space, so this one-character field
                // receives a space rather than null.
                SubscribersMiddleInitial = policy.Subscriber.MiddleInitial ?? " ";
            }

            PatientsSex = patient.Sex;
            PatientsBirthday = patient.Birthday;
            PatientsLastName = patient.LastName;
            PatientsFirstName = patient.FirstName;
            // This uses the same single-space substitute as the subscriber's initial above.
            PatientsMiddleInitial = patient.MiddleInitial ?? " ";
            LanguageoftheInsured = patient.Language;

            EligibilityExceptionCode = eligibilityExceptionCode;
            // The billing provider number argument, which is empty unless given, is passed to
            // GetDefault together with the provider number.
            BillingProviderNumber = GetDefault(billingProviderNumber, quatavioProviderNumber);
            PlanFlag = planFlag;
            EligibilityDate = eligibilityDate.Value;
            PlanRecord = planRecord;
            // This call comes after every field, including the plan record and its count, has been
            // assigned.
            SetMessageLength();
        }

        /// <summary>
        /// This fixed code goes in the header at positions 18 and 19, after the 12-character A01
        /// and the 6-character A02.
        /// </summary>
        public override string A03 => "04";

        /// <summary>
        /// This fixed code goes in the header at positions 20 and 21, just before the 6-character
        /// A05 that ends the 28-character header.
        /// </summary>
        public override string A04 => "08";

        /// <summary>
        /// A06
        /// </summary>
        public string A06 { get; private set; }

        /// <summary>
        /// A06 : SOFTWARE SYSTEM ID
        /// </summary>
        [IgnoreSetDefault]
        public string SoftwareSystemID
        {
            get { return A06; }
            // Every assignment is passed through ParseAndValidateAN with the A06 rule, so a value
            // set by the constructor or a caller is checked with the same rule LoadMessage applies
            // to text.
            set { A06 = ParseAndValidateAN(value, FieldValidators.A06Validator); }
        }

        /// <summary>
        /// A09
        /// </summary>
        public int A09 { get; private set; }

        /// <summary>
        /// A09 : CARRIER TRANSACTION COUNTER
        /// </summary>
        [IgnoreSetDefault]
        public int CarrierTransactionCounter
        {
            get { return A09; }
            set { A09 = ParseAndValidateN(value, FieldValidators.A09Validator); }
        }

        /// <summary>
        /// A10
        /// </summary>
        public int A10 { get; private set; }

        /// <summary>
        /// A10 : ENCRYPTION METHOD
        /// </summary>
        [IgnoreSetDefault]
        public EncryptionMethod EncryptionMethod
        {
            // The stored number is cast straight to the enum, so a number the enum does not name
            // comes back as an unnamed EncryptionMethod value instead of raising an error.
            get { return (EncryptionMethod) A10; }
            // The enum is stored as its integer value and is validated with the one-digit A10 rule
            // before it reaches A10.
            set { A10 = ParseAndValidateN((int) value, FieldValidators.A10Validator); }
        }

        /// <summary>
        /// B03
        /// </summary>
        public string B03 { get; private set; }

        /// <summary>
        /// B03 : BILLING PROVIDER NUMBER
        /// </summary>
        [IgnoreSetDefault]
        public string BillingProviderNumber
        {
            get { return B03; }
            set { B03 = ParseAndValidateAN(value, FieldValidators.B03Validator); }
        }

        /// <summary>
        /// C01
        /// </summary>
        public string C01 { get; private set; }

        /// <summary>
        /// C01 : PRIMARY POLICY/PLAN NUMBER
        /// </summary>
        [IgnoreSetDefault]
        public string PrimaryPolicyPlanNumber
        {
            get { return C01; }
            set { C01 = ParseAndValidateAN(value, FieldValidators.C01V4Validator); }
        }

        /// <summary>
        /// C02
        /// </summary>
        public string C02 { get; private set; }

        /// <summary>
        /// C02 : PRIMARY IDENTIFICATION NUMBER
        /// </summary>
        [IgnoreSetDefault]
        public string SubscriberIdentificationNumber
        {
            get { return C02; }
            set { C02 = ParseAndValidateAN(value, FieldValidators.C02V4Validator); }
        }

        /// <summary>
        /// C03
        /// </summary>
        public int C03 { get; private set; }

        /// <summary>
        /// C03 : PATIENT'S RELATIONSHIP TO SUBSCRIBER
        /// </summary>
        [IgnoreSetDefault]
        public RelationshipCode RelationshipCode
        {
            // The relationship is kept as an integer, and this cast works in both directions, like
            // EncryptionMethod.
            get { return (RelationshipCode) C03; }
            set { C03 = ParseAndValidateN((int) value, FieldValidators.C03Validator); }
        }

        /// <summary>
        /// C04
        /// </summary>
        public string C04 { get; private set; }

        /// <summary>
        /// C04 : PATIENT'S SEX
        /// </summary>
        [IgnoreSetDefault]
        public Gender PatientsSex
        {
            // Gender values are character codes: the getter casts the first character of C04 to
            // the enum, and the setter turns the enum back into a one-character string. C04 must
            // therefore be set to a non-empty string before this getter is read.
            get { return (Gender) C04[0]; }
            set { C04 = ParseAndValidateA(((char) value).ToString(), FieldValidators.C04Validator); }
        }

        /// <summary>
        /// C05
        /// </summary>
        public DateTime C05 { get; private set; }

        /// <summary>
        /// C05 : PATIENT'S BIRTHDAY
        /// </summary>
        [IgnoreSetDefault]
        public DateTime PatientsBirthday
        {
            get { return C05; }
            // Dates are validated by ParseAndValidateQUATAVIODate with the C05 rule, and every
            // output method gives them 8 characters.
            set { C05 = ParseAndValidateQUATAVIODate(value, FieldValidators.C05Validator); }
        }

        /// <summary>
        /// C06
        /// </summary>
        public string C06 { get; private set; }

        /// <summary>
        /// C06 : PATIENT'S LAST NAME
        /// </summary>
        [IgnoreSetDefault]
        public string PatientsLastName
        {
            get { return C06; }
            set { C06 = ParseAndValidateA(value, FieldValidators.C06Validator); }
        }

        /// <summary>
        /// C07
        /// </summary>
        public string C07 { get; private set; }

        /// <summary>
        /// C07 : PATIENT'S FIRST NAME
        /// </summary>
        [IgnoreSetDefault]
        public string PatientsFirstName
        {
            get { return C07; }
            set { C07 = ParseAndValidateA(value, FieldValidators.C07Validator); }
        }

        /// <summary>
        /// C08
        /// </summary>
        public string C08 { get; private set; }

        /// <summary>
        /// C08 : PATIENT'S MIDDLE INITIAL
        /// </summary>
        [IgnoreSetDefault]
        public string PatientsMiddleInitial
        {
            get { return C08; }
            set { C08 = ParseAndValidateA(value, FieldValidators.C08Validator); }
        }

        /// <summary>
        /// C09
        /// </summary>
        public int C09 { get; private set; }

        /// <summary>
        /// C09 : ELIGIBILITY EXCEPTION CODE
        /// </summary>
        [IgnoreSetDefault]
        public EligibilityExceptionCodeV4 EligibilityExceptionCode
        {
            get { return (EligibilityExceptionCodeV4) C09; }
            // The version-4 exception code rule is used here, matching the rule LoadMessage
            // applies at offset 151.
            set { C09 = ParseAndValidateN((int) value, FieldValidators.C09V4Validator); }
        }

        /// <summary>
        /// C11
        /// </summary>
        public string C11 { get; private set; }

        /// <summary>
        /// C11 : PRIMARY DIVISION/SECTION NUMBER
        /// </summary>
        [IgnoreSetDefault]
        public string PrimaryDivisionSectionNumber
        {
            get { return C11; }
            set { C11 = ParseAndValidateAN(value, FieldValidators.C11Validator); }
        }

        /// <summary>
        /// C12
        /// </summary>
        public string C12 { get; private set; }

        /// <summary>
        /// C12 : PLAN FLAG: ACTIVE/INACTIVE
        /// </summary>
        [IgnoreSetDefault]
        public PlanFlag PlanFlag
        {
            // PlanFlag uses the same character-code round trip as PatientsSex; the constructor's
            // default, PlanFlag.NotApplicable, is stored as that enum's character.
            get { return (PlanFlag) C12[0]; }
            set { C12 = ParseAndValidateA(((char) value).ToString(), FieldValidators.C12Validator); }
        }

        /// <summary>
        /// C16
        /// </summary>
        public DateTime C16 { get; private set; }

        /// <summary>
        /// C16 : ELIGIBILITY DATE
        /// </summary>
        [IgnoreSetDefault]
        public DateTime EligibilityDate
        {
            get { return C16; }
            set { C16 = ParseAndValidateQUATAVIODate(value, FieldValidators.C16Validator); }
        }

        /// <summary>
        /// C17
        /// </summary>
        public int C17 { get; private set; }

        /// <summary>
        /// C17 : PRIMARY DEPENDANT CODE
        /// </summary>
        [IgnoreSetDefault]
        public int PrimaryDependantCode
        {
            get { return C17; }
            set { C17 = ParseAndValidateN(value, FieldValidators.C17Validator); }
        }

        /// <summary>
        /// C18
        /// </summary>
        public int C18 { get; private set; }

        /// <summary>
        /// C18 : PLAN RECORD COUNT
        /// </summary>
        [IgnoreSetDefault]
        public int PlanRecordCount
        {
            get { return C18; }
            set
            {
                // The count is stored first. A count of 0 then clears PlanRecord, and because
                // PlanRecord's setter raises the count only for non-blank text, clearing the
                // record does not call back into this setter.
                C18 = ParseAndValidateN(value, FieldValidators.C18Validator);
                if (value == 0)
                {
                    PlanRecord = "";
                }
            }
        }

        /// <summary>
        /// C19
        /// </summary>
        public string C19 { get; private set; }

        /// <summary>
        /// C19 : Plan Record
        /// </summary>
        [IgnoreSetDefault]
        public string PlanRecord
        {
            get { return C19; }
            set
            {
                C19 = ParseAndValidateAN(value, FieldValidators.C19Validator);
                // Any non-blank plan record sets the count to 1, which makes ToString append it as
                // the 30-character C19 field. A blank or null record leaves the count unchanged:
                // assigning "" after "ABC" keeps the count at 1.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    PlanRecordCount = 1;
                }
            }
        }

        /// <summary>
        /// D01
        /// </summary>
        public DateTime D01 { get; private set; }

        /// <summary>
        /// D01 : SUBSCRIBER'S BIRTHDAY
        /// </summary>
        [IgnoreSetDefault]
        public DateTime SubscribersBirthday
        {
            get { return D01; }
            set { D01 = ParseAndValidateQUATAVIODate(value, FieldValidators.D01Validator); }
        }

        /// <summary>
        /// D02
        /// </summary>
        public string D02 { get; private set; }

        /// <summary>
        /// D02 : SUBSCRIBER'S LAST NAME
        /// </summary>
        [IgnoreSetDefault]
        public string SubscribersLastName
        {
            get { return D02; }
            // Subscriber names go through ParseAndValidateAE, the same helper LoadMessage uses for
            // D02 to D04.
            set { D02 = ParseAndValidateAE(value, FieldValidators.D02Validator); }
        }

        /// <summary>
        /// D03
        /// </summary>
        public string D03 { get; private set; }

        /// <summary>
        /// D03 : SUBSCRIBER'S FIRST NAME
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
        /// D04 : SUBSCRIBER'S MIDDLE INITIAL
        /// </summary>
        [IgnoreSetDefault]
        public string SubscribersMiddleInitial
        {
            get { return D04; }
            set { D04 = ParseAndValidateAE(value, FieldValidators.D04Validator); }
        }

        /// <summary>
        /// D10
        /// </summary>
        public string D10 { get; private set; }

        /// <summary>
        /// D10 : LANGUAGE OF THE INSURED
        /// </summary>
        [IgnoreSetDefault]
        public Language LanguageoftheInsured
        {
            get { return (Language) D10[0]; }
            // Language also round-trips as a single character, and it is validated with the
            // version-4 D10 rule.
            set { D10 = ParseAndValidateA(((char) value).ToString(), FieldValidators.D10V4Validator); }
        }

        /// <summary>
        /// D11
        /// </summary>
        public int D11 { get; private set; }

        /// <summary>
        /// D11 : CARD SEQUENCE/VERSION NUMBER
        /// </summary>
        [IgnoreSetDefault]
        public int CardSequenceVersionNumber
        {
            get { return D11; }
            set { D11 = ParseAndValidateN(value, FieldValidators.D11Validator); }
        }

        /// <summary>
        /// Loads an Eligibility.V2+ payload and sets the properties accordingly.
        /// </summary>
        /// <param name="payload">The full message. It should start with HD*.*04*08*</param>
        public override void LoadMessage(string payload)
        {
            // ReSharper disable once RedundantAssignment
            int position = 0;
            // The base class parses the shared header first. This method then assigns the storage
            // properties directly at fixed character offsets, where each offset is the previous
            // offset plus the previous field's width.
            base.LoadMessage(payload);

            // Offset 28 comes right after the header, whose widths add up to 28: A01 12 + A02 6 +
            // A03 2 + A04 2 + A05 6.
            A06 = ParseAndValidateAN(payload, position = 28, FieldValidators.A06Validator);

            A10 = ParseAndValidateN(payload, position = 31, FieldValidators.A10Validator);
            // A07 is the five-character slot at offsets 32 to 36, between the one-character A10 at
            // 31 and A09 at 37; ToString fills this slot with the message length last.
            A07 = ParseAndValidateN(payload, position = 32, FieldValidators.A07V4Validator);
            A09 = ParseAndValidateN(payload, position = 37, FieldValidators.A09Validator);

            // The provider block begins where A09 ends: 37 + 5 = 42, then 42 + 9 = 51 and 51 + 4 =
            // 55.
            B01 = ParseAndValidateAN(payload, position = 42, FieldValidators.B01Validator);
            B02 = ParseAndValidateAN(payload, position = 51, FieldValidators.B02Validator);
            B03 = ParseAndValidateAN(payload, position = 55, FieldValidators.B03Validator);

            // B03 at 55 is 9 wide, so C01 starts at 64. C01 is 12 wide, so C11 starts at 76, and
            // C11's 10 characters put C02 at 86.
            C01 = ParseAndValidateAN(payload, position = 64, FieldValidators.C01V4Validator);
            C11 = ParseAndValidateAN(payload, position = 76, FieldValidators.C11Validator);
            C02 = ParseAndValidateAN(payload, position = 86, FieldValidators.C02V4Validator);
            C17 = ParseAndValidateN(payload, position = 98, FieldValidators.C17Validator);
            C03 = ParseAndValidateN(payload, position = 100, FieldValidators.C03Validator);
            C04 = ParseAndValidateA(payload, position = 101, FieldValidators.C04Validator);
            // C05 is 8 characters at 102, so the 25-character last name starts at 110, the
            // 15-character first name at 135 and the one-character initial at 150.
            C05 = ParseAndValidateQUATAVIODate(payload, position = 102, FieldValidators.C05Validator);
            C06 = ParseAndValidateAE(payload, position = 110, FieldValidators.C06Validator);
            C07 = ParseAndValidateAE(payload, position = 135, FieldValidators.C07Validator);
            C08 = ParseAndValidateAE(payload, position = 150, FieldValidators.C08Validator);
            C09 = ParseAndValidateN(payload, position = 151, FieldValidators.C09V4Validator);
            C12 = ParseAndValidateA(payload, position = 152, FieldValidators.C12Validator);
            // In the text, the plan record count at 153 comes before the 8-character eligibility
            // date at 154, so C16 ends at 162. ToString and GetParsedVersion follow the same
            // order.
            C18 = ParseAndValidateN(payload, position = 153, FieldValidators.C18Validator);
            C16 = ParseAndValidateQUATAVIODate(payload, position = 154, FieldValidators.C16Validator);

            // The subscriber block follows: birthday at 162, last name at 170, first name at 195,
            // initial at 210, language at 211 and the two-digit card number at 212.
            D01 = ParseAndValidateQUATAVIODate(payload, position = 162, FieldValidators.D01Validator);
            D02 = ParseAndValidateAE(payload, position = 170, FieldValidators.D02Validator);
            D03 = ParseAndValidateAE(payload, position = 195, FieldValidators.D03Validator);
            D04 = ParseAndValidateAE(payload, position = 210, FieldValidators.D04Validator);
            D10 = ParseAndValidateA(payload, position = 211, FieldValidators.D10V4Validator);
            D11 = ParseAndValidateN(payload, position = 212, FieldValidators.D11Validator);
            // The plan record is read only when the count is 1. D11 ends at 214, so C19 then
            // occupies offsets 214 to 243.
            if (C18 == 1)
                C19 = ParseAndValidateAN(payload, position = 214, FieldValidators.C19Validator);
            if (C18 == 0 || C18 == 1 && C19 != null && C19.Trim().Length == 0)
                C02 = ParseAndValidateAN(payload, position = 86, FieldValidators.C02V4Validator);
        }

        /// <summary>
        /// Validates all fields of the Eligibility payload.
        /// </summary>
        public override void Validate()
        {
            // Only the base class's checks run, and no cross-field check is added here.
            base.Validate();
        }

        /// <summary>
        /// Returns the payload without the HD message prefix.
        /// </summary>
        public override string ToString()
        {
            // Builds the text in field order; at their stated widths the fields add up to 214
            // characters, or 244 with the plan record.
            StringBuilder result = new StringBuilder();

            result.Append(OutputAN(A01, 12)); // LLLLLLLLLLLL
            result.Append(OutputN(A02, 6)); // nnnnnn
            result.Append(OutputAN(A03, 2)); // aa
            result.Append(OutputAN(A04, 2)); // bb
            result.Append(OutputN(A05, 6)); // dddddd

            result.Append(OutputAN(A06, 3)); // eee
            result.Append(OutputN(A10, 1)); // h
            // The total length is not known yet, so five asterisks hold its place at index 32,
            // right after A06 and A10 (28 + 3 + 1).
            result.Append(OutputTempMsgLength("*****", 5)); // ggggg
            result.Append(OutputN(A09, 5)); // jjjjj
            result.Append(OutputAN(B01, 9)); // TTTTTTTTT
            result.Append(OutputAN(B02, 4)); // JJJJ
            result.Append(OutputAN(B03, 9)); // 123456791
            result.Append(OutputAN(C01, 12)); // KKKKKKKKKKKK
            result.Append(OutputAN(C11, 10)); // ZZZZZZZZZZ
            result.Append(OutputAN(C02, 12)); // CCCCCCCCCCCC
            result.Append(OutputN(C17, 2)); // mm
            result.Append(OutputN(C03, 1)); // n
            result.Append(OutputA(C04, 1)); // X
            // Dates are written with false as the third argument here, while GetParsedVersion
            // passes true.
            result.Append(OutputQUATAVIODate(C05, 8, false)); // jjjeftyyyymmdd
            result.Append(OutputAE(C06, 25)); // Last Name Space Filled
            result.Append(OutputAE(C07, 15)); // First Name Space Filled
            result.Append(OutputAE(C08, 1)); // X
            result.Append(OutputN(C09, 1)); // 3
            result.Append(OutputA(C12, 1)); // X
            result.Append(OutputN(C18, 1)); // 2
            result.Append(OutputQUATAVIODate(C16, 8, false)); // yyyymmdd
            result.Append(OutputQUATAVIODate(D01, 8, false)); // yyyymmdd
            result.Append(OutputAE(D02, 25)); // Last Name Space Filled
            result.Append(OutputAE(D03, 15)); // First Name Space Filled
            result.Append(OutputAE(D04, 1)); // X

            result.Append(OutputA(D10, 1)); // F
            result.Append(OutputN(D11, 2)); // 03

            // The plan record is appended only for a count of 1, which is also the only case in
            // which LoadMessage reads it.
            if (C18 == 1)
            {
                result.Append(OutputAN(C19, 30)); // NNNNNNNNNNNNNNNNNNNNNNNNNNNNNN
            }

            int length = result.Length;
            // Replace is limited to the five characters starting at index 32, so only the
            // placeholder is swapped even if a field value contains asterisks. The inserted length
            // counts the whole text: 214 when every field has its stated width and there is no
            // plan record.
            result = result.Replace("*****", OutputN(length, 5), 32, 5);

            return result.ToString();
        }

        /// <summary>
        /// Produces a labelled listing rather than wire text: each field is preceded by the label
        /// that CodeDictionary returns for its code in the requested language, and header and
        /// footer text are added only when includeHeaderFooter is true.
        /// </summary>
        public override string GetParsedVersion(Language language, bool includeHeaderFooter = true)
        {
            var result = new StringBuilder();
            if (includeHeaderFooter)
            {
                result.Append(CodeDictionary.GetParsedVersionHeader(language));
            }
            result.Append(CodeDictionary.GetParsingInfo("A01", language) + OutputAN(A01, 12));
            result.Append(CodeDictionary.GetParsingInfo("A02", language) + OutputN(A02, 6));
            result.Append(CodeDictionary.GetParsingInfo("A03", language) + OutputAN(A03, 2));
            result.Append(CodeDictionary.GetParsingInfo("A04", language) + OutputAN(A04, 2));
            result.Append(CodeDictionary.GetParsingInfo("A05", language) + OutputN(A05, 6));
            result.Append(CodeDictionary.GetParsingInfo("A06", language) + OutputAN(A06, 3));
            result.Append(CodeDictionary.GetParsingInfo("A10", language) + OutputN(A10, 1));
            // Unlike ToString, which writes a placeholder in this slot and patches it, this method
            // shows the stored A07 value in the same place after A10.
            result.Append(CodeDictionary.GetParsingInfo("A07", language) + OutputN(A07, 5));
            result.Append(CodeDictionary.GetParsingInfo("A09", language) + OutputN(A09, 5));
            result.Append(CodeDictionary.GetParsingInfo("B01", language) + OutputAN(B01, 9));
            result.Append(CodeDictionary.GetParsingInfo("B02", language) + OutputAN(B02, 4));
            result.Append(CodeDictionary.GetParsingInfo("B03", language) + OutputAN(B03, 9));
            result.Append(CodeDictionary.GetParsingInfo("C01", language) + OutputAN(C01, 12));
            result.Append(CodeDictionary.GetParsingInfo("C11", language) + OutputAN(C11, 10));
            result.Append(CodeDictionary.GetParsingInfo("C02", language) + OutputAN(C02, 12));
            result.Append(CodeDictionary.GetParsingInfo("C17", language) + OutputN(C17, 2));
            result.Append(CodeDictionary.GetParsingInfo("C03", language) + OutputN(C03, 1));
            result.Append(CodeDictionary.GetParsingInfo("C04", language) + OutputA(C04, 1));
            result.Append(CodeDictionary.GetParsingInfo("C05", language) + OutputQUATAVIODate(C05, 8, true));
            result.Append(CodeDictionary.GetParsingInfo("C06", language) + OutputAE(C06, 25));
            result.Append(CodeDictionary.GetParsingInfo("C07", language) + OutputAE(C07, 15));
            result.Append(CodeDictionary.GetParsingInfo("C08", language) + OutputAE(C08, 1));
            result.Append(CodeDictionary.GetParsingInfo("C09", language) + OutputN(C09, 1));
            result.Append(CodeDictionary.GetParsingInfo("C12", language) + OutputA(C12, 1));
            result.Append(CodeDictionary.GetParsingInfo("C18", language) + OutputN(C18, 1));
            result.Append(CodeDictionary.GetParsingInfo("C16", language) + OutputQUATAVIODate(C16, 8, true));
            result.Append(CodeDictionary.GetParsingInfo("D01", language) + OutputQUATAVIODate(D01, 8, true));
            result.Append(CodeDictionary.GetParsingInfo("D02", language) + OutputAE(D02, 25));
            result.Append(CodeDictionary.GetParsingInfo("D03", language) + OutputAE(D03, 15));
            result.Append(CodeDictionary.GetParsingInfo("D04", language) + OutputAE(D04, 1));
            result.Append(CodeDictionary.GetParsingInfo("D10", language) + OutputA(D10, 1));
            result.Append(CodeDictionary.GetParsingInfo("D11", language) + OutputN(D11, 2));
            // As in ToString, the plan record line appears only when the count is 1.
            if (C18 == 1)
            {
                result.Append(CodeDictionary.GetParsingInfo("C19", language) + OutputAN(C19, 30));
            }
            if (includeHeaderFooter)
            {
                result.Append(CodeDictionary.GetParsedVersionFooter(language));
            }
            return result.ToString();
        }

        /// <summary>
        /// Writes the same layout as ToString, but replaces identifying fields with fixed fillers.
        /// A02 becomes 000001, the policy and identification numbers and all names become runs of
        /// X, the relationship becomes 5, the dependant code and card number become 00, the
        /// exception code becomes 1, the eligibility date becomes 19700101 and the language becomes
        /// E. Provider numbers, division number, sex, plan flag, count and plan record are copied
        /// from the stored fields, and both birthdays go through DeIdentifyDayAndMonth.
        /// </summary>
        public override string GetDeIdentifiedVersion()
        {
            StringBuilder result = new StringBuilder();

            result.Append(OutputAN(A01, 12)); // LLLLLLLLLLLL
            // The six-character A02 is replaced by a fixed number of the same width.
            result.Append("000001"); // nnnnnn
            result.Append(OutputAN(A03, 2)); // aa
            result.Append(OutputAN(A04, 2)); // bb
            result.Append(OutputN(A05, 6)); // dddddd

            result.Append(OutputAN(A06, 3)); // eee
            result.Append(OutputN(A10, 1)); // h
            result.Append(OutputTempMsgLength("*****", 5)); // ggggg
            result.Append(OutputN(A09, 5)); // jjjjj
            result.Append(OutputAN(B01, 9)); // TTTTTTTTT
            result.Append(OutputAN(B02, 4)); // JJJJ
            result.Append(OutputAN(B03, 9)); // 123456791
            // Each filler has the width of the field it replaces, for example 12 X characters for
            // the 12-character C01, so the later fields keep their ToString offsets.
            result.Append(new string('X', 12)); // KKKKKKKKKKKK
            result.Append(OutputAN(C11, 10)); // ZZZZZZZZZZ
            result.Append(new string('X', 12)); // CCCCCCCCCCCC
            result.Append("00"); // mm
            result.Append("5"); // n
            result.Append(OutputA(C04, 1)); // X
            result.Append(ExtensionMethods.DeIdentifyDayAndMonth(C05)); // jjjeftyyyymmdd
            result.Append(new string('X', 25)); // Last Name Space Filled
            result.Append(new string('X', 15)); // First Name Space Filled
            result.Append("X"); // X

            result.Append("1"); // 3
            result.Append(OutputA(C12, 1)); // X
            result.Append(OutputN(C18, 1)); // 2
            // The eligibility date is replaced by a fixed 8-character date, the width C16 has in
            // ToString.
            result.Append("19700101"); // yyyymmdd
            result.Append(ExtensionMethods.DeIdentifyDayAndMonth(D01)); // yyyymmdd
            result.Append(new string('X', 25)); // Last Name Space Filled
            result.Append(new string('X', 15)); // First Name Space Filled
            result.Append("X"); // X

            result.Append("E"); // F
            result.Append("00"); // 03

            // The plan record is copied unchanged when present, under the same count-of-1 rule as
            // ToString.
            if (C18 == 1)
            {
                result.Append(OutputAN(C19, 30)); // NNNNNNNNNNNNNNNNNNNNNNNNNNNNNN
            }

            int length = result.Length;
            // The length is patched into the placeholder at index 32 in the same way as in
            // ToString, so it reflects the length of this de-identified text.
            result = result.Replace("*****", OutputN(length, 5), 32, 5);

            return result.ToString();
        }
    }
}
