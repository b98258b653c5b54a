/*
 * Models a coordination-of-benefits transaction as a fixed-width text message. Each field is
 * stored in a code-named backing property (A06, C01, F22 and so on) and reached through a named
 * wrapper that runs that field's validator. The message also holds two lists of repeated records:
 * procedure lines and extracted teeth. A message is filled either through the constructors and the
 * Add/Set methods, or by LoadMessage, which slices a received payload at fixed offsets.
 * LoadMessage then advances through the optional secondary block, teeth, procedures, plan record
 * and embedded transaction. ToString, GetDeIdentifiedVersion and GetParsedVersion write the same
 * fields in that same order. The counts F06, F22, C18 and E20 must agree with the list contents
 * and optional blocks, because parsing and writing both use them to decide which repeated parts
 * follow.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace CDAnetMessage.Version4
{
    using static FieldValidators;

    /// <summary>
    /// A01, A02, A05, A07, B01 and B02 come from the CDAnetMessage base, along with
    /// AddValidationError, the Parse/Output helpers and SetMessageLength. The validators are
    /// reached through the static import of FieldValidators. This class adds the fields and
    /// repeated records of this transaction and overrides the load, validate and output methods.
    /// </summary>
    public class CoordinationOfBenefit : CDAnetMessage
    {
        /// <summary>
        /// Holds the procedure lines in the order they are written. F06 mirrors its count, and
        /// LoadMessage uses F06 to know how many 56-character lines to read.
        /// </summary>
        private List<Procedures> _Procedures { get; set; } = new List<Procedures>();
        /// <summary>
        /// Holds the extracted-tooth records, each written as 10 characters (a 2-digit tooth number
        /// followed by an 8-character date). F22 mirrors its count.
        /// </summary>
        private List<ExtractedTeeth> _ExtractedTeeths { get; set; } = new List<ExtractedTeeth>();

        /// <summary>
        /// Leaves every field at its type default. String-backed fields such as A08, C04 or E18
        /// stay null until they are assigned or loaded.
        /// </summary>
        public CoordinationOfBenefit() : base() { }

        /// <summary>
        /// Minimal constructor for building a message by hand. It resets both lists and their
        /// counts and uses the treating provider and office as the billing provider and office.
        /// Every other field keeps its default until it is set through its named property.
        /// </summary>
        public CoordinationOfBenefit(string quatavioProviderNumber, string providerOfficeNumber, int carrierIdentificationNumber,
                                    int officeSequenceNumber, string prefix = "HD*")
            : base(quatavioProviderNumber, providerOfficeNumber, carrierIdentificationNumber, officeSequenceNumber, prefix)
        {
            // Keeps F06 equal to the procedure count and F22 equal to the tooth count from the
            // start, the same pairing the Add and Remove methods maintain later.
            _Procedures.Clear();
            F06 = 0;
            _ExtractedTeeths.Clear();
            F22 = 0;
            BillingProviderNumber = quatavioProviderNumber;
            BillingOfficeNumber = providerOfficeNumber;
        }

        /// <summary>
        /// Full constructor: copies patient, primary policy, optional secondary policy and claim
        /// settings into the named properties, so each value passes its field validator as it is
        /// assigned. patient and primaryPolicy must be non-null because their members are read
        /// directly. Either policy's Subscriber, the secondary policy and embeddedTransaction may
        /// be null and simply leave their fields unset.
        /// </summary>
        public CoordinationOfBenefit(string quatavioProviderNumber, string providerOfficeNumber,
            int carrierIdentificationNumber, int officeSequenceNumber, string softwareSystemId, Person patient,
            Policy primaryPolicy, int secondaryCarrier = 999999, SecondaryCoverageFlag secondaryCoverageFlag = SecondaryCoverageFlag.NoSecondaryCoverageAndNoSecondaryRecord,
            Policy secondaryPolicy = null, string billingProviderNumber = "", string billingOfficeNumber = "",
            MaterialsForwarded materialsForwarded = MaterialsForwarded.None, string referringProviderNumber = "",
            ReferralReasonCode referralReasonCode = ReferralReasonCode.None,
             EligibilityExceptionCodeV4 eligibilityExceptionCode = EligibilityExceptionCodeV4.CodeNotApplicable,
            PlanFlag planFlag = PlanFlag.NotApplicable, string nameofSchool = "",
            PayeeCodeV4 payeeCode = PayeeCodeV4.PayTheDentist, DateTime accidentDate = default(DateTime),
            string predeterminationNumber = "",
            IsThisAnInitialPlacementV4 isthisanInitialPlacementUpper = IsThisAnInitialPlacementV4.NotDentureCrownOrBridge,
            DateTime dateofInitialPlacementUpper = default(DateTime),
            IsThisAnInitialPlacementV4 isthisanInitialPlacementLower = IsThisAnInitialPlacementV4.NotDentureCrownOrBridge,
            DateTime dateofInitialPlacementLower = default(DateTime),
            TreatmentRequiredForOrthodonticPurposesV4 treatmentRequiredfororthodonticpurposes = TreatmentRequiredForOrthodonticPurposesV4.No,
            ProsthesisMaterial maxillaryProsthesisMaterial = ProsthesisMaterial.NotApplicable,
            ProsthesisMaterial mandibularProsthesisMaterial = ProsthesisMaterial.NotApplicable, string planRecord = "",
            string prefix = "HD*", CDAnetMessage embeddedTransaction = null)
            : base(quatavioProviderNumber, providerOfficeNumber, carrierIdentificationNumber, officeSequenceNumber, prefix)
        {
            _Procedures.Clear();
            F06 = 0;
            _ExtractedTeeths.Clear();
            F22 = 0;
            SoftwareSystemID = softwareSystemId;
            PatientsSex = patient.Sex;
            PatientsBirthday = patient.Birthday;
            PatientsLastName = patient.LastName;
            PatientsFirstName = patient.FirstName;
            // A null middle initial becomes a single space before the C08 validator runs, so that
            // validator is never handed null from this constructor.
            PatientsMiddleInitial = patient.MiddleInitial ?? " ";
            PrimaryPolicyPlanNumber = primaryPolicy.PolicyPlanNumber;
            PrimaryDivisionSectionNumber = primaryPolicy.DivisionSectionNumber;
            SubscriberIdentificationNumber = primaryPolicy.IdentificationNumber;
            CardSequenceVersionNumber = primaryPolicy.CardSequenceVersionNumber;
            RelationshipCode = primaryPolicy.RelationshipCode;
            // Without a subscriber on the primary policy, D01–D11 keep their defaults. ToString
            // still emits the D-segment positions unconditionally.
            if (primaryPolicy.Subscriber != null)
            {
                SubscribersBirthday = primaryPolicy.Subscriber.Birthday;
                SubscribersLastName = primaryPolicy.Subscriber.LastName;
                SubscribersFirstName = primaryPolicy.Subscriber.FirstName;
                SubscribersMiddleInitial = primaryPolicy.Subscriber.MiddleInitial ?? " ";
                SubscribersAddressLine1 = primaryPolicy.Subscriber.Address1;
                SubscribersAddressLine2 = primaryPolicy.Subscriber.Address2;
                SubscribersCity = primaryPolicy.Subscriber.City;
                SubscribersProvinceStateCode = primaryPolicy.Subscriber.Province;
                SubscribersPostalZIPCode = primaryPolicy.Subscriber.Postal;
                LanguageoftheInsured = primaryPolicy.Subscriber.Language;
            }

            // secondaryCarrier defaults to 999999 and is stored in E01 even when no secondary
            // policy is given. E01 only reaches the output when E20 is 1.
            SecondaryCarrierUniqueIDNumber = secondaryCarrier;
            SecondaryCoverageFlag = secondaryCoverageFlag;
            // The presence of a secondary policy decides the optional 192-character secondary
            // block. With none, E20 is 0 and the caller's secondaryCoverageFlag is kept. With one,
            // E20 becomes 1 and E18 is set to YesSecondaryRecordIncluded, overriding whatever flag
            // was passed.
            if (secondaryPolicy == null)
            {
                SecondaryRecordCount = 0;
            }
            else
            {
                SecondaryRecordCount = 1;
                SecondaryCoverageFlag = SecondaryCoverageFlag.YesSecondaryRecordIncluded;
                SecondaryPolicyPlan = secondaryPolicy.PolicyPlanNumber;
                SecondaryDivisionSectionNumber = secondaryPolicy.DivisionSectionNumber;
                SecondaryPlanSubscriberID = secondaryPolicy.IdentificationNumber;
                SecondaryCardSequenceVersionNumber = secondaryPolicy.CardSequenceVersionNumber;
                SecondaryRelationshipCode = secondaryPolicy.RelationshipCode;
                if (secondaryPolicy.Subscriber != null)
                {
                    SecondarySubscribersBirthday = secondaryPolicy.Subscriber.Birthday;
                    SecondarySubscribersLastName = secondaryPolicy.Subscriber.LastName;
                    SecondarySubscribersFirstName = secondaryPolicy.Subscriber.FirstName;
                    SecondarySubscribersMiddleInitial = secondaryPolicy.Subscriber.MiddleInitial ?? " ";
                    SecondarySubscribersAddressLine1 = secondaryPolicy.Subscriber.Address1;
                    SecondarySubscribersAddressLine2 = secondaryPolicy.Subscriber.Address2;
                    SecondarySubscribersCity = secondaryPolicy.Subscriber.City;
                    SecondarySubscribersProvinceStateCode = secondaryPolicy.Subscriber.Province;
                    SecondarySubscribersPostalZIPCode = secondaryPolicy.Subscriber.Postal;
                    SecondaryLanguage = secondaryPolicy.Subscriber.Language;
                }
            }

            // Billing provider, billing office and referring provider are each resolved through
            // GetDefault, which receives the caller's value and the treating provider number or
            // office number as the alternative.
            BillingProviderNumber = GetDefault(billingProviderNumber, quatavioProviderNumber);
            BillingOfficeNumber = GetDefault(billingOfficeNumber, providerOfficeNumber);
            MaterialsForwarded = materialsForwarded;
            ReferringProviderNumber = GetDefault(referringProviderNumber, quatavioProviderNumber);
            ReferralReasonCode = referralReasonCode;
            EligibilityExceptionCode = eligibilityExceptionCode;
            NameofSchool = nameofSchool;
            PayeeCode = payeeCode;
            PlanFlag = planFlag;
            // accidentDate and the two placement dates default to default(DateTime), which is
            // DateTime.MinValue. Validate treats MinValue in F04 or F19 as a missing date when the
            // matching placement flag is "N".
            AccidentDate = accidentDate;
            PredeterminationNumber = predeterminationNumber;
            IsthisanInitialPlacementUpper = isthisanInitialPlacementUpper;
            DateofInitialPlacementUpper = dateofInitialPlacementUpper;
            IsthisanInitialPlacementLower = isthisanInitialPlacementLower;
            DateofInitialPlacementLower = dateofInitialPlacementLower;
            TreatmentRequiredfororthodonticpurposes = treatmentRequiredfororthodonticpurposes;
            MaxillaryProsthesisMaterial = maxillaryProsthesisMaterial;
            MandibularProsthesisMaterial = mandibularProsthesisMaterial;
            // Assigning through PlanRecord also touches C18: a non-blank record sets the plan
            // record count to 1, and a blank one leaves C18 as it was.
            PlanRecord = planRecord;
            // The embedded transaction's serialized length goes into G39 before the message object
            // goes into G40. ToString appends the embedded text only when G39 is above zero and
            // G40 is non-null.
            if (embeddedTransaction != null)
            {
                EmbeddedTransactionLength = embeddedTransaction.ToString().Length;
                EmbeddedTransaction = embeddedTransaction;
            }
            // Runs after every field, list count and the embedded transaction have been assigned,
            // so it sees the final state the constructor produces.
            SetMessageLength();
        }
        #region > 'A' SEGMENT
        /// <summary>
        /// A03 and A04 are fixed for this class and are passed into every Procedures and
        /// ExtractedTeeth instance it creates.
        /// </summary>
        public override string A03 { get { return "04"; } }
        public override string A04 { get { return "07"; } }
        /// <summary>
        /// Each code-named property holds the stored field value and has a private setter. The
        /// named property beside it is the public way to change it and sends the value through that
        /// field's validator. LoadMessage assigns the code-named properties directly.
        /// </summary>
        public string A06 { get; private set; }
        [IgnoreSetDefault]
        public string SoftwareSystemID
        {
            get { return A06; }
            set { A06 = ParseAndValidateAN(value, A06Validator); }
        }
        public string A08 { get; private set; }
        [IgnoreSetDefault]
        public MaterialsForwarded MaterialsForwarded
        {
            // Single-character enum fields are stored as one-character strings. The setter
            // converts the enum value to its char, and the getter casts the first character back
            // to the enum. The same scheme is used for C04, C12, D10, E16, E18, F05, F15 and F18.
            get { return (MaterialsForwarded)A08[0]; }
            set { A08 = ParseAndValidateAN(((char)value).ToString(), A08V4Validator); }
        }
        public int A09 { get; private set; }
        [IgnoreSetDefault]
        public int CarrierTransactionCounter
        {
            get { return A09; }
            // The carrier transaction counter is written as five digits at offset 38, right after
            // A08.
            set { A09 = ParseAndValidateN(value, A09Validator); }
        }
        public int A10 { get; private set; }
        [IgnoreSetDefault]
        public EncryptionMethod EncryptionMethod
        {
            // Numeric enum fields are stored as their int value and cast back on read, so any int
            // the validator accepts is returned unchanged even when the enum has no member for it.
            get { return (EncryptionMethod)A10; }
            set { A10 = ParseAndValidateN((int)value, A10Validator); }
        }
        #endregion
        #region > 'B' SEGMENT
        /// <summary>
        /// B03 and B04 are the billing provider and office, written in 9 and 4 characters at
        /// offsets 56 and 65. They follow B01 and B02, which have the same widths.
        /// </summary>
        public string B03 { get; private set; }
        [IgnoreSetDefault]
        public string BillingProviderNumber
        {
            get { return B03; }
            set { B03 = ParseAndValidateAN(value, B03Validator); }
        }
        public string B04 { get; private set; }
        [IgnoreSetDefault]
        public string BillingOfficeNumber
        {
            get { return B04; }
            set { B04 = ParseAndValidateAN(value, B04Validator); }
        }
        public string B05 { get; private set; }
        [IgnoreSetDefault]
        public string ReferringProviderNumber
        {
            // The referring provider is written in 10 characters at offset 69.
            // GetDeIdentifiedVersion writes it unchanged.
            get { return B05; }
            set { B05 = ParseAndValidateAN(value, B05Validator); }
        }
        public int B06 { get; private set; }
        [IgnoreSetDefault]
        public ReferralReasonCode ReferralReasonCode
        {
            // ReferralReasonCode is numeric and written as two digits at offset 79, closing the B
            // segment.
            get { return (ReferralReasonCode)B06; }
            set { B06 = ParseAndValidateN((int)value, B06Validator); }
        }
        #endregion
        #region > 'C' SEGMENT
        /// <summary>
        /// The primary plan number is written in 12 characters at offset 81. The de-identified
        /// output replaces it with twelve 'X' characters.
        /// </summary>
        public string C01 { get; private set; }
        [IgnoreSetDefault]
        public string PrimaryPolicyPlanNumber
        {
            get { return C01; }
            set { C01 = ParseAndValidateAN(value, C01V4Validator); }
        }
        public string C02 { get; private set; }
        [IgnoreSetDefault]
        public string SubscriberIdentificationNumber
        {
            // The subscriber ID sits at offset 103 after the division/section number C11, even
            // though C11 is declared later. The de-identified output masks it with twelve 'X'
            // characters.
            get { return C02; }
            set { C02 = ParseAndValidateAN(value, C02V4Validator); }
        }
        public int C03 { get; private set; }
        [IgnoreSetDefault]
        public RelationshipCode RelationshipCode
        {
            get { return (RelationshipCode)C03; }
            set { C03 = ParseAndValidateN((int)value, C03Validator); }
        }
        public string C04 { get; private set; }
        [IgnoreSetDefault]
        public Gender PatientsSex
        {
            get { return (Gender)C04[0]; }
            // PatientsSex is a one-character alphabetic field at offset 118. The de-identified
            // output keeps it.
            set { C04 = ParseAndValidateA(((char)value).ToString(), C04Validator); }
        }
        public DateTime C05 { get; private set; }
        [IgnoreSetDefault]
        public DateTime PatientsBirthday
        {
            get { return C05; }
            // Dates go through ParseAndValidateQUATAVIODate and occupy 8 characters in the
            // message; the patient birthday sits at offset 119. The de-identified output passes it
            // through DeIdentifyDayAndMonth.
            set { C05 = ParseAndValidateQUATAVIODate(value, C05Validator); }
        }
        public string C06 { get; private set; }
        [IgnoreSetDefault]
        public string PatientsLastName
        {
            get { return C06; }
            set { C06 = ParseAndValidateA(value, C06Validator); }
        }
        public string C07 { get; private set; }
        [IgnoreSetDefault]
        public string PatientsFirstName
        {
            get { return C07; }
            set { C07 = ParseAndValidateA(value, C07Validator); }
        }
        public string C08 { get; private set; }
        [IgnoreSetDefault]
        public string PatientsMiddleInitial
        {
            get { return C08; }
            set { C08 = ParseAndValidateA(value, C08Validator); }
        }
        public int C09 { get; private set; }
        [IgnoreSetDefault]
        public EligibilityExceptionCodeV4 EligibilityExceptionCode
        {
            // The eligibility exception code is one digit at offset 168. The de-identified output
            // writes the literal "1" in its place.
            get { return (EligibilityExceptionCodeV4)C09; }
            set { C09 = ParseAndValidateN((int)value, C09V4Validator); }
        }
        public string C10 { get; private set; }
        [IgnoreSetDefault]
        public string NameofSchool
        {
            get { return C10; }
            // The school name is 25 characters at offset 169. LoadMessage reads it with the AEN
            // parser, and the de-identified output masks it fully.
            set { C10 = ParseAndValidateAN(value, C10Validator); }
        }
        public string C11 { get; private set; }
        [IgnoreSetDefault]
        public string PrimaryDivisionSectionNumber
        {
            get { return C11; }
            set { C11 = ParseAndValidateAN(value, C11Validator); }
        }
        public string C12 { get; private set; }
        [IgnoreSetDefault]
        public PlanFlag PlanFlag
        {
            get { return (PlanFlag)C12[0]; }
            set { C12 = ParseAndValidateA(((char)value).ToString(), C12Validator); }
        }
        public int C17 { get; private set; }
        [IgnoreSetDefault]
        public int PrimaryDependantCode
        {
            // The primary dependant code is two digits at offset 115. The de-identified output
            // writes "00" in its place.
            get { return C17; }
            set { C17 = ParseAndValidateN(value, C17Validator); }
        }
        public int C18 { get; private set; }
        [IgnoreSetDefault]
        public int PlanRecordCount
        {
            get { return C18; }
            // Setting the count to 0 also blanks PlanRecord. That inner assignment does not loop
            // back, because PlanRecord only touches the count when given a non-blank value.
            set { C18 = ParseAndValidateN(value, C18Validator); if (value == 0) { PlanRecord = ""; } }
        }
        public string C19 { get; private set; }
        [IgnoreSetDefault]
        public string PlanRecord
        {
            get { return C19; }
            // A non-blank PlanRecord forces C18 to 1, which makes ToString append the 30-character
            // C19 after the procedures. For example, PlanRecord = "ABC" gives C18 = 1. A later
            // PlanRecordCount = 0 sets C18 to 0 and C19 to an empty string.
            set { C19 = ParseAndValidateAN(value, C19Validator); if (!string.IsNullOrWhiteSpace(value)) { PlanRecordCount = 1; } }
        }
        #endregion
        #region > 'D' SEGMENT
        public DateTime D01 { get; private set; }
        [IgnoreSetDefault]
        public DateTime SubscribersBirthday
        {
            get { return D01; }
            // Subscriber fields D01–D11 come from the primary policy's Subscriber and occupy
            // offsets 196 to 338 of the fixed part.
            set { D01 = ParseAndValidateQUATAVIODate(value, D01Validator); }
        }
        public string D02 { get; private set; }
        [IgnoreSetDefault]
        public string SubscribersLastName
        {
            get { return D02; }
            // Subscriber name fields go through the AE validators and address lines through AEN.
            // All of them are replaced with 'X' runs of their field width in the de-identified
            // output.
            set { D02 = ParseAndValidateAE(value, D02Validator); }
        }
        public string D03 { get; private set; }
        [IgnoreSetDefault]
        public string SubscribersFirstName
        {
            get { return D03; }
            set { D03 = ParseAndValidateAE(value, D03Validator); }
        }
        public string D04 { get; private set; }
        [IgnoreSetDefault]
        public string SubscribersMiddleInitial
        {
            get { return D04; }
            set { D04 = ParseAndValidateAE(value, D04Validator); }
        }
        public string D05 { get; private set; }
        [IgnoreSetDefault]
        public string SubscribersAddressLine1
        {
            get { return D05; }
            set { D05 = ParseAndValidateAEN(value, D05Validator); }
        }
        public string D06 { get; private set; }
        [IgnoreSetDefault]
        public string SubscribersAddressLine2
        {
            get { return D06; }
            set { D06 = ParseAndValidateAEN(value, D06Validator); }
        }
        public string D07 { get; private set; }
        [IgnoreSetDefault]
        public string SubscribersCity
        {
            get { return D07; }
            set { D07 = ParseAndValidateAEN(value, D07Validator); }
        }
        public string D08 { get; private set; }
        [IgnoreSetDefault]
        public string SubscribersProvinceStateCode
        {
            get { return D08; }
            set { D08 = ParseAndValidateA(value, D08Validator); }
        }
        public string D09 { get; private set; }
        [IgnoreSetDefault]
        public string SubscribersPostalZIPCode
        {
            get { return D09; }
            // The postal code keeps 9 characters in the message. The de-identified output passes
            // it through DeIdentifyPostalCode(4).
            set { D09 = ParseAndValidateAN(value, D09V4Validator); }
        }
        public string D10 { get; private set; }
        [IgnoreSetDefault]
        public Language LanguageoftheInsured
        {
            get { return (Language)D10[0]; }
            // The language code is one character at offset 336. The de-identified output always
            // writes "E" there.
            set { D10 = ParseAndValidateA(((char)value).ToString(), D10V4Validator); }
        }
        public int D11 { get; private set; }
        [IgnoreSetDefault]
        public int CardSequenceVersionNumber
        {
            get { return D11; }
            // The card sequence number is two digits at offset 337, the last field of the D
            // segment.
            set { D11 = ParseAndValidateN(value, D11Validator); }
        }
        #endregion
        #region > 'E' SEGMENT
        public int E01 { get; private set; }
        [IgnoreSetDefault]
        public int SecondaryCarrierUniqueIDNumber
        {
            get { return E01; }
            // The E properties make up the secondary block. It is read and written only when E20
            // is 1, but these setters store values regardless of E20.
            set { E01 = ParseAndValidateN(value, E01V4Validator); }
        }
        public string E02 { get; private set; }
        [IgnoreSetDefault]
        public string SecondaryPolicyPlan
        {
            get { return E02; }
            // The secondary plan number is 12 characters at offset 12 within the secondary block.
            // The de-identified output masks it with 'X'.
            set { E02 = ParseAndValidateAN(value, E02V4Validator); }
        }
        public string E03 { get; private set; }
        [IgnoreSetDefault]
        public string SecondaryPlanSubscriberID
        {
            get { return E03; }
            set { E03 = ParseAndValidateAN(value, E03V4Validator); }
        }
        public DateTime E04 { get; private set; }
        [IgnoreSetDefault]
        public DateTime SecondarySubscribersBirthday
        {
            get { return E04; }
            // The secondary subscriber birthday sits at offset 49 within the secondary block. The
            // de-identified output replaces it with a fixed eight-character literal.
            set { E04 = ParseAndValidateQUATAVIODate(value, E04V4Validator); }
        }
        public string E05 { get; private set; }
        [IgnoreSetDefault]
        public string SecondaryDivisionSectionNumber
        {
            get { return E05; }
            set { E05 = ParseAndValidateAN(value, E05Validator); }
        }
        public int E06 { get; private set; }
        [IgnoreSetDefault]
        public RelationshipCode SecondaryRelationshipCode
        {
            get { return (RelationshipCode)E06; }
            set { E06 = ParseAndValidateN((int)value, E06Validator); }
        }
        public int E07 { get; private set; }
        [IgnoreSetDefault]
        public int SecondaryCardSequenceVersionNumber
        {
            get { return E07; }
            set { E07 = ParseAndValidateN(value, E07Validator); }
        }
        public string E08 { get; private set; }
        [IgnoreSetDefault]
        public string SecondarySubscribersLastName
        {
            get { return E08; }
            set { E08 = ParseAndValidateAE(value, E08Validator); }
        }
        public string E09 { get; private set; }
        [IgnoreSetDefault]
        public string SecondarySubscribersFirstName
        {
            get { return E09; }
            set { E09 = ParseAndValidateAE(value, E09Validator); }
        }
        public string E10 { get; private set; }
        [IgnoreSetDefault]
        public string SecondarySubscribersMiddleInitial
        {
            get { return E10; }
            set { E10 = ParseAndValidateAE(value, E10Validator); }
        }
        public string E11 { get; private set; }
        [IgnoreSetDefault]
        public string SecondarySubscribersAddressLine1
        {
            get { return E11; }
            set { E11 = ParseAndValidateAEN(value, E11Validator); }
        }
        public string E12 { get; private set; }
        [IgnoreSetDefault]
        public string SecondarySubscribersAddressLine2
        {
            get { return E12; }
            set { E12 = ParseAndValidateAEN(value, E12Validator); }
        }
        public string E13 { get; private set; }
        [IgnoreSetDefault]
        public string SecondarySubscribersCity
        {
            get { return E13; }
            set { E13 = ParseAndValidateAEN(value, E13Validator); }
        }
        public string E14 { get; private set; }
        [IgnoreSetDefault]
        public string SecondarySubscribersProvinceStateCode
        {
            get { return E14; }
            set { E14 = ParseAndValidateA(value, E14Validator); }
        }
        public string E15 { get; private set; }
        [IgnoreSetDefault]
        public string SecondarySubscribersPostalZIPCode
        {
            get { return E15; }
            // The secondary postal code is 9 characters at offset 180 within the block. It is
            // de-identified the same way as D09.
            set { E15 = ParseAndValidateAN(value, E15Validator); }
        }
        public string E16 { get; private set; }
        [IgnoreSetDefault]
        public Language SecondaryLanguage
        {
            get { return (Language)E16[0]; }
            set { E16 = ParseAndValidateA(((char)value).ToString(), E16Validator); }
        }
        public int E17 { get; private set; }
        [IgnoreSetDefault]
        public int SecondaryDependantCode
        {
            get { return E17; }
            set { E17 = ParseAndValidateN(value, E17Validator); }
        }
        /// <summary>
        /// E19 is declared before E18, but in the message E18 sits in the fixed header at offset
        /// 339 while E19 opens the secondary block at offset 348.
        /// </summary>
        public int E19 { get; private set; }
        [IgnoreSetDefault]
        public int SecondaryCarrierTransactionCounter
        {
            get { return E19; }
            set { E19 = ParseAndValidateN(value, E19Validator); }
        }
        public string E18 { get; private set; }
        [IgnoreSetDefault]
        public SecondaryCoverageFlag SecondaryCoverageFlag
        {
            get { return (SecondaryCoverageFlag)E18[0]; }
            set { E18 = ParseAndValidateA(((char)value).ToString(), E18Validator); }
        }
        public int E20 { get; private set; }
        [IgnoreSetDefault]
        public int SecondaryRecordCount
        {
            // E20 counts secondary records. LoadMessage, ToString, GetParsedVersion and
            // GetDeIdentifiedVersion all test E20 == 1, so any other value leaves the
            // 192-character block out.
            get { return E20; }
            set { E20 = ParseAndValidateN(value, E20Validator); }
        }
        #endregion
        #region > 'F' SEGMENT
        public int F01 { get; private set; }
        [IgnoreSetDefault]
        public PayeeCodeV4 PayeeCode
        {
            get { return (PayeeCodeV4)F01; }
            // The payee code is the first character of the F block, which follows either the fixed
            // part or the secondary block.
            set { F01 = ParseAndValidateN((int)value, F01V4Validator); }
        }
        public DateTime F02 { get; private set; }
        [IgnoreSetDefault]
        public DateTime AccidentDate
        {
            get { return F02; }
            // The accident date is 8 characters at offset 1 of the F block. The de-identified
            // output passes it through DeIdentifyDay.
            set { F02 = ParseAndValidateQUATAVIODate(value, F02Validator); }
        }
        public string F03 { get; private set; }
        [IgnoreSetDefault]
        public string PredeterminationNumber
        {
            get { return F03; }
            // The predetermination number is 14 characters at offset 9 of the F block. The
            // de-identified output masks it fully with 'X'.
            set { F03 = ParseAndValidateAN(value, F03Validator); }
        }
        public DateTime F04 { get; private set; }
        [IgnoreSetDefault]
        public DateTime DateofInitialPlacementUpper
        {
            get { return F04; }
            set { F04 = ParseAndValidateQUATAVIODate(value, F04Validator); }
        }
        public string F05 { get; private set; }
        [IgnoreSetDefault]
        public TreatmentRequiredForOrthodonticPurposesV4 TreatmentRequiredfororthodonticpurposes
        {
            // The orthodontic flag is a one-character field at offset 41 of the F block, just
            // before the two prosthesis material digits.
            get { return (TreatmentRequiredForOrthodonticPurposesV4)F05[0]; }
            set { F05 = ParseAndValidateA(((char)value).ToString(), F05Validator); }
        }
        public int F06 { get; private set; }
        [IgnoreSetDefault]
        public int NumberofProceduresPerformed
        {
            get { return F06; }
            // Keep this equal to the procedure list count. ToString writes F06 in the header but
            // writes one 56-character line per list entry, and LoadMessage reads back exactly F06
            // lines. AddProcedure and the RemoveProcedure overloads maintain it.
            set { F06 = ParseAndValidateN(value, F06Validator); }
        }
        public string F15 { get; private set; }
        [IgnoreSetDefault]
        public IsThisAnInitialPlacementV4 IsthisanInitialPlacementUpper
        {
            get { return (IsThisAnInitialPlacementV4)F15[0]; }
            // F15 and F18 are the upper and lower initial-placement flags. When either one is "N",
            // Validate requires the matching date (F04 or F19) to be set and not in the future.
            set { F15 = ParseAndValidateA(((char)value).ToString(), F15V4Validator); }
        }
        public string F18 { get; private set; }
        [IgnoreSetDefault]
        public IsThisAnInitialPlacementV4 IsthisanInitialPlacementLower
        {
            get { return (IsThisAnInitialPlacementV4)F18[0]; }
            set { F18 = ParseAndValidateA(((char)value).ToString(), F18Validator); }
        }
        public DateTime F19 { get; private set; }
        [IgnoreSetDefault]
        public DateTime DateofInitialPlacementLower
        {
            get { return F19; }
            set { F19 = ParseAndValidateQUATAVIODate(value, F19Validator); }
        }
        public int F20 { get; private set; }
        [IgnoreSetDefault]
        public ProsthesisMaterial MaxillaryProsthesisMaterial
        {
            get { return (ProsthesisMaterial)F20; }
            // The two prosthesis materials are one-digit numeric enums at offsets 42 and 43,
            // ending the 44-character F block.
            set { F20 = ParseAndValidateN((int)value, F20Validator); }
        }
        public int F21 { get; private set; }
        [IgnoreSetDefault]
        public ProsthesisMaterial MandibularProsthesisMaterial
        {
            get { return (ProsthesisMaterial)F21; }
            set { F21 = ParseAndValidateN((int)value, F21Validator); }
        }
        public int F22 { get; private set; }
        [IgnoreSetDefault]
        public int ExtractedTeethCount
        {
            get { return F22; }
            // Written as two digits at offset 342, which holds up to 99. That is above the
            // 50-tooth limit AddExtractedTooth enforces. Keep it equal to the teeth list count for
            // the same reason as F06.
            set { F22 = ParseAndValidateN(value, F22Validator); }
        }
        #endregion
        #region > 'G' SEGMENT
        public int G39 { get; private set; }
        [IgnoreSetDefault]
        public int EmbeddedTransactionLength
        {
            get { return G39; }
            // G39 is the character length of the embedded transaction, written as four digits at
            // offset 344. LoadMessage takes exactly that many characters after the plan record as
            // the embedded payload.
            set { G39 = ParseAndValidateN(value, G39COBValidator); }
        }
        [IgnoreSetDefault]
        public CDAnetMessage G40 { get; private set; }
        [IgnoreSetDefault]
        public CDAnetMessage EmbeddedTransaction
        {
            get { return G40; }
            internal set { G40 = value; }
        }
        #endregion
        #region > OTHER MEMBERS

        [IgnoreSetDefault]
        public ReadOnlyCollection<Procedures> Procedures => _Procedures.AsReadOnly();

        [IgnoreSetDefault]
        public ReadOnlyCollection<ExtractedTeeth> ExtractedTeeths => _ExtractedTeeths.AsReadOnly();

        #endregion
        #region > ABSTRACT AND VIRTUAL MEMBERS
        /// <summary>
        /// Parses a payload at fixed offsets that match ToString's layout exactly. The layout is a
        /// 348-character fixed part, an optional 192-character secondary block and a 44-character F
        /// block. Then come 10 characters per tooth, 56 per procedure, 30 for a plan record and G39
        /// characters of embedded transaction. Values are assigned straight to the backing
        /// properties, so the named setters' side effects (such as PlanRecord adjusting C18) do not
        /// happen here.
        /// </summary>
        public override void LoadMessage(string payload)
        {
            // Clearing first lets the same instance be reloaded without earlier records piling up,
            // because the loops below only append.
            _Procedures.Clear();
            _ExtractedTeeths.Clear();
            base.LoadMessage(payload);
            // Reading starts at offset 28. In ToString's layout, A01–A05 fill the first 28
            // characters, and this method does not read them itself.
            A06 = ParseAndValidateAN(payload, 28, A06Validator);
            A10 = ParseAndValidateN(payload, 31, A10Validator);
            // A07, the total message length, is read from offset 32. That is the slot ToString
            // fills with five asterisks and later patches.
            A07 = ParseAndValidateN(payload, 32, A07V4Validator);
            A08 = ParseAndValidateAN(payload, 37, A08V4Validator);
            A09 = ParseAndValidateN(payload, 38, A09Validator);
            B01 = ParseAndValidateAN(payload, 43, B01Validator);
            B02 = ParseAndValidateAN(payload, 52, B02Validator);
            B03 = ParseAndValidateAN(payload, 56, B03Validator);
            B04 = ParseAndValidateAN(payload, 65, B04Validator);
            B05 = ParseAndValidateAN(payload, 69, B05Validator);
            B06 = ParseAndValidateN(payload, 79, B06Validator);
            C01 = ParseAndValidateAN(payload, 81, C01V4Validator);
            C11 = ParseAndValidateAN(payload, 93, C11Validator);
            C02 = ParseAndValidateAN(payload, 103, C02V4Validator);
            C17 = ParseAndValidateN(payload, 115, C17Validator);
            C03 = ParseAndValidateN(payload, 117, C03Validator);
            C04 = ParseAndValidateA(payload, 118, C04Validator);
            C05 = ParseAndValidateQUATAVIODate(payload, 119, C05Validator);
            C06 = ParseAndValidateAE(payload, 127, C06Validator);
            C07 = ParseAndValidateAE(payload, 152, C07Validator);
            C08 = ParseAndValidateAE(payload, 167, C08Validator);
            C09 = ParseAndValidateN(payload, 168, C09V4Validator);
            C10 = ParseAndValidateAEN(payload, 169, C10Validator);
            C12 = ParseAndValidateA(payload, 194, C12Validator);
            C18 = ParseAndValidateN(payload, 195, C18Validator);
            D01 = ParseAndValidateQUATAVIODate(payload, 196, D01Validator);
            D02 = ParseAndValidateAE(payload, 204, D02Validator);
            D03 = ParseAndValidateAE(payload, 229, D03Validator);
            D04 = ParseAndValidateAE(payload, 244, D04Validator);
            D05 = ParseAndValidateAEN(payload, 245, D05Validator);
            D06 = ParseAndValidateAEN(payload, 275, D06Validator);
            D07 = ParseAndValidateAEN(payload, 305, D07Validator);
            D08 = ParseAndValidateA(payload, 325, D08Validator);
            D09 = ParseAndValidateAN(payload, 327, D09V4Validator);
            D10 = ParseAndValidateA(payload, 336, D10V4Validator);
            D11 = ParseAndValidateN(payload, 337, D11Validator);
            E18 = ParseAndValidateA(payload, 339, E18Validator);
            // E20, F06, F22 and G39 are read before any repeated data because they decide what
            // follows: secondary block, then teeth, then procedures, then plan record, then
            // embedded text.
            E20 = ParseAndValidateN(payload, 340, E20Validator);
            F06 = ParseAndValidateN(payload, 341, F06Validator);
            F22 = ParseAndValidateN(payload, 342, F22Validator);
            G39 = ParseAndValidateN(payload, 344, G39COBValidator);

            // iPos is the read cursor after the fixed part. For example, with E20 = 1, F22 = 2 and
            // F06 = 3, the teeth start at 348 + 192 + 44 = 584. The procedures then start at 604,
            // and the plan record or embedded text at 604 + 3 × 56 = 772.
            int iPos = 348;
            // The secondary block is read only when E20 is exactly 1. Otherwise nothing is skipped
            // and the F block starts directly at offset 348.
            if (E20 == 1)
            {
                E19 = ParseAndValidateN(payload, iPos, E19Validator);
                E01 = ParseAndValidateN(payload, iPos + 6, E01V4Validator);
                E02 = ParseAndValidateAN(payload, iPos + 12, E02V4Validator);
                E05 = ParseAndValidateAN(payload, iPos + 24, E05Validator);
                E03 = ParseAndValidateAN(payload, iPos + 34, E03V4Validator);
                E17 = ParseAndValidateN(payload, iPos + 46, E17Validator);
                E06 = ParseAndValidateN(payload, iPos + 48, E06Validator);
                E04 = ParseAndValidateQUATAVIODate(payload, iPos + 49, E04V4Validator);
                E08 = ParseAndValidateAE(payload, iPos + 57, E08Validator);
                E09 = ParseAndValidateAE(payload, iPos + 82, E09Validator);
                E10 = ParseAndValidateAE(payload, iPos + 97, E10Validator);
                E11 = ParseAndValidateAEN(payload, iPos + 98, E11Validator);
                E12 = ParseAndValidateAEN(payload, iPos + 128, E12Validator);
                E13 = ParseAndValidateAEN(payload, iPos + 158, E13Validator);
                E14 = ParseAndValidateA(payload, iPos + 178, E14Validator);
                E15 = ParseAndValidateAN(payload, iPos + 180, E15Validator);
                E16 = ParseAndValidateA(payload, iPos + 189, E16Validator);
                E07 = ParseAndValidateN(payload, iPos + 190, E07Validator);
                iPos += 192;
            }
            // F block offsets are relative to the cursor. The cursor is 348 without a secondary
            // block and 540 with one.
            F01 = ParseAndValidateN(payload, iPos, F01V4Validator);
            F02 = ParseAndValidateQUATAVIODate(payload, iPos + 1, F02Validator);
            F03 = ParseAndValidateAN(payload, iPos + 9, F03Validator);
            F15 = ParseAndValidateA(payload, iPos + 23, F15V4Validator);
            F04 = ParseAndValidateQUATAVIODate(payload, iPos + 24, F04Validator);
            F18 = ParseAndValidateA(payload, iPos + 32, F18Validator);
            F19 = ParseAndValidateQUATAVIODate(payload, iPos + 33, F19Validator);
            F05 = ParseAndValidateA(payload, iPos + 41, F05Validator);
            F20 = ParseAndValidateN(payload, iPos + 42, F20Validator);
            F21 = ParseAndValidateN(payload, iPos + 43, F21Validator);
            iPos += 44;
            // Teeth come before procedures in the payload, even though F06 precedes F22 in the
            // header. Each tooth takes 2 digits for the number and 8 characters for the date.
            for (int iTooth = 1; iTooth <= F22; iTooth++)
            {
                _ExtractedTeeths.Add(new ExtractedTeeth(A03, A04)
                {
                    F23 = ParseAndValidateN(payload, iPos, F23Validator),
                    F24 = ParseAndValidateQUATAVIODate(payload, iPos + 2, F24Validator)
                });
                iPos += 10;
            }
            for (int iLine = 1; iLine <= F06; iLine++)
            {
                Procedures iProcedure = new Procedures(A03, A04)
                {
                    F07 = ParseAndValidateN(payload, iPos, F07Validator, iLine),
                    F08 = ParseAndValidateAN(payload, iPos + 1, F08V4Validator, iLine),
                    F09 = ParseAndValidateQUATAVIODate(payload, iPos + 6, F09Validator, iLine),
                    F10 = ParseAndValidateN(payload, iPos + 14, F10Validator, iLine),
                    F11 = ParseAndValidateA(payload, iPos + 16, F11Validator, iLine),
                    F12 = ParseAndValidateD(payload, iPos + 21, F12Validator, iLine),
                    F34 = ParseAndValidateAN(payload, iPos + 27, F34Validator, iLine),
                    F13 = ParseAndValidateD(payload, iPos + 32, F13Validator, iLine),
                    F35 = ParseAndValidateAN(payload, iPos + 38, F35Validator, iLine),
                    F36 = ParseAndValidateD(payload, iPos + 43, F36Validator, iLine),
                    F16 = ParseAndValidateA(payload, iPos + 49, F16Validator, iLine),
                    F17 = ParseAndValidateN(payload, iPos + 54, F17Validator, iLine)
                };
                // Load-time date-of-service rules: error 74 when the date is later than the
                // current moment, error 75 when it is more than one year before today. A date
                // exactly one year before today passes, and the day before that fails with 75.
                if (iProcedure.DateofService > DateTime.Now)
                {
                    AddValidationError(iProcedure.ProcedureLineNumber, 74, "F09", iProcedure.DateofService.ToQUATAVIODate());
                }
                if (iProcedure.DateofService < DateTime.Today.AddYears(-1))
                {
                    AddValidationError(iProcedure.ProcedureLineNumber, 75, "F09", iProcedure.DateofService.ToQUATAVIODate());
                }
                _Procedures.Add(iProcedure);
                iPos += 56;
            }
            // The plan record follows the procedures and is read only when C18 is exactly 1. Any
            // other count leaves C19 as it was.
            if (C18 == 1)
            {
                C19 = ParseAndValidateAN(payload, iPos, C19Validator);
                iPos += 30;
            }

            // When there is no plan record, or the one read is entirely blank, C02 is read again
            // from offset 103 with the same validator as earlier in this method.
            if (C18 == 0 || (C18 == 1 && C19 != null && C19.Trim().Length == 0))
            {
                C02 = ParseAndValidateAN(payload, 103, C02V4Validator);
            }

            // The embedded payload is exactly G39 characters from the current cursor, parsed by
            // GetCDAnetMessageFromPayload. Any exception is swallowed, including a payload shorter
            // than iPos + G39, so LoadMessage still completes and G40 is not assigned by this
            // call.
            if (G39 > 0)
            {
                try
                {
                    string iEmbeddedPayload = payload.Substring(iPos, G39);
                    G40 = GetCDAnetMessageFromPayload(iEmbeddedPayload);
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// Runs the base checks, then this transaction's own rules. Every problem is recorded
        /// through AddValidationError rather than thrown, so all failures are collected in one
        /// pass.
        /// </summary>
        public override void Validate()
        {
            base.Validate();
            // The procedure count must be 1 to 7, the same upper bound AddProcedure enforces. An
            // empty claim, or a count of 8 or 9 that a one-digit field can still carry, raises
            // error 34.
            if (F06 < 1 || F06 > 7)
            {
                AddValidationError(0, 34/*OC34*/, "F06", F06.ToString());
            }
            // Only the future-date check (74) is repeated here. The one-year-old check (75) runs
            // when dates are loaded or set through SetDateofService.
            foreach (var p in _Procedures)
            {
                if (p.F09 > DateTime.Now)
                {
                    AddValidationError(p.ProcedureLineNumber, 74, "F09", p.DateofService.ToQUATAVIODate());
                }
            }
            // F15 holds the one-character flag as a string, so the comparison is against "N". An
            // unset date (MinValue) or a future one gives error 39.
            if (F15 == "N")
            {
                if (F04 == DateTime.MinValue || F04 > DateTime.Now)
                {
                    AddValidationError(0, 39/*OC39*/, "F04", F04.ToQUATAVIODate());
                }
            }
            // Same rule for the lower arch: with F18 = "N", F19 must be set and not in the future,
            // or error 91 is recorded.
            if (F18 == "N")
            {
                if (F19 == DateTime.MinValue || F19 > DateTime.Now)
                {
                    AddValidationError(0, 91/*OC91*/, "F19", F19.ToQUATAVIODate());
                }
            }
        }
        /// <summary>
        /// Writes every field in wire order at fixed widths. E20, the two lists, C18 and G39 decide
        /// which optional and repeated parts appear. The total length is only known at the end, so
        /// five asterisks hold its place until then.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder iMessageBuilder = new System.Text.StringBuilder();
            iMessageBuilder.Append(OutputAN(A01, 12));
            iMessageBuilder.Append(OutputN(A02, 6));
            iMessageBuilder.Append(OutputAN(A03, 2));
            iMessageBuilder.Append(OutputAN(A04, 2));
            iMessageBuilder.Append(OutputN(A05, 6));
            iMessageBuilder.Append(OutputAN(A06, 3));
            // A10 is written before the length slot, matching the order LoadMessage reads back:
            // A10 at offset 31, A07 at offset 32.
            iMessageBuilder.Append(OutputN(A10, 1));
            iMessageBuilder.Append(OutputTempMsgLength("*****", 5));
            iMessageBuilder.Append(OutputAN(A08, 1));
            iMessageBuilder.Append(OutputN(A09, 5));
            iMessageBuilder.Append(OutputAN(B01, 9));
            iMessageBuilder.Append(OutputAN(B02, 4));
            iMessageBuilder.Append(OutputAN(B03, 9));
            iMessageBuilder.Append(OutputAN(B04, 4));
            iMessageBuilder.Append(OutputAN(B05, 10));
            iMessageBuilder.Append(OutputN(B06, 2));
            iMessageBuilder.Append(OutputAN(C01, 12));
            iMessageBuilder.Append(OutputAN(C11, 10));
            iMessageBuilder.Append(OutputAN(C02, 12));
            iMessageBuilder.Append(OutputN(C17, 2));
            iMessageBuilder.Append(OutputN(C03, 1));
            iMessageBuilder.Append(OutputA(C04, 1));
            iMessageBuilder.Append(OutputQUATAVIODate(C05, 8));
            iMessageBuilder.Append(OutputAE(C06, 25));
            iMessageBuilder.Append(OutputAE(C07, 15));
            iMessageBuilder.Append(OutputAE(C08, 1));
            iMessageBuilder.Append(OutputN(C09, 1));
            iMessageBuilder.Append(OutputAEN(C10, 25));
            iMessageBuilder.Append(OutputA(C12, 1));
            iMessageBuilder.Append(OutputN(C18, 1));
            iMessageBuilder.Append(OutputQUATAVIODate(D01, 8));
            iMessageBuilder.Append(OutputAE(D02, 25));
            iMessageBuilder.Append(OutputAE(D03, 15));
            iMessageBuilder.Append(OutputAE(D04, 1));
            iMessageBuilder.Append(OutputAEN(D05, 30));
            iMessageBuilder.Append(OutputAEN(D06, 30));
            iMessageBuilder.Append(OutputAEN(D07, 20));
            iMessageBuilder.Append(OutputA(D08, 2));
            iMessageBuilder.Append(OutputAN(D09, 9));
            iMessageBuilder.Append(OutputA(D10, 1));
            iMessageBuilder.Append(OutputN(D11, 2));
            // E18, E20, F06, F22 and G39 close the fixed part at offset 348. Each is a count or
            // flag that a reader needs before it reaches the data it describes.
            iMessageBuilder.Append(OutputA(E18, 1));
            iMessageBuilder.Append(OutputN(E20, 1));
            iMessageBuilder.Append(OutputN(F06, 1));
            iMessageBuilder.Append(OutputN(F22, 2));
            iMessageBuilder.Append(OutputN(G39, 4));
            // The 192-character secondary block is written only for E20 = 1, in the field order
            // LoadMessage expects, which differs from the E-number order.
            if (E20 == 1)
            {
                iMessageBuilder.Append(OutputN(E19, 6));
                iMessageBuilder.Append(OutputN(E01, 6));
                iMessageBuilder.Append(OutputAN(E02, 12));
                iMessageBuilder.Append(OutputAN(E05, 10));
                iMessageBuilder.Append(OutputAN(E03, 12));
                iMessageBuilder.Append(OutputN(E17, 2));
                iMessageBuilder.Append(OutputN(E06, 1));
                iMessageBuilder.Append(OutputQUATAVIODate(E04, 8));
                iMessageBuilder.Append(OutputAE(E08, 25));
                iMessageBuilder.Append(OutputAE(E09, 15));
                iMessageBuilder.Append(OutputAE(E10, 1));
                iMessageBuilder.Append(OutputAEN(E11, 30));
                iMessageBuilder.Append(OutputAEN(E12, 30));
                iMessageBuilder.Append(OutputAEN(E13, 20));
                iMessageBuilder.Append(OutputA(E14, 2));
                iMessageBuilder.Append(OutputAN(E15, 9));
                iMessageBuilder.Append(OutputA(E16, 1));
                iMessageBuilder.Append(OutputN(E07, 2));
            }
            // The 44-character F block is always written, whether or not a secondary block
            // precedes it.
            iMessageBuilder.Append(OutputN(F01, 1));
            iMessageBuilder.Append(OutputQUATAVIODate(F02, 8));
            iMessageBuilder.Append(OutputAN(F03, 14));
            iMessageBuilder.Append(OutputA(F15, 1));
            iMessageBuilder.Append(OutputQUATAVIODate(F04, 8));
            iMessageBuilder.Append(OutputA(F18, 1));
            iMessageBuilder.Append(OutputQUATAVIODate(F19, 8));
            iMessageBuilder.Append(OutputA(F05, 1));
            iMessageBuilder.Append(OutputN(F20, 1));
            iMessageBuilder.Append(OutputN(F21, 1));
            // Teeth are written from the list, not from F22, so the list count and F22 must match
            // for LoadMessage to read the same records back.
            foreach (var iExtractedTeeth in _ExtractedTeeths)
            {
                iMessageBuilder.Append(OutputN(iExtractedTeeth.F23, 2));
                iMessageBuilder.Append(OutputQUATAVIODate(iExtractedTeeth.F24, 8));
            }
            // Each procedure is written as 56 characters in the same field order LoadMessage
            // reads. Fees use OutputD at width 6.
            foreach (var iProcedure in _Procedures)
            {
                iMessageBuilder.Append(OutputN(iProcedure.F07, 1));
                iMessageBuilder.Append(OutputAN(iProcedure.F08, 5));
                iMessageBuilder.Append(OutputQUATAVIODate(iProcedure.F09, 8));
                iMessageBuilder.Append(OutputN(iProcedure.F10, 2));
                iMessageBuilder.Append(OutputA(iProcedure.F11, 5));
                iMessageBuilder.Append(OutputD(iProcedure.F12, 6));
                iMessageBuilder.Append(OutputAN(iProcedure.F34, 5));
                iMessageBuilder.Append(OutputD(iProcedure.F13, 6));
                iMessageBuilder.Append(OutputAN(iProcedure.F35, 5));
                iMessageBuilder.Append(OutputD(iProcedure.F36, 6));
                iMessageBuilder.Append(OutputA(iProcedure.F16, 5));
                iMessageBuilder.Append(OutputN(iProcedure.F17, 2));
            }
            // The plan record is appended only when C18 is exactly 1, mirroring the read condition
            // in LoadMessage.
            if (C18 == 1) { iMessageBuilder.Append(OutputAN(C19, 30)); }
            // The embedded transaction is appended as its own full serialization, so its length is
            // part of this message's total length.
            if (G39 > 0 && G40 != null) { iMessageBuilder.Append(G40.ToString()); }
            // The length counts everything appended. For example, no secondary block, no teeth,
            // one procedure, no plan record and no embedded text gives 348 + 44 + 56 = 448.
            var iLength = iMessageBuilder.Length;
            // Replace is limited to the five characters starting at index 32, so asterisks
            // elsewhere in field data are left alone. The value is written with width 5 into those
            // same five positions.
            iMessageBuilder = iMessageBuilder.Replace("*****", OutputN(iLength, 5), 32, 5);
            return iMessageBuilder.ToString();
        }

        /// <summary>
        /// Produces a labelled listing: each field's value in the same order and widths as
        /// ToString, preceded by its CodeDictionary label in the requested language. Dates and fees
        /// pass an extra true argument to their Output helpers. includeHeaderFooter controls the
        /// outer wrapping.
        /// </summary>
        public override string GetParsedVersion(Language language, bool includeHeaderFooter = true)
        {
            System.Text.StringBuilder iMessageBuilder = new System.Text.StringBuilder();
            if (includeHeaderFooter)
            {
                iMessageBuilder.Append(CodeDictionary.GetParsedVersionHeader(language));
            }
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("A01", language) + OutputAN(A01, 12));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("A02", language) + OutputN(A02, 6));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("A03", language) + OutputAN(A03, 2));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("A04", language) + OutputAN(A04, 2));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("A05", language) + OutputN(A05, 6));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("A06", language) + OutputAN(A06, 3));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("A10", language) + OutputN(A10, 1));
            // Unlike ToString, this shows the stored A07 value rather than a recomputed length, so
            // it reflects the last value loaded or assigned.
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("A07", language) + OutputN(A07, 5));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("A08", language) + OutputAN(A08, 1));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("A09", language) + OutputN(A09, 5));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("B01", language) + OutputAN(B01, 9));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("B02", language) + OutputAN(B02, 4));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("B03", language) + OutputAN(B03, 9));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("B04", language) + OutputAN(B04, 4));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("B05", language) + OutputAN(B05, 10));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("B06", language) + OutputN(B06, 2));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("C01", language) + OutputAN(C01, 12));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("C11", language) + OutputAN(C11, 10));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("C02", language) + OutputAN(C02, 12));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("C17", language) + OutputN(C17, 2));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("C03", language) + OutputN(C03, 1));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("C04", language) + OutputA(C04, 1));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("C05", language) + OutputQUATAVIODate(C05, 8, true));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("C06", language) + OutputAE(C06, 25));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("C07", language) + OutputAE(C07, 15));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("C08", language) + OutputAE(C08, 1));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("C09", language) + OutputN(C09, 1));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("C10", language) + OutputAEN(C10, 25));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("C12", language) + OutputA(C12, 1));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("C18", language) + OutputN(C18, 1));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("D01", language) + OutputQUATAVIODate(D01, 8, true));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("D02", language) + OutputAE(D02, 25));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("D03", language) + OutputAE(D03, 15));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("D04", language) + OutputAE(D04, 1));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("D05", language) + OutputAEN(D05, 30));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("D06", language) + OutputAEN(D06, 30));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("D07", language) + OutputAEN(D07, 20));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("D08", language) + OutputA(D08, 2));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("D09", language) + OutputAN(D09, 9));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("D10", language) + OutputA(D10, 1));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("D11", language) + OutputN(D11, 2));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("E18", language) + OutputA(E18, 1));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("E20", language) + OutputN(E20, 1));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("F06", language) + OutputN(F06, 1));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("F22", language) + OutputN(F22, 2));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("G39", language) + OutputN(G39, 4));
            // The secondary fields are listed only when E20 is 1, matching the serialized layout.
            if (E20 == 1)
            {
                iMessageBuilder.Append(CodeDictionary.GetParsingInfo("E19", language) + OutputN(E19, 6));
                iMessageBuilder.Append(CodeDictionary.GetParsingInfo("E01", language) + OutputN(E01, 6));
                iMessageBuilder.Append(CodeDictionary.GetParsingInfo("E02", language) + OutputAN(E02, 12));
                iMessageBuilder.Append(CodeDictionary.GetParsingInfo("E05", language) + OutputAN(E05, 10));
                iMessageBuilder.Append(CodeDictionary.GetParsingInfo("E03", language) + OutputAN(E03, 12));
                iMessageBuilder.Append(CodeDictionary.GetParsingInfo("E17", language) + OutputN(E17, 2));
                iMessageBuilder.Append(CodeDictionary.GetParsingInfo("E06", language) + OutputN(E06, 1));
                iMessageBuilder.Append(CodeDictionary.GetParsingInfo("E04", language) + OutputQUATAVIODate(E04, 8, true));
                iMessageBuilder.Append(CodeDictionary.GetParsingInfo("E08", language) + OutputAE(E08, 25));
                iMessageBuilder.Append(CodeDictionary.GetParsingInfo("E09", language) + OutputAE(E09, 15));
                iMessageBuilder.Append(CodeDictionary.GetParsingInfo("E10", language) + OutputAE(E10, 1));
                iMessageBuilder.Append(CodeDictionary.GetParsingInfo("E11", language) + OutputAEN(E11, 30));
                iMessageBuilder.Append(CodeDictionary.GetParsingInfo("E12", language) + OutputAEN(E12, 30));
                iMessageBuilder.Append(CodeDictionary.GetParsingInfo("E13", language) + OutputAEN(E13, 20));
                iMessageBuilder.Append(CodeDictionary.GetParsingInfo("E14", language) + OutputA(E14, 2));
                iMessageBuilder.Append(CodeDictionary.GetParsingInfo("E15", language) + OutputAN(E15, 9));
                iMessageBuilder.Append(CodeDictionary.GetParsingInfo("E16", language) + OutputA(E16, 1));
                iMessageBuilder.Append(CodeDictionary.GetParsingInfo("E07", language) + OutputN(E07, 2));
            }
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("F01", language) + OutputN(F01, 1));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("F02", language) + OutputQUATAVIODate(F02, 8, true));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("F03", language) + OutputAN(F03, 14));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("F15", language) + OutputA(F15, 1));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("F04", language) + OutputQUATAVIODate(F04, 8, true));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("F18", language) + OutputA(F18, 1));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("F19", language) + OutputQUATAVIODate(F19, 8, true));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("F05", language) + OutputA(F05, 1));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("F20", language) + OutputN(F20, 1));
            iMessageBuilder.Append(CodeDictionary.GetParsingInfo("F21", language) + OutputN(F21, 1));
            // Each tooth contributes two entries, number then date, in list order.
            foreach (var iExtractedTeeth in _ExtractedTeeths)
            {
                iMessageBuilder.Append(CodeDictionary.GetParsingInfo("C19", language) + OutputN(iExtractedTeeth.F23, 2));
                iMessageBuilder.Append(CodeDictionary.GetParsingInfo("C19", language) + OutputQUATAVIODate(iExtractedTeeth.F24, 8, true));
            }
            foreach (var iProcedure in _Procedures)
            {
                iMessageBuilder.Append(CodeDictionary.GetParsingInfo("F07", language) + OutputN(iProcedure.F07, 1));
                iMessageBuilder.Append(CodeDictionary.GetParsingInfo("F08", language) + OutputAN(iProcedure.F08, 5));
                iMessageBuilder.Append(CodeDictionary.GetParsingInfo("F09", language) + OutputQUATAVIODate(iProcedure.F09, 8, true));
                iMessageBuilder.Append(CodeDictionary.GetParsingInfo("F10", language) + OutputN(iProcedure.F10, 2));
                iMessageBuilder.Append(CodeDictionary.GetParsingInfo("F11", language) + OutputA(iProcedure.F11, 5));
                iMessageBuilder.Append(CodeDictionary.GetParsingInfo("F12", language) + OutputD(iProcedure.F12, 6, true));
                iMessageBuilder.Append(CodeDictionary.GetParsingInfo("F34", language) + OutputAN(iProcedure.F34, 5));
                iMessageBuilder.Append(CodeDictionary.GetParsingInfo("F13", language) + OutputD(iProcedure.F13, 6, true));
                iMessageBuilder.Append(CodeDictionary.GetParsingInfo("F35", language) + OutputAN(iProcedure.F35, 5));
                iMessageBuilder.Append(CodeDictionary.GetParsingInfo("F36", language) + OutputD(iProcedure.F36, 6, true));
                iMessageBuilder.Append(CodeDictionary.GetParsingInfo("F16", language) + OutputA(iProcedure.F16, 5));
                iMessageBuilder.Append(CodeDictionary.GetParsingInfo("F17", language) + OutputN(iProcedure.F17, 2));
            }
            // The plan record entry appears only for C18 = 1, as in ToString.
            if (C18 == 1)
            { iMessageBuilder.Append(CodeDictionary.GetParsingInfo("C19", language) + OutputAN(C19, 30)); }
            // The embedded transaction is listed with includeHeaderFooter = false, so only the
            // outer listing carries the general header and footer. It is bracketed by the
            // embedded-EOB header and footer instead.
            if (G39 > 0 && G40 != null)
            {
                iMessageBuilder.Append(CodeDictionary.GetEmbeddedEobHeader(language));
                iMessageBuilder.Append(G40.GetParsedVersion(language, false));
                iMessageBuilder.Append(CodeDictionary.GetEmbeddedEobFooter(language));
            }
            // The footer is added only when the header was, so nested listings stay unwrapped.
            if (includeHeaderFooter)
            {
                iMessageBuilder.Append(CodeDictionary.GetParsedVersionFooter(language));
            }
            return iMessageBuilder.ToString();
        }

        /// <summary>
        /// Writes ToString's layout with identifying fields replaced. Names, addresses, IDs and the
        /// predetermination number become runs of 'X'; several codes become fixed literals;
        /// birthdays go through DeIdentifyDayAndMonth and claim dates through DeIdentifyDay. Each
        /// literal replacement has exactly the width of the field it replaces, so field positions
        /// match ToString, and the length is patched the same way.
        /// </summary>
        public override string GetDeIdentifiedVersion()
        {
            System.Text.StringBuilder iMessageBuilder = new System.Text.StringBuilder();
            iMessageBuilder.Append(OutputAN(A01, 12));
            // The A02 slot receives a fixed six-digit value instead of the stored one.
            iMessageBuilder.Append("000001");
            iMessageBuilder.Append(OutputAN(A03, 2));
            iMessageBuilder.Append(OutputAN(A04, 2));
            iMessageBuilder.Append(OutputN(A05, 6));
            iMessageBuilder.Append(OutputAN(A06, 3));
            iMessageBuilder.Append(OutputN(A10, 1));
            iMessageBuilder.Append(OutputTempMsgLength("*****", 5));
            iMessageBuilder.Append(OutputAN(A08, 1));
            iMessageBuilder.Append(OutputN(A09, 5));
            iMessageBuilder.Append(OutputAN(B01, 9));
            iMessageBuilder.Append(OutputAN(B02, 4));
            iMessageBuilder.Append(OutputAN(B03, 9));
            iMessageBuilder.Append(OutputAN(B04, 4));
            iMessageBuilder.Append(OutputAN(B05, 10));
            iMessageBuilder.Append(OutputN(B06, 2));
            // The primary plan number and subscriber ID are masked in full, while the
            // division/section number between them is kept.
            iMessageBuilder.Append(new string('X', 12));
            iMessageBuilder.Append(OutputAN(C11, 10));
            iMessageBuilder.Append(new string('X', 12));
            // The dependant code, relationship code, middle initial and eligibility code positions
            // receive fixed literals of their field widths.
            iMessageBuilder.Append("00");
            iMessageBuilder.Append("5");
            iMessageBuilder.Append(OutputA(C04, 1));
            iMessageBuilder.Append(C05.DeIdentifyDayAndMonth());
            iMessageBuilder.Append(new string('X', 25));
            iMessageBuilder.Append(new string('X', 15));
            iMessageBuilder.Append("X");
            iMessageBuilder.Append("1");
            iMessageBuilder.Append(new string('X', 25));
            iMessageBuilder.Append(OutputA(C12, 1));
            iMessageBuilder.Append(OutputN(C18, 1));
            iMessageBuilder.Append(D01.DeIdentifyDayAndMonth());
            iMessageBuilder.Append(new string('X', 25));
            iMessageBuilder.Append(new string('X', 15));
            iMessageBuilder.Append("X");
            iMessageBuilder.Append(new string('X', 30));
            iMessageBuilder.Append(new string('X', 30));
            iMessageBuilder.Append(new string('X', 20));
            iMessageBuilder.Append(OutputA(D08, 2));
            // The postal code goes through DeIdentifyPostalCode(4), and the province code before
            // it is kept.
            iMessageBuilder.Append(D09.DeIdentifyPostalCode(4));
            // The language and card sequence positions receive fixed literals "E" and "00".
            iMessageBuilder.Append("E");
            iMessageBuilder.Append("00");
            iMessageBuilder.Append(OutputA(E18, 1));
            iMessageBuilder.Append(OutputN(E20, 1));
            iMessageBuilder.Append(OutputN(F06, 1));
            iMessageBuilder.Append(OutputN(F22, 2));
            iMessageBuilder.Append(OutputN(G39, 4));
            // The secondary block keeps its carrier numbers and division/section number and masks
            // or replaces the rest. Its birthday becomes a fixed date literal rather than a partly
            // masked one.
            if (E20 == 1)
            {
                iMessageBuilder.Append(OutputN(E19, 6));
                iMessageBuilder.Append(OutputN(E01, 6));
                iMessageBuilder.Append(new string('X', 12));
                iMessageBuilder.Append(OutputAN(E05, 10));
                iMessageBuilder.Append(new string('X', 12));
                iMessageBuilder.Append("00");
                iMessageBuilder.Append("5");
                iMessageBuilder.Append("19700101");
                iMessageBuilder.Append(new string('X', 25));
                iMessageBuilder.Append(new string('X', 15));
                iMessageBuilder.Append("X");
                iMessageBuilder.Append(new string('X', 30));
                iMessageBuilder.Append(new string('X', 30));
                iMessageBuilder.Append(new string('X', 20));
                iMessageBuilder.Append(OutputA(E14, 2));
                iMessageBuilder.Append(E15.DeIdentifyPostalCode(4));
                iMessageBuilder.Append("E");
                iMessageBuilder.Append("00");
            }
            iMessageBuilder.Append(OutputN(F01, 1));
            // Claim-level dates, extraction dates and dates of service go through DeIdentifyDay.
            // Procedure codes, teeth and fees are written unchanged.
            iMessageBuilder.Append(F02.DeIdentifyDay());
            iMessageBuilder.Append(new string('X', 14));
            iMessageBuilder.Append(OutputA(F15, 1));
            iMessageBuilder.Append(F04.DeIdentifyDay());
            iMessageBuilder.Append(OutputA(F18, 1));
            iMessageBuilder.Append(F19.DeIdentifyDay());
            iMessageBuilder.Append(OutputA(F05, 1));
            iMessageBuilder.Append(OutputN(F20, 1));
            iMessageBuilder.Append(OutputN(F21, 1));
            foreach (var iExtractedTeeth in _ExtractedTeeths)
            {
                iMessageBuilder.Append(OutputN(iExtractedTeeth.F23, 2));
                iMessageBuilder.Append(iExtractedTeeth.F24.DeIdentifyDay());
            }
            foreach (var iProcedure in _Procedures)
            {
                iMessageBuilder.Append(OutputN(iProcedure.F07, 1));
                iMessageBuilder.Append(OutputAN(iProcedure.F08, 5));
                iMessageBuilder.Append(iProcedure.F09.DeIdentifyDay());
                iMessageBuilder.Append(OutputN(iProcedure.F10, 2));
                iMessageBuilder.Append(OutputA(iProcedure.F11, 5));
                iMessageBuilder.Append(OutputD(iProcedure.F12, 6));
                iMessageBuilder.Append(OutputAN(iProcedure.F34, 5));
                iMessageBuilder.Append(OutputD(iProcedure.F13, 6));
                iMessageBuilder.Append(OutputAN(iProcedure.F35, 5));
                iMessageBuilder.Append(OutputD(iProcedure.F36, 6));
                iMessageBuilder.Append(OutputA(iProcedure.F16, 5));
                iMessageBuilder.Append(OutputN(iProcedure.F17, 2));
            }
            // The plan record is written unchanged when C18 is 1.
            if (C18 == 1) { iMessageBuilder.Append(OutputAN(C19, 30)); }
            // The embedded transaction is appended in its own de-identified form.
            if (G39 > 0 && G40 != null) { iMessageBuilder.Append(G40.GetDeIdentifiedVersion()); }
            // The length is taken from the de-identified text, including the de-identified
            // embedded transaction, and patched into positions 32–36 as in ToString.
            var iLength = iMessageBuilder.Length;
            iMessageBuilder = iMessageBuilder.Replace("*****", OutputN(iLength, 5), 32, 5);
            return iMessageBuilder.ToString();
        }

        /// <summary>
        /// Grows the procedure or teeth list so that a field code addressed by name and index has a
        /// record to land on. The code is looked up among the properties of Procedures, then of
        /// ExtractedTeeth. fieldDataType reports the matched property's type and stays string when
        /// nothing is appended. The result is true only if at least one record was added.
        /// </summary>
        public override bool FieldCodeAdded(IndexedFieldDetail fieldDetail, out Type fieldDataType)
        {
            bool iIsFieldCodeAdded = false;
            fieldDataType = typeof(String);
            // Public and non-public instance properties are searched, and a match also has to pass
            // TransactionsPropertyExistIn before any record is added.
            var iPropertyInfo = typeof(Procedures).GetProperties(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).
                FirstOrDefault(c => c.Name == fieldDetail.FieldCode);
            if (iPropertyInfo != null && TransactionsPropertyExistIn(iPropertyInfo))
            {
                if (fieldDetail.Index != -1)
                {
                    // Records are appended up to and including Index, numbering new procedures
                    // from their list position. With 2 procedures and Index 4, three are added
                    // with F07 = 3, 4 and 5. With Index 1 none are added and fieldDataType is left
                    // unchanged.
                    for (int i = _Procedures.Count; i <= fieldDetail.Index; i++)
                    {
                        fieldDataType = iPropertyInfo.PropertyType;
                        _Procedures.Add(new Procedures(A03, A04) { F07 = i + 1 });
                        iIsFieldCodeAdded = true;
                    }
                }
                else
                {
                    // Index -1 appends a single procedure without setting its line number.
                    fieldDataType = iPropertyInfo.PropertyType;
                    _Procedures.Add(new Procedures(A03, A04));
                    iIsFieldCodeAdded = true;
                }
            }

            // The teeth lookup runs even after a procedure match, so a code that names a property
            // on both types grows both lists.
            iPropertyInfo = typeof(ExtractedTeeth).GetProperties(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).
                FirstOrDefault(c => c.Name == fieldDetail.FieldCode);
            if (iPropertyInfo != null && TransactionsPropertyExistIn(iPropertyInfo))
            {
                if (fieldDetail.Index != -1)
                {
                    for (int i = _ExtractedTeeths.Count; i <= fieldDetail.Index; i++)
                    {
                        fieldDataType = iPropertyInfo.PropertyType;
                        // New teeth get no tooth number or date here, unlike procedures, which get
                        // a line number.
                        _ExtractedTeeths.Add(new ExtractedTeeth(A03, A04));
                        iIsFieldCodeAdded = true;
                    }
                }
                else
                {
                    fieldDataType = iPropertyInfo.PropertyType;
                    _ExtractedTeeths.Add(new ExtractedTeeth(A03, A04));
                    iIsFieldCodeAdded = true;
                }
            }
            // The counts and A07 are written straight to the backing properties, so the
            // NumberofProceduresPerformed and ExtractedTeethCount validators do not run. The
            // counts are updated before ToString is called because it writes F06 and F22 into the
            // header it measures.
            F06 = _Procedures.Count;
            F22 = _ExtractedTeeths.Count;
            A07 = ToString().Length;
            return iIsFieldCodeAdded;
        }

        /// <summary>
        /// Field codes flagged as embedded-EOB fields are read from G40 by reflection, and with no
        /// embedded transaction the result is null rather than an error. All other codes go to the
        /// base lookup.
        /// </summary>
        public override object GetProperty(string fieldCode)
        {
            var iIndexedFieldDetail = IndexedFieldDetail.GetIndexedFieldDetails(fieldCode);
            if (iIndexedFieldDetail.IsEmbeddedEobField)
            {
                if (G40 == null)
                { return null; }
                else
                { return ReflectionHelper.GetProperty(G40, fieldCode); }
            }
            else
            {
                return base.GetProperty(fieldCode);
            }
        }

        /// <summary>
        /// Same routing as GetProperty; returns false when an embedded-EOB field is set while G40
        /// is null. G39 is left unchanged by this path, and AddEmbeddedTransaction is the method
        /// here that recomputes it.
        /// </summary>
        public override bool SetProperty(string fieldCode, object value)
        {
            var iIndexedFieldDetail = IndexedFieldDetail.GetIndexedFieldDetails(fieldCode);
            if (iIndexedFieldDetail.IsEmbeddedEobField)
            {
                if (G40 == null)
                { return false; }
                else
                { return ReflectionHelper.SetProperty(G40, fieldCode, value); }
            }
            else
            {
                return base.SetProperty(fieldCode, value);
            }
        }
        #endregion
        #region > ADD/REMOVE/SET PROCEDURE

        /// <summary>
        /// Adds a procedure to the COB Transaction.
        /// </summary>
        /// <param name="procedure">The <see cref="Procedures"/> to add to the transaction.</param>
        /// <returns>The Procedure Line Number</returns>
        public int AddProcedure(Procedures procedure)
        {
            // The limit of 7 matches the upper bound Validate checks for F06. The eighth call
            // throws before anything is added.
            if (_Procedures.Count >= 7)
            {
                throw new MaximumLimitReachedException("Cannot add more than 7 procedures");
            }
            _Procedures.Add(procedure);
            // OrderProcedures runs before the count is stored and the line number is returned, so
            // the returned value is whatever the procedure holds after that call.
            OrderProcedures(_Procedures);
            // Going through NumberofProceduresPerformed runs the F06 validator on the new count.
            // SetMessageLength then runs with the list already updated.
            NumberofProceduresPerformed = _Procedures.Count;
            SetMessageLength();
            return procedure.ProcedureLineNumber;
        }

        /// <summary>
        /// Removes a procedure from the transaction.
        /// </summary>
        /// <param name="procedure">The <see cref="Procedures"/> to remove.</param>
        public void RemoveProcedure(Procedures procedure)
        {
            // Removing an instance that is not in the list changes nothing in it. The reorder,
            // count and length steps still run.
            _Procedures.Remove(procedure);
            OrderProcedures(_Procedures);
            NumberofProceduresPerformed = _Procedures.Count;
            SetMessageLength();
        }

        /// <summary>
        /// Removes a procedure from the transaction.
        /// </summary>
        /// <param name="procedureLineNumber">The Procedure Line Number of the procedure to remove.</param>
        public void RemoveProcedure(int procedureLineNumber)
        {
            // RemoveAll drops every procedure carrying that line number, so duplicated numbers are
            // removed together. An unknown number removes nothing and does not throw.
            _Procedures.RemoveAll(p => p.ProcedureLineNumber == procedureLineNumber);
            OrderProcedures(_Procedures);
            NumberofProceduresPerformed = _Procedures.Count;
            SetMessageLength();
        }

        /// <summary>
        /// Sets the Procedure Line Number for the procedure specified by the search Procedure Line Number.
        /// </summary>
        /// <param name="procedureLineNumber">The search Procedure Line Number.</param>
        /// <param name="value">The Procedure Line Number to set.</param>
        /// <exception cref="ArgumentOutOfRangeException"/>
        public void SetProcedureLineNumber(int procedureLineNumber, int value)
        {
            // The lookup takes the first procedure with that line number. With no match the call
            // throws ArgumentOutOfRangeException before anything is changed, and every
            // number-based setter below follows this pattern.
            var iProcedure = _Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (iProcedure == null)
            {
                throw new ArgumentOutOfRangeException(string.Format("Procedure does not exist for Line Number: {0}", procedureLineNumber));
            }
            SetProcedureLineNumber(iProcedure, value);
        }

        /// <summary>
        /// Sets the Procedure Line Number for the procedure specified.
        /// </summary>
        /// <param name="procedure">The <see cref="Procedures"/> to edit.</param>
        /// <param name="value">The Procedure Line Number to set.</param>
        public void SetProcedureLineNumber(Procedures procedure, int value)
        {
            // The old line number is passed as the error context, so a rejected value is reported
            // against the line being renumbered. The list is not reordered here and F06 is
            // unchanged.
            procedure.ProcedureLineNumber = this.ParseAndValidateN(value, F07Validator, procedure.ProcedureLineNumber);
        }

        /// <summary>
        /// Sets the Procedure Code for the procedure specified by the search Procedure Line Number.
        /// </summary>
        /// <param name="procedureLineNumber">The search Procedure Line Number.</param>
        /// <param name="value">The Procedure Code to set.</param>
        /// <exception cref="ArgumentOutOfRangeException"/>
        public void SetProcedureCode(int procedureLineNumber, string value)
        {
            var iProcedure = _Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (iProcedure == null)
            {
                throw new ArgumentOutOfRangeException(string.Format("Procedure does not exist for Line Number: {0}", procedureLineNumber));
            }
            SetProcedureCode(iProcedure, value);
        }

        /// <summary>
        /// Sets the Procedure Code for the procedure specified.
        /// </summary>
        /// <param name="procedure">The <see cref="Procedures"/> to edit.</param>
        /// <param name="value">The Procedure Code to set.</param>
        public void SetProcedureCode(Procedures procedure, string value)
        {
            // Procedure codes set here go through F08V4Validator, the same rule LoadMessage uses
            // for this field.
            procedure.ProcedureCode = this.ParseAndValidateAN(value, F08V4Validator, procedure.ProcedureLineNumber);
        }

        /// <summary>
        /// Sets the Date of Service for the procedure specified by the search Procedure Line Number.
        /// </summary>
        /// <param name="procedureLineNumber">The search Procedure Line Number.</param>
        /// <param name="value">The Date of Service to Set.</param>
        /// <exception cref="ArgumentOutOfRangeException"/>
        public void SetDateofService(int procedureLineNumber, DateTime value)
        {
            var iProcedure = _Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (iProcedure == null)
            {
                throw new ArgumentOutOfRangeException(string.Format("Procedure does not exist for Line Number: {0}", procedureLineNumber));
            }
            SetDateofService(iProcedure, value);
        }

        /// <summary>
        /// Sets the Date of Service for the procedure specified.
        /// </summary>
        /// <param name="procedure">The <see cref="Procedures"/> to edit.</param>
        /// <param name="value">The Date of Service to Set.</param>
        public void SetDateofService(Procedures procedure, DateTime value)
        {
            // Applies the same 74 and 75 date checks as LoadMessage after the validated date is
            // stored. An out-of-range date therefore stays on the procedure and is reported, not
            // refused.
            procedure.DateofService = this.ParseAndValidateQUATAVIODate(value, F09Validator, procedure.ProcedureLineNumber);
            if (procedure.DateofService > DateTime.Now)
            {
                AddValidationError(procedure.ProcedureLineNumber, 74, "F09", procedure.DateofService.ToQUATAVIODate());
            }
            if (procedure.DateofService < DateTime.Today.AddYears(-1))
            {
                AddValidationError(procedure.ProcedureLineNumber, 75, "F09", procedure.DateofService.ToQUATAVIODate());
            } 
        }

        /// <summary>
        /// Sets the International Tooth/Sextant/Quardant Arch for the procedure specified by the search Procedure Line Number.
        /// </summary>
        /// <param name="procedureLineNumber">The search Procedure Line Number.</param>
        /// <param name="value">The International Tooth/Sextant/Quardant Arch to Set.</param>
        /// <exception cref="ArgumentOutOfRangeException"/>
        public void SetInternationalToothSextantQuadorArch(int procedureLineNumber, int value)
        {
            var iProcedure = _Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (iProcedure == null)
            {
                throw new ArgumentOutOfRangeException(string.Format("Procedure does not exist for Line Number: {0}", procedureLineNumber));
            }
            SetInternationalToothSextantQuadorArch(iProcedure, value);
        }

        /// <summary>
        /// Sets the International Tooth/Sextant/Quardant Arch for the procedure specified.
        /// </summary>
        /// <param name="procedure">The <see cref="Procedures"/> to edit.</param>
        /// <param name="value">The International Tooth/Sextant/Quardant Arch to Set.</param>
        public void SetInternationalToothSextantQuadorArch(Procedures procedure, int value)
        {
            // The tooth/sextant/quadrant/arch value is a two-digit field at offset 14 of the
            // procedure line, validated with F10Validator and tagged with the procedure's line
            // number.
            procedure.InternationalToothSextantQuadorArch = this.ParseAndValidateN(value, F10Validator, procedure.ProcedureLineNumber);
        }

        /// <summary>
        /// Sets the Tooth Surface for the procedure specified by the search Procedure Line Number.
        /// </summary>
        /// <param name="procedureLineNumber">The search Procedure Line Number.</param>
        /// <param name="value">The Tooth Surface to Set.</param>
        /// <exception cref="ArgumentOutOfRangeException"/>
        public void SetToothSurface(int procedureLineNumber, string value)
        {
            var iProcedure = _Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (iProcedure == null)
            {
                throw new ArgumentOutOfRangeException(string.Format("Procedure does not exist for Line Number: {0}", procedureLineNumber));
            }
            SetToothSurface(iProcedure, value);
        }

        /// <summary>
        /// Sets the Tooth Surface for the procedure specified.
        /// </summary>
        /// <param name="procedure">The <see cref="Procedures"/> to edit.</param>
        /// <param name="value">The Tooth Surface to Set.</param>
        public void SetToothSurface(Procedures procedure, string value)
        {
            // The tooth surface is a five-character alphabetic field at offset 16 of the procedure
            // line.
            procedure.ToothSurface = this.ParseAndValidateA(value, F11Validator, procedure.ProcedureLineNumber);
        }

        /// <summary>
        /// Sets the Dentist's Fee Claimed for the procedure specified by the search Procedure Line Number.
        /// </summary>
        /// <param name="procedureLineNumber">The search Procedure Line Number.</param>
        /// <param name="value">The Dentist's Fee Claimed to Set.</param>
        /// <exception cref="ArgumentOutOfRangeException"/>
        public void SetDentistsFeeClaimed(int procedureLineNumber, double value)
        {
            var iProcedure = _Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (iProcedure == null)
            {
                throw new ArgumentOutOfRangeException(string.Format("Procedure does not exist for Line Number: {0}", procedureLineNumber));
            }
            SetDentistsFeeClaimed(iProcedure, value);
        }

        /// <summary>
        /// Sets the Dentist's Fee Claimed for the procedure specified.
        /// </summary>
        /// <param name="procedure">The <see cref="Procedures"/> to edit.</param>
        /// <param name="value">The Dentist's Fee Claimed to Set.</param>
        public void SetDentistsFeeClaimed(Procedures procedure, double value)
        {
            // Fees go through ParseAndValidateD and are written as six-character D fields at
            // offsets 21, 32 and 43 of the procedure line. Each fee follows its lab code.
            procedure.DentistsFeeClaimed = this.ParseAndValidateD(value, F12Validator, procedure.ProcedureLineNumber);
        }

        /// <summary>
        /// Sets the Lab Procedure Code 1 for the procedure specified by the search Procedure Line Number.
        /// </summary>
        /// <param name="procedureLineNumber">The search Procedure Line Number.</param>
        /// <param name="value">The Lab Procedure Code 1 to Set.</param>
        /// <exception cref="ArgumentOutOfRangeException"/>
        public void SetLabProcedureCode1(int procedureLineNumber, string value)
        {
            var iProcedure = _Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (iProcedure == null)
            {
                throw new ArgumentOutOfRangeException(string.Format("Procedure does not exist for Line Number: {0}", procedureLineNumber));
            }
            SetLabProcedureCode1(iProcedure, value);
        }

        /// <summary>
        /// Sets the Lab Procedure Code 1 for the procedure specified.
        /// </summary>
        /// <param name="procedure">The <see cref="Procedures"/> to edit.</param>
        /// <param name="value">The Lab Procedure Code 1 to Set.</param>
        public void SetLabProcedureCode1(Procedures procedure, string value)
        {
            // The lab procedure codes are five-character alphanumeric fields at offsets 27 and 38
            // of the procedure line.
            procedure.LabProcedureCode1 = this.ParseAndValidateAN(value, F34Validator, procedure.ProcedureLineNumber);
        }

        /// <summary>
        /// Sets the Lab Procedure Fee 1 for the procedure specified by the search Procedure Line Number.
        /// </summary>
        /// <param name="procedureLineNumber">The search Procedure Line Number.</param>
        /// <param name="value">The Lab Procedure Fee 1 to Set.</param>
        /// <exception cref="ArgumentOutOfRangeException"/>
        public void SetLabProcedureFee1(int procedureLineNumber, double value)
        {
            var iProcedure = _Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (iProcedure == null)
            {
                throw new ArgumentOutOfRangeException(string.Format("Procedure does not exist for Line Number: {0}", procedureLineNumber));
            }
            SetLabProcedureFee1(iProcedure, value);
        }

        /// <summary>
        /// Sets the Lab Procedure Fee 1 for the procedure specified.
        /// </summary>
        /// <param name="procedure">The <see cref="Procedures"/> to edit.</param>
        /// <param name="value">The Lab Procedure Fee 1 to Set.</param>
        public void SetLabProcedureFee1(Procedures procedure, double value)
        {
            procedure.LabProcedureFee1 = this.ParseAndValidateD(value, F13Validator, procedure.ProcedureLineNumber);
        }

        /// <summary>
        /// Sets the Lab Procedure Code 2 for the procedure specified by the search Procedure Line Number.
        /// </summary>
        /// <param name="procedureLineNumber">The search Procedure Line Number.</param>
        /// <param name="value">The Lab Procedure Code 2 to Set.</param>
        /// <exception cref="ArgumentOutOfRangeException"/>
        public void SetLabProcedureCode2(int procedureLineNumber, string value)
        {
            var iProcedure = _Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (iProcedure == null)
            {
                throw new ArgumentOutOfRangeException(string.Format("Procedure does not exist for Line Number: {0}", procedureLineNumber));
            }
            SetLabProcedureCode2(iProcedure, value);
        }

        /// <summary>
        /// Sets the Lab Procedure Code 2 for the procedure specified.
        /// </summary>
        /// <param name="procedure">The <see cref="Procedures"/> to edit.</param>
        /// <param name="value">The Lab Procedure Code 2 to Set.</param>
        public void SetLabProcedureCode2(Procedures procedure, string value)
        {
            procedure.LabProcedureCode2 = this.ParseAndValidateAN(value, F35Validator, procedure.ProcedureLineNumber);
        }

        /// <summary>
        /// Sets the Lab Procedure Fee 2 for the procedure specified by the search Procedure Line Number.
        /// </summary>
        /// <param name="procedureLineNumber">The search Procedure Line Number.</param>
        /// <param name="value">The Lab Procedure Fee 2 to Set.</param>
        /// <exception cref="ArgumentOutOfRangeException"/>
        public void SetLabProcedureFee2(int procedureLineNumber, double value)
        {
            var iProcedure = _Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (iProcedure == null)
            {
                throw new ArgumentOutOfRangeException(string.Format("Procedure does not exist for Line Number: {0}", procedureLineNumber));
            }
            SetLabProcedureFee2(iProcedure, value);
        }

        /// <summary>
        /// Sets the Lab Procedure Fee 2 for the procedure specified.
        /// </summary>
        /// <param name="procedure">The <see cref="Procedures"/> to edit.</param>
        /// <param name="value">The Lab Procedure Fee 2 to Set.</param>
        public void SetLabProcedureFee2(Procedures procedure, double value)
        {
            procedure.LabProcedureFee2 = this.ParseAndValidateD(value, F36Validator, procedure.ProcedureLineNumber);
        }

        /// <summary>
        /// Sets the Procedure Type Code for the procedure specified by the search Procedure Line Number.
        /// </summary>
        /// <param name="procedureLineNumber">The search Procedure Line Number.</param>
        /// <param name="value">The Procedure Type Code to set.</param>
        /// <exception cref="ArgumentOutOfRangeException"/>
        public void SetProcedureTypeCodes(int procedureLineNumber, string value)
        {
            var iProcedure = _Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (iProcedure == null)
            {
                throw new ArgumentOutOfRangeException(string.Format("Procedure does not exist for Line Number: {0}", procedureLineNumber));
            }
            SetProcedureTypeCodes(iProcedure, value);
        }

        /// <summary>
        /// Sets the Procedure Type Code for the procedure specified.
        /// </summary>
        /// <param name="procedure">The <see cref="Procedures"/> to edit.</param>
        /// <param name="value">The Procedure Type Code to set.</param>
        public void SetProcedureTypeCodes(Procedures procedure, string value)
        {
            // The procedure type codes are five alphabetic characters at offset 49, followed by
            // the two-digit remarks code that ends the 56-character line.
            procedure.ProcedureTypeCodes = this.ParseAndValidateA(value, F16Validator, procedure.ProcedureLineNumber);
        }

        /// <summary>
        /// Sets the Remarks Code for the procedure specified by the search Procedure Line Number.
        /// </summary>
        /// <param name="procedureLineNumber">The search Procedure Line Number.</param>
        /// <param name="value">The Remarks Code to set.</param>
        /// <exception cref="ArgumentOutOfRangeException"/>
        public void SetRemarksCode(int procedureLineNumber, int value)
        {
            var iProcedure = _Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (iProcedure == null)
            {
                throw new ArgumentOutOfRangeException(string.Format("Procedure does not exist for Line Number: {0}", procedureLineNumber));
            }
            SetRemarksCode(iProcedure, value);
        }

        /// <summary>
        /// Sets the Remarks Code for the procedure specified.
        /// </summary>
        /// <param name="procedure">The <see cref="Procedures"/> to edit.</param>
        /// <param name="value">The Remarks Code to set.</param>
        public void SetRemarksCode(Procedures procedure, int value)
        {
            // The remarks code validator receives the procedure's line number, so errors are
            // attributed to that line.
            procedure.RemarksCode = this.ParseAndValidateN(value, F17Validator, procedure.ProcedureLineNumber);
        }
        #endregion
        #region > ADD/REMOVE/SET EXTRACTED TEETH

        /// <summary>
        /// Adds a extracted teeth to the COB Transaction.
        /// </summary>
        /// <param name="extractedToothNumber">The extracted tooth number.</param>
        /// <param name="extractionDate">The extraction date.</param>
        /// <returns>The index of the extracted teeth</returns>
        public int AddExtractedTooth(int extractedToothNumber, DateTime extractionDate)
        {
            // Up to 50 teeth are allowed. The 51st call throws before the record is built, so no
            // validator runs for it.
            if (_ExtractedTeeths.Count >= 50)
            {
                throw new MaximumLimitReachedException("Cannot add more than 50 extracted teeths");
            }
            // Both values go through the F23 and F24 validators without a line number, unlike
            // procedure fields.
            var iExtractedTeeth = new ExtractedTeeth(A03, A04)
            {
                ExtractedToothNumber = this.ParseAndValidateN(extractedToothNumber, F23Validator),
                ExtractionDate = this.ParseAndValidateQUATAVIODate(extractionDate, F24Validator)
            };
            _ExtractedTeeths.Add(iExtractedTeeth);
            ExtractedTeethCount = _ExtractedTeeths.Count;
            SetMessageLength();
            // The record is new, so its index is Count − 1: the first tooth added to an empty list
            // returns 0.
            return _ExtractedTeeths.IndexOf(iExtractedTeeth);
        }

        /// <summary>
        /// Adds a extracted teeth to the COB Transaction.
        /// </summary>
        /// <param name="extractedTeeth">The <see cref="ExtractedTeeth"/> to add to the transaction.</param>
        /// <returns>The index of the extracted teeth</returns>
        public int AddExtractedTooth(ExtractedTeeth extractedTeeth)
        {
            if (_ExtractedTeeths.Count >= 50)
            {
                throw new MaximumLimitReachedException("Cannot add more than 50 extracted teeths");
            }
            // The caller's instance is added as given, without running F23 or F24 validation on
            // its contents.
            _ExtractedTeeths.Add(extractedTeeth);
            ExtractedTeethCount = _ExtractedTeeths.Count;
            SetMessageLength();
            // If this exact instance was already in the list, IndexOf returns its first position
            // rather than the newly added one.
            return _ExtractedTeeths.IndexOf(extractedTeeth);
        }

        /// <summary>
        /// Removes a extracted teeth from the COB Transaction.
        /// </summary>
        /// <param name="extractedTeeth">The <see cref="ExtractedTeeth"/> to remove from the transaction.</param>
        public void RemoveExtractedTooth(ExtractedTeeth extractedTeeth)
        {
            // Removing an instance that is not present leaves the list as it was, but the count
            // and length are still refreshed.
            _ExtractedTeeths.Remove(extractedTeeth);
            ExtractedTeethCount = _ExtractedTeeths.Count;
            SetMessageLength();
        }

        /// <summary>
        /// Removes a extracted teeth from the transaction.
        /// </summary>
        /// <param name="extractedToothNumber">The extracted tooth number of the extracted teeth to remove.</param>
        public void RemoveExtractedTooth(int extractedToothNumber)
        {
            // Every tooth with that number is removed. The number-based setters below search on
            // the same key and reach only the first match when numbers repeat.
            _ExtractedTeeths.RemoveAll(p => p.ExtractedToothNumber == extractedToothNumber);
            ExtractedTeethCount = _ExtractedTeeths.Count;
            SetMessageLength();
        }

        /// <summary>
        /// Sets the extracted tooth number for the extracted teeth specified by the search extracted tooth number.
        /// </summary>
        /// <param name="extractedToothNumber">The search extracted tooth number.</param>
        /// <param name="value">The extracted tooth number to set.</param>
        /// <exception cref="ArgumentOutOfRangeException"/>
        public void SetExtractedToothNumber(int extractedToothNumber, int value)
        {
            var iExtractedTeeth = _ExtractedTeeths.FirstOrDefault(p => p.ExtractedToothNumber == extractedToothNumber);
            if (iExtractedTeeth == null)
            {
                throw new ArgumentOutOfRangeException(string.Format("Extracted teeth does not exist for Extracted Tooth Number: {0}", extractedToothNumber));
            }
            SetExtractedToothNumber(iExtractedTeeth, value);
        }

        /// <summary>
        /// Sets the extracted tooth number for the extracted teeth specified.
        /// </summary>
        /// <param name="extractedTeeth">The <see cref="ExtractedTeeth"/> to edit.</param>
        /// <param name="value">The extracted tooth number to set.</param>
        public void SetExtractedToothNumber(ExtractedTeeth extractedTeeth, int value)
        {
            // The new number is validated with F23Validator. Changing it also changes which record
            // the number-based lookups find.
            extractedTeeth.ExtractedToothNumber = this.ParseAndValidateN(value, F23Validator);
        }

        /// <summary>
        /// Sets the extraction date for the extracted teeth specified by the search extracted tooth number.
        /// </summary>
        /// <param name="extractedToothNumber">The search extracted tooth number.</param>
        /// <param name="value">The extraction date to set.</param>
        /// <exception cref="ArgumentOutOfRangeException"/>
        public void SetExtractionDate(int extractedToothNumber, DateTime value)
        {
            var iExtractedTeeth = _ExtractedTeeths.FirstOrDefault(p => p.ExtractedToothNumber == extractedToothNumber);
            if (iExtractedTeeth == null)
            {
                throw new ArgumentOutOfRangeException(string.Format("Extracted teeth does not exist for Extracted Tooth Number: {0}", extractedToothNumber));
            }
            SetExtractionDate(iExtractedTeeth, value);
        }

        /// <summary>
        /// Sets the extraction date for the extracted teeth specified.
        /// </summary>
        /// <param name="extractedTeeth">The <see cref="ExtractedTeeth"/> to edit.</param>
        /// <param name="value">The extraction date to Set.</param>
        public void SetExtractionDate(ExtractedTeeth extractedTeeth, DateTime value)
        {
            // The extraction date is validated with F24Validator and written as 8 characters after
            // the tooth number.
            extractedTeeth.ExtractionDate = this.ParseAndValidateQUATAVIODate(value, F24Validator);
        }

        /// <summary>
        /// Sets the G40 Embedded Transaction property for the C1 Claim Transaction Byte Count field, G39.
        /// </summary>
        /// <param name="embeddedTransaction">The C1 <see cref="CDAnetMessage"/> to Set to G40.</param>
        public void AddEmbeddedTransaction(CDAnetMessage embeddedTransaction)
        {
            // embeddedTransaction must be non-null: G40 is assigned first, and ToString is then
            // called on the argument.
            EmbeddedTransaction = embeddedTransaction;
            // G39 is measured from the embedded message's serialization at this moment. Later
            // edits to that message change its length without updating G39 here.
            EmbeddedTransactionLength = embeddedTransaction.ToString().Length;
            SetMessageLength();
        }
        #endregion
    }
}
