using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text;
using CDAnetMessage.Validators;

namespace CDAnetMessage.Version4
{
    /// <summary>
    /// 230.2 Standard Claim (Version 04)\n
    /// PURPOSE/USE: To transfer information between the dentist and carrier when
    /// - submitting a claim\n
    /// - removing a patient from a dental plan\n
    /// FLOW: Dentist –> Carrier
    /// </summary>
    public class Claim : CDAnetMessage
    {
        #region Constructors
        /// <summary>
        /// Default no-arg constructor
        /// </summary>
        public Claim()
        {
        }

        /// <summary>
        /// Constructor with core mandatory arguments
        /// </summary>
        /// <param name="patient">Patient details</param>
        /// <param name="primaryPolicy">Primary plan details</param>
        /// <param name="quatavioProviderNumber">4-digit QUATAVIO provider number</param>
        /// <param name="providerOfficeNumber">4-digit Provider office number</param>
        /// <param name="carrierIdentificationNumber">Carrier ID Number</param>
        /// <param name="officeSequenceNumber">Message transaction number</param>
        /// <param name="softwareSystemId">Software system identifier</param>
        /// <param name="secondaryCarrier">6-digit carrier identification number (3 digits are right justified with leading zeros)</param>
        /// <param name="secondaryCoverageFlag">Flag indicating whether patient has secondary coverage and whether a secondary plan record is included in the transaction message or not</param>
        /// <param name="secondaryPolicy">Secondary plan details</param>
        /// <param name="billingProviderNumber">4-digit QUATAVIO provider number of Billing Provider</param>
        /// <param name="billingOfficeNumber">4-digit QUATAVIO office number of Billing Provider</param>
        /// <param name="materialsForwarded">Flag denoting if supporting paper work,e.g. X-Rays, Medical Health Notes, etc.is forwarded to the dental carrier</param>
        /// <param name="referringProviderNumber">4-digit QUATAVIO provider number of Referring Provider</param>
        /// <param name="referralReasonCode">How Referral Fee was derived, or No Referral Fee</param>
        /// <param name="eligibilityExceptionCode">Exception Code relating to eligibility should it apply</param>
        /// <param name="planFlag">Dental Plan is part of Employer Coverage or is Private Plan</param>
        /// <param name="nameofSchool">As described</param>
        /// <param name="payeeCode">Benefit Payment Direction, i.e. Pay Patient/Pay Dentist</param>
        /// <param name="accidentDate">As described</param>
        /// <param name="predeterminationNumber">
        /// The number supplied by a carrier for a proposed future Claim that is not identical to the Claim Number.
        /// This number may be supplied by the carrier prior to receiving a claim via D0190 Treatment Plan Estimate
        /// Sent (blank when not a pre-determination)
        /// </param>
        /// <param name="isthisanInitialPlacementUpper">
        /// Flag denoting whether claim is to be used for maxillary Denture, Crown or Bridge for initial placement
        /// </param>
        /// <param name="dateofInitialPlacementUpper"> Date of Maxillary initial placement</param>
        /// <param name="isthisanInitialPlacementLower">
        /// Flag denoting whether claim is to be used for mandibular Denture, Crown or Bridge for initial placement
        /// </param>
        /// <param name="dateofInitialPlacementLower"> Date of Mandibular initial placement</param>
        /// <param name="treatmentRequiredfororthodonticpurposes">Flag denoting whether treatment is for orthodontic purposes</param>
        /// <param name="maxillaryProsthesisMaterial">Material of Maxillary tooth replacement</param>
        /// <param name="mandibularProsthesisMaterial">Material of Mandibular tooth replacement</param>
        /// <param name="planRecord">As described</param>
        /// <param name="prefix">Transaction prefix</param>
        public Claim(string quatavioProviderNumber, string providerOfficeNumber,
            int carrierIdentificationNumber, int officeSequenceNumber, string softwareSystemId,
            Person patient, Policy primaryPolicy,
            int secondaryCarrier = 999999,
            SecondaryCoverageFlag secondaryCoverageFlag = SecondaryCoverageFlag.NoSecondaryCoverageAndNoSecondaryRecord,
            Policy secondaryPolicy = null,
            string billingProviderNumber = "", string billingOfficeNumber = "",
            MaterialsForwarded materialsForwarded = MaterialsForwarded.None,
            string referringProviderNumber = "", ReferralReasonCode referralReasonCode = ReferralReasonCode.None,
            EligibilityExceptionCodeV4 eligibilityExceptionCode = EligibilityExceptionCodeV4.CodeNotApplicable,
            PlanFlag planFlag = PlanFlag.NotApplicable, string nameofSchool = "",
            PayeeCodeV4 payeeCode = PayeeCodeV4.PayTheDentist, DateTime accidentDate = default,
            string predeterminationNumber = "",
            IsThisAnInitialPlacementV4 isthisanInitialPlacementUpper = IsThisAnInitialPlacementV4.NotDentureCrownOrBridge,
            DateTime dateofInitialPlacementUpper = default,
            IsThisAnInitialPlacementV4 isthisanInitialPlacementLower = IsThisAnInitialPlacementV4.NotDentureCrownOrBridge,
            DateTime dateofInitialPlacementLower = default,
            TreatmentRequiredForOrthodonticPurposesV4 treatmentRequiredfororthodonticpurposes =
                TreatmentRequiredForOrthodonticPurposesV4.No,
            ProsthesisMaterial maxillaryProsthesisMaterial = ProsthesisMaterial.NotApplicable,
            ProsthesisMaterial mandibularProsthesisMaterial = ProsthesisMaterial.NotApplicable,
            string planRecord = "", string prefix = "HD*")
            : base(quatavioProviderNumber, providerOfficeNumber, carrierIdentificationNumber, officeSequenceNumber, prefix)
        {
            // The loop counts start at zero, and procedures and teeth are added later through
            // AddProcedure and AddExtractedTooth, which keep F06 and F22 in step with the lists.
            _Procedures.Clear();
            F06 = 0;
            _ExtractedTeeths.Clear();
            F22 = 0;

            SoftwareSystemID = softwareSystemId; // QUATAVIO_A_6

            PatientsSex = patient.Sex; // QUATAVIO_C_4
            PatientsBirthday = patient.Birthday; // QUATAVIO_C_5
            PatientsLastName = patient.LastName; // QUATAVIO_C_6
            PatientsFirstName = patient.FirstName; // QUATAVIO_C_7
            // Middle initial is a one-character field, so a missing initial becomes a single space
            // instead of null.
            PatientsMiddleInitial = patient.MiddleInitial ?? " "; // QUATAVIO_C_8

            PrimaryPolicyPlanNumber = primaryPolicy.PolicyPlanNumber; // QUATAVIO_C_1
            PrimaryDivisionSectionNumber = primaryPolicy.DivisionSectionNumber; // QUATAVIO_C_11
            SubscriberIdentificationNumber = primaryPolicy.IdentificationNumber; // QUATAVIO_C_2
            CardSequenceVersionNumber = primaryPolicy.CardSequenceVersionNumber; // QUATAVIO_D_11
            RelationshipCode = primaryPolicy.RelationshipCode; // QUATAVIO_C_3

            // Subscriber details are optional. Without a subscriber, the D fields keep their
            // defaults.
            if (primaryPolicy.Subscriber != null)
            {
                SubscribersBirthday = primaryPolicy.Subscriber.Birthday; // QUATAVIO_D_1
                SubscribersLastName = primaryPolicy.Subscriber.LastName; // QUATAVIO_D_2
                SubscribersFirstName = primaryPolicy.Subscriber.FirstName; // QUATAVIO_D_3
                SubscribersMiddleInitial = primaryPolicy.Subscriber.MiddleInitial ?? " "; // QUATAVIO_D_4
                SubscribersAddressLine1 = primaryPolicy.Subscriber.Address1; // QUATAVIO_D_5
                SubscribersAddressLine2 = primaryPolicy.Subscriber.Address2; // QUATAVIO_D_6
                SubscribersCity = primaryPolicy.Subscriber.City; // QUATAVIO_D_7
                SubscribersProvinceStateCode = primaryPolicy.Subscriber.Province; // QUATAVIO_D_8
                SubscribersPostalZIPCode = primaryPolicy.Subscriber.Postal; // QUATAVIO_D_9
                LanguageoftheInsured = primaryPolicy.Subscriber.Language; // QUATAVIO_D_10
            }

            SecondaryCarrierUniqueIDNumber = secondaryCarrier; // QUATAVIO_E_1
            SecondaryCoverageFlag = secondaryCoverageFlag; // QUATAVIO_E_18

            // A supplied secondary policy forces E20 to 1 and E18 to "Y", overriding the flag
            // passed in. Without one, E20 is 0 and the caller's flag is kept, so E18 and E20 must
            // be kept consistent by the caller.
            if (secondaryPolicy == null)
            {
                SecondaryRecordCount = 0; // QUATAVIO_E_20
            }
            else
            {
                SecondaryRecordCount = 1; // QUATAVIO_E_20
                SecondaryCoverageFlag = SecondaryCoverageFlag.YesSecondaryRecordIncluded; // QUATAVIO_E_18

                SecondaryPolicyPlan = secondaryPolicy.PolicyPlanNumber; // QUATAVIO_E_2
                SecondaryDivisionSectionNumber = secondaryPolicy.DivisionSectionNumber; // QUATAVIO_E_5
                SecondaryPlanSubscriberID = secondaryPolicy.IdentificationNumber; // QUATAVIO_E_3
                SecondaryCardSequenceVersionNumber = secondaryPolicy.CardSequenceVersionNumber; // QUATAVIO_E_7
                SecondaryRelationshipCode = secondaryPolicy.RelationshipCode; // QUATAVIO_E_6

                if (secondaryPolicy.Subscriber != null)
                {
                    SecondarySubscribersBirthday = secondaryPolicy.Subscriber.Birthday; // QUATAVIO_E_4
                    SecondarySubscribersLastName = secondaryPolicy.Subscriber.LastName; // QUATAVIO_E_8
                    SecondarySubscribersFirstName = secondaryPolicy.Subscriber.FirstName; // QUATAVIO_E_9
                    SecondarySubscribersMiddleInitial = secondaryPolicy.Subscriber.MiddleInitial ?? " "; // QUATAVIO_E_10
                    SecondarySubscribersAddressLine1 = secondaryPolicy.Subscriber.Address1; // QUATAVIO_E_11
                    SecondarySubscribersAddressLine2 = secondaryPolicy.Subscriber.Address2; // QUATAVIO_E_12
                    SecondarySubscribersCity = secondaryPolicy.Subscriber.City; // QUATAVIO_E_13
                    SecondarySubscribersProvinceStateCode = secondaryPolicy.Subscriber.Province; // QUATAVIO_E_14
                    SecondarySubscribersPostalZIPCode = secondaryPolicy.Subscriber.Postal; // QUATAVIO_E_15
                    SecondaryLanguage = secondaryPolicy.Subscriber.Language; // QUATAVIO_E_16
                }
            }

            // GetDefault is given the provider's own number as the second argument for the billing
            // and referring provider fields, so an empty argument leads to a value derived from
            // the submitting provider.
            BillingProviderNumber = GetDefault(billingProviderNumber, quatavioProviderNumber); // QUATAVIO_B_3
            BillingOfficeNumber = GetDefault(billingOfficeNumber, providerOfficeNumber); // QUATAVIO_B_4
            MaterialsForwarded = materialsForwarded; // QUATAVIO_A_8
            ReferringProviderNumber = GetDefault(referringProviderNumber, quatavioProviderNumber); // QUATAVIO_B_5
            ReferralReasonCode = referralReasonCode; // QUATAVIO_B_6

            EligibilityExceptionCode = eligibilityExceptionCode; // QUATAVIO_C_9
            NameofSchool = nameofSchool; // QUATAVIO_C_10
            PayeeCode = payeeCode; // QUATAVIO_F_1
            PlanFlag = planFlag; // QUATAVIO_C_12
            AccidentDate = accidentDate; // QUATAVIO_F_2
            PredeterminationNumber = predeterminationNumber; // QUATAVIO_F_3

            IsthisanInitialPlacementUpper =
                isthisanInitialPlacementUpper; // QUATAVIO_F_15 - Upper - Required on Initial Placement
            DateofInitialPlacementUpper = dateofInitialPlacementUpper; // QUATAVIO_F_4    - Upper

            IsthisanInitialPlacementLower =
                isthisanInitialPlacementLower; // QUATAVIO_F_18 - Lower - Required on Initial Placement
            DateofInitialPlacementLower = dateofInitialPlacementLower; // QUATAVIO_F_19   - Lower

            TreatmentRequiredfororthodonticpurposes =
                treatmentRequiredfororthodonticpurposes; // QUATAVIO_F_5 - Orthodontic/Dental
            MaxillaryProsthesisMaterial = maxillaryProsthesisMaterial; // QUATAVIO_F_20 - Maxillary - Indicate if Missing Teeth
            MandibularProsthesisMaterial =
                mandibularProsthesisMaterial; // QUATAVIO_F_21 - Mandibular - Indicate if Missing Teeth

            // Setting a non-blank plan record also sets PlanRecordCount to 1.
            PlanRecord = planRecord; // QUATAVIO_C_19

            // This is called last, so the stored length reflects every field set above.
            SetMessageLength();
        }

        /// <summary>
        /// Constructor using another message
        /// </summary>
        /// <param name="claim">Claim message used to build a new claim message</param>
        /// <param name="payeeCode">Change Payee</param>
        /// <param name="predeterminationNumber">Change Predetermination number</param>
        public Claim(Claim claim, PayeeCodeV4 payeeCode, string predeterminationNumber)
        {
            _Procedures.Clear();
            F06 = 0;
            _ExtractedTeeths.Clear();
            F22 = 0;
            QUATAVIOProviderNumber = claim.QUATAVIOProviderNumber;
            ProviderOfficeNumber = claim.ProviderOfficeNumber;
            CarrierIdentificationNumber = claim.CarrierIdentificationNumber;
            OfficeSequenceNumber = claim.OfficeSequenceNumber;
            TransactionPrefix = claim.TransactionPrefix;
            SoftwareSystemID = claim.SoftwareSystemID;
            MaterialsForwarded = claim.MaterialsForwarded;
            CarrierTransactionCounter = claim.CarrierTransactionCounter;
            EncryptionMethod = claim.EncryptionMethod;
            BillingProviderNumber = claim.BillingProviderNumber;
            BillingOfficeNumber = claim.BillingOfficeNumber;
            ReferringProviderNumber = claim.ReferringProviderNumber;
            ReferralReasonCode = claim.ReferralReasonCode;

            PrimaryPolicyPlanNumber = claim.PrimaryPolicyPlanNumber;
            SubscriberIdentificationNumber = claim.SubscriberIdentificationNumber;
            RelationshipCode = claim.RelationshipCode;
            PatientsSex = claim.PatientsSex;
            PatientsBirthday = claim.PatientsBirthday;
            PatientsLastName = claim.PatientsLastName;
            PatientsFirstName = claim.PatientsFirstName;
            PatientsMiddleInitial = claim.PatientsMiddleInitial;
            EligibilityExceptionCode = claim.EligibilityExceptionCode;
            NameofSchool = claim.NameofSchool;
            PayeeCode = payeeCode; // -------->>>>>>> CHANGED
            PrimaryDivisionSectionNumber = claim.PrimaryDivisionSectionNumber;
            PlanFlag = claim.PlanFlag;
            PrimaryDependantCode = claim.PrimaryDependantCode;
            PlanRecordCount = claim.PlanRecordCount;
            PlanRecord = claim.PlanRecord;

            SubscribersBirthday = claim.SubscribersBirthday;
            SubscribersLastName = claim.SubscribersLastName;
            SubscribersFirstName = claim.SubscribersFirstName;
            SubscribersMiddleInitial = claim.SubscribersMiddleInitial;
            SubscribersAddressLine1 = claim.SubscribersAddressLine1;
            SubscribersAddressLine2 = claim.SubscribersAddressLine2;
            SubscribersCity = claim.SubscribersCity;
            SubscribersProvinceStateCode = claim.SubscribersProvinceStateCode;
            SubscribersPostalZIPCode = claim.SubscribersPostalZIPCode;
            LanguageoftheInsured = claim.LanguageoftheInsured;
            CardSequenceVersionNumber = claim.CardSequenceVersionNumber;

            SecondaryCarrierUniqueIDNumber = claim.SecondaryCarrierUniqueIDNumber;
            SecondaryPolicyPlan = claim.SecondaryPolicyPlan;
            SecondaryPlanSubscriberID = claim.SecondaryPlanSubscriberID;
            SecondarySubscribersBirthday = claim.SecondarySubscribersBirthday;
            SecondaryDivisionSectionNumber = claim.SecondaryDivisionSectionNumber;
            SecondaryRelationshipCode = claim.SecondaryRelationshipCode;
            SecondaryCardSequenceVersionNumber = claim.SecondaryCardSequenceVersionNumber;
            SecondarySubscribersLastName = claim.SecondarySubscribersLastName;
            SecondarySubscribersFirstName = claim.SecondarySubscribersFirstName;
            SecondarySubscribersMiddleInitial = claim.SecondarySubscribersMiddleInitial;
            SecondarySubscribersAddressLine1 = claim.SecondarySubscribersAddressLine1;
            SecondarySubscribersAddressLine2 = claim.SecondarySubscribersAddressLine2;
            SecondarySubscribersCity = claim.SecondarySubscribersCity;
            SecondarySubscribersProvinceStateCode = claim.SecondarySubscribersProvinceStateCode;
            SecondarySubscribersPostalZIPCode = claim.SecondarySubscribersPostalZIPCode;
            SecondaryLanguage = claim.SecondaryLanguage;
            SecondaryDependantCode = claim.SecondaryDependantCode;
            SecondaryCoverageFlag = claim.SecondaryCoverageFlag;
            SecondaryCarrierTransactionCounter = claim.SecondaryCarrierTransactionCounter;
            SecondaryRecordCount = claim.SecondaryRecordCount;

            AccidentDate = claim.AccidentDate;
            PredeterminationNumber = predeterminationNumber; // -------->>>>>>> CHANGED
            DateofInitialPlacementUpper = claim.DateofInitialPlacementUpper;
            TreatmentRequiredfororthodonticpurposes = claim.TreatmentRequiredfororthodonticpurposes;

            NumberofProceduresPerformed = claim.NumberofProceduresPerformed;
            IsthisanInitialPlacementUpper = claim.IsthisanInitialPlacementUpper;
            IsthisanInitialPlacementLower = claim.IsthisanInitialPlacementLower;
            DateofInitialPlacementLower = claim.DateofInitialPlacementLower;
            MaxillaryProsthesisMaterial = claim.MaxillaryProsthesisMaterial;
            MandibularProsthesisMaterial = claim.MandibularProsthesisMaterial;

            // This value is overwritten below from the copied list.
            ExtractedTeethCount = claim.ExtractedTeethCount;

            // ToList gives this claim its own lists, so adding or removing entries does not affect
            // the source. The Procedures and ExtractedTeeth objects themselves are shared, though,
            // so editing one entry changes both claims.
            _Procedures = claim.Procedures.ToList();
            // The counts are taken from the copied lists, which keeps F06 and F22 equal to what
            // ToString will write.
            NumberofProceduresPerformed = claim.Procedures.Count;
            _ExtractedTeeths = claim.ExtractedTeeths.ToList();
            ExtractedTeethCount = claim.ExtractedTeeths.Count;

            SetMessageLength();
        }
        #endregion

        #region QUATAVIO_A_3 HEADER RECORD IDENTIFIER (part of HDR)
        /// <summary>
        /// DO NOT SET - HARDCODED - String that indicates message type being sent
        /// </summary>
        public override string A03
        {
            // A03 is fixed at "04" for this class and is passed to every procedure and tooth entry
            // it creates.
            get { return "04"; }
        }
        #endregion

        #region QUATAVIO_A_4 TRANSACTION CODE (part of HDR)
        /// <summary>
        /// DO NOT SET - HARDCODED - Code that indicates action to assign to message
        /// </summary>
        public override string A04
        {
            // A04 is fixed at "01" for this class.
            get { return "01"; }
        }
        #endregion

        #region QUATAVIO_A_6 SOFTWARE SYSTEM IDENTIFIER

        /// <summary>
        /// CDAnet intermediary REQUIRED - Value early on assigned to indicate software package
        /// </summary>
        public string A06 { get; private set; }

        /// <summary>
        /// CDAnet intermediary REQUIRED - Value early on assigned to indicate software package
        /// </summary>
        [IgnoreSetDefault]
        public string SoftwareSystemID
        {
            get { return A06; }
            set { A06 = ParseAndValidateAN(value, FieldValidators.A06Validator); }
        }
        #endregion

        #region QUATAVIO_A_8 MATERIALS FORWARDED

        /// <summary>
        /// DENTIST/OFFICE/PROVIDER CREDITED - Flag denoting if supporting paper work,
        /// e.g. X-Rays, Medical Health Notes, etc.is forwarded to the dental carrier
        /// </summary>
        public string A08 { get; private set; }

        /// <summary>
        /// DENTIST/OFFICE/PROVIDER CREDITED - Flag denoting if supporting paper work,
        /// e.g. X-Rays, Medical Health Notes, etc.is forwarded to the dental carrier
        /// </summary>
        [IgnoreSetDefault]
        public MaterialsForwarded MaterialsForwarded
        {
            // The enum is stored as its character code in a one-character string. The getter reads
            // the first character, so A08 must have been set or loaded first.
            get { return (MaterialsForwarded) A08[0]; }
            set { A08 = ParseAndValidateAN(((char) value).ToString(), FieldValidators.A08V4Validator); }
        }
        #endregion

        #region QUATAVIO_A_9 CARRIER TRANSACTION COUNTER

        /// <summary>
        /// Carrier transaction counter
        /// </summary>
        public int A09 { get; private set; }

        /// <summary>
        /// Carrier transaction counter
        /// </summary>
        [IgnoreSetDefault]
        public int CarrierTransactionCounter
        {
            get { return A09; }
            set { A09 = ParseAndValidateN(value, FieldValidators.A09Validator); }
        }
        #endregion

        #region QUATAVIO_A_10 ENCRYPTION METHOD

        /// <summary>
        /// Encryption method used for the message
        /// </summary>
        public int A10 { get; private set; }

        /// <summary>
        /// Encryption method used for the message
        /// </summary>
        [IgnoreSetDefault]
        public EncryptionMethod EncryptionMethod
        {
            get { return (EncryptionMethod) A10; }
            set { A10 = ParseAndValidateN((int) value, FieldValidators.A10Validator); }
        }
        #endregion

        #region QUATAVIO_B_3 BILLING PROVIDER NUMBER

        /// <summary>
        /// DENTIST/OFFICE/PROVIDER CREDITED - 4-digit QUATAVIO provider number of Billing Provider who submits
        /// the original transaction, if different than field QUATAVIO_B_1
        /// </summary>
        public string B03 { get; private set; }

        /// <summary>
        /// DENTIST/OFFICE/PROVIDER CREDITED - 4-digit QUATAVIO provider number of Billing Provider who submits
        /// the original transaction, if different than field QUATAVIO_B_1
        /// </summary>
        [IgnoreSetDefault]
        public string BillingProviderNumber
        {
            get { return B03; }
            set { B03 = ParseAndValidateAN(value, FieldValidators.B03Validator); }
        }
        #endregion

        #region QUATAVIO_B_4 BILLING OFFICE NUMBER

        /// <summary>
        /// Professional Provider, Office, Address number CREDITED - 4-digit QUATAVIO office number of
        /// Billing Provider who submits the original transaction, if different than field QUATAVIO_B_2
        /// </summary>
        public string B04 { get; private set; }


        /// <summary>
        /// Professional Provider, Office, Address number CREDITED - 4-digit QUATAVIO office number of
        /// Billing Provider who submits the original transaction, if different than field QUATAVIO_B_2
        /// </summary>
        [IgnoreSetDefault]
        public string BillingOfficeNumber
        {
            get { return B04; }
            set { B04 = ParseAndValidateAN(value, FieldValidators.B04Validator); }
        }
        #endregion

        #region QUATAVIO_B_5 REFERRING PROVIDER NUMBER

        /// <summary>
        /// DENTIST/OFFICE/PROVIDER CREDITED - 4-digit QUATAVIO provider number of Referring
        /// Provider - if applicable
        /// </summary>
        public string B05 { get; private set; }

        /// <summary>
        /// DENTIST/OFFICE/PROVIDER CREDITED - 4-digit QUATAVIO provider number of Referring
        /// Provider - if applicable
        /// </summary>
        [IgnoreSetDefault]
        public string ReferringProviderNumber
        {
            get { return B05; }
            set { B05 = ParseAndValidateAN(value, FieldValidators.B05Validator); }
        }
        #endregion

        #region QUATAVIO_B_6 REFERRAL REASON CODE

        /// <summary>
        /// Reason code for the referral - if applicable
        /// </summary>
        public int B06 { get; private set; }

        /// <summary>
        /// Reason code for the referral - if applicable
        /// </summary>
        [IgnoreSetDefault]
        public ReferralReasonCode ReferralReasonCode
        {
            get { return (ReferralReasonCode) B06; }
            set { B06 = ParseAndValidateN((int) value, FieldValidators.B06Validator); }
        }
        #endregion

        #region QUATAVIO_C_1 PRIMARY POLICY/PLAN NUMBER

        /// <summary>
        /// The patient's primary dental plan association as identified by the plan number in alphanumeric characters (0-9, A-Z).
        /// Note that this number is specified in the published plan book available from the Individual Claims Office
        /// </summary>
        public string C01 { get; private set; }

        /// <summary>
        /// The patient's primary dental plan association as identified by the plan number in alphanumeric characters (0-9, A-Z).
        /// Note that this number is specified in the published plan book available from the Individual Claims Office
        /// </summary>
        [IgnoreSetDefault]
        public string PrimaryPolicyPlanNumber
        {
            get { return C01; }
            set { C01 = ParseAndValidateAN(value, FieldValidators.C01V4Validator); }
        }
        #endregion

        #region QUATAVIO_C_11 PRIMARY DIVISION/SECTION NUMBER

        /// <summary>
        /// OPTIONAL - Used by the receiving Carrier to indicate grouping within a plan
        /// </summary>
        public string C11 { get; private set; }

        /// <summary>
        /// OPTIONAL - Used by the receiving Carrier to indicate grouping within a plan
        /// </summary>
        [IgnoreSetDefault]
        public string PrimaryDivisionSectionNumber
        {
            get { return C11; }
            set { C11 = ParseAndValidateAN(value, FieldValidators.C11Validator); }
        }
        #endregion

        #region QUATAVIO_C_2 PRIMARY SUBSCRIBER/IDENTIFICATION NUMBER

        /// <summary>
        /// The unique number, as assigned by the primary plan/carrier, and typically found
        /// on the plan member’s insurance card
        /// </summary>
        public string C02 { get; private set; }

        /// <summary>
        /// The unique number, as assigned by the primary plan/carrier, and typically found
        /// on the plan member’s insurance card
        /// </summary>
        [IgnoreSetDefault]
        public string SubscriberIdentificationNumber
        {
            get { return C02; }
            set { C02 = ParseAndValidateAN(value, FieldValidators.C02V4Validator); }
        }
        #endregion

        #region QUATAVIO_C_17 PRIMARY DEPENDANT CODE

        /// <summary>
        /// Uniquely identifies the patient’s chronological ordinal number in family
        /// preference of the primary policy. Not required if C03 is 1 (self)
        /// </summary>
        public int C17 { get; private set; }

        /// <summary>
        /// Uniquely identifies the patient’s chronological ordinal number in family
        /// preference of the primary policy. Not required if C03 is 1 (self)
        /// </summary>
        [IgnoreSetDefault]
        public int PrimaryDependantCode
        {
            get { return C17; }
            set { C17 = ParseAndValidateN(value, FieldValidators.C17Validator); }
        }
        #endregion

        #region QUATAVIO_C_3 RELATIONSHIP TO SUBSCRIBER

        /// <summary>
        /// The relationship between the patient and the primary plan subscriber
        /// </summary>
        public int C03 { get; private set; }

        /// <summary>
        /// The relationship between the patient and the primary plan subscriber
        /// </summary>
        [IgnoreSetDefault]
        public RelationshipCode RelationshipCode
        {
            get { return (RelationshipCode) C03; }
            set { C03 = ParseAndValidateN((int) value, FieldValidators.C03Validator); }
        }
        #endregion

        #region QUATAVIO_C_4 PATIENT'S SEX

        /// <summary>
        /// The gender
        /// </summary>
        public string C04 { get; private set; }

        /// <summary>
        /// The gender
        /// </summary>
        [IgnoreSetDefault]
        public Gender PatientsSex
        {
            // The same one-character rule applies here: the getter needs C04 to have been set or
            // loaded.
            get { return (Gender) C04[0]; }
            set { C04 = ParseAndValidateA(((char) value).ToString(), FieldValidators.C04Validator); }
        }
        #endregion

        #region QUATAVIO_C_5 PATIENT’S BIRTHDATE

        /// <summary>
        /// Patient’s birthdate in YYYYMMDD format
        /// </summary>
        public DateTime C05 { get; private set; }

        /// <summary>
        /// Patient’s birthdate in YYYYMMDD format
        /// </summary>
        [IgnoreSetDefault]
        public DateTime PatientsBirthday
        {
            get { return C05; }
            set { C05 = ParseAndValidateQUATAVIODate(value, FieldValidators.C05Validator); }
        }
        #endregion

        #region QUATAVIO_C_6 PATIENT'S LAST NAME

        /// <summary>
        /// Patient’s surname or last name
        /// </summary>
        public string C06 { get; private set; }

        /// <summary>
        /// Patient’s surname or last name
        /// </summary>
        [IgnoreSetDefault]
        public string PatientsLastName
        {
            get { return C06; }
            set { C06 = ParseAndValidateA(value, FieldValidators.C06Validator); }
        }
        #endregion

        #region QUATAVIO_C_7 PATIENT'S FIRST NAME

        /// <summary>
        /// Patient’s First/Given Name
        /// </summary>
        public string C07 { get; private set; }

        /// <summary>
        /// Patient’s First/Given Name
        /// </summary>
        [IgnoreSetDefault]
        public string PatientsFirstName
        {
            get { return C07; }
            set { C07 = ParseAndValidateA(value, FieldValidators.C07Validator); }
        }
        #endregion

        #region QUATAVIO_C_8 PATIENT'S MIDDLE INITIAL

        /// <summary>
        /// OPTIONAL - Initial of the patient’s middle/other name
        /// </summary>
        public string C08 { get; private set; }

        /// <summary>
        /// OPTIONAL - Initial of the patient’s middle/other name
        /// </summary>
        [IgnoreSetDefault]
        public string PatientsMiddleInitial
        {
            get { return C08; }
            set { C08 = ParseAndValidateA(value, FieldValidators.C08Validator); }
        }
        #endregion

        #region QUATAVIO_C_9 ELIGIBILITY EXCEPTION CODE V4

        /// <summary>
        /// if applicable
        /// </summary>
        public int C09 { get; private set; }

        /// <summary>
        /// if applicable
        /// </summary>
        [IgnoreSetDefault]
        public EligibilityExceptionCodeV4 EligibilityExceptionCode
        {
            get { return (EligibilityExceptionCodeV4) C09; }
            set { C09 = ParseAndValidateN((int) value, FieldValidators.C09V4Validator); }
        }
        #endregion

        #region QUATAVIO_C_10 NAME OF SCHOOL

        public string C10 { get; private set; }

        /// <summary>
        /// If patient covered under school (QUATAVIO_C_{09} = "1"), name of school
        /// </summary>
        [IgnoreSetDefault]
        public string NameofSchool
        {
            get { return C10; }
            set { C10 = ParseAndValidateAN(value, FieldValidators.C10Validator); }
        }
        #endregion

        #region QUATAVIO_C_12 PLAN FLAG

        /// <summary>
        /// OPTIONAL - as to whether Dental Plan is part of Employer’s Group
        /// Insurance Coverage or an Independent/Private Plan
        /// </summary>
        public string C12 { get; private set; }

        /// <summary>
        /// OPTIONAL - as to whether Dental Plan is part of Employer’s Group
        /// Insurance Coverage or an Independent/Private Plan
        /// </summary>
        [IgnoreSetDefault]
        public PlanFlag PlanFlag
        {
            get { return (PlanFlag) C12[0]; }
            set { C12 = ParseAndValidateA(((char) value).ToString(), FieldValidators.C12Validator); }
        }
        #endregion

        #region QUATAVIO_C_19 PLAN RECORD

        /// <summary>
        /// Number of Plan records included in the Plan Loop
        /// </summary>
        public int C18 { get; private set; }

        /// <summary>
        /// Number of Plan records included in the Plan Loop
        /// </summary>
        [IgnoreSetDefault]
        public int PlanRecordCount
        {
            get { return C18; }
            set
            {
                // A count of 0 also clears the plan record. Clearing passes an empty string, which
                // does not set the count back to 1, so the two setters do not loop.
                C18 = ParseAndValidateN(value, FieldValidators.C18Validator);

                if (value == 0) PlanRecord = "";
            }
        }

        /// <summary>
        /// OPTIONAL
        /// </summary>
        public string C19 { get; private set; }

        /// <summary>
        /// OPTIONAL
        /// </summary>
        [IgnoreSetDefault]
        public string PlanRecord
        {
            get { return C19; }
            set
            {
                C19 = ParseAndValidateAN(value, FieldValidators.C19Validator);

                // Any non-blank record sets the count to 1. Blank or whitespace input leaves the
                // count as it was.
                if (!string.IsNullOrWhiteSpace(value)) PlanRecordCount = 1;
            }
        }
        #endregion

        #region QUATAVIO_D_1 SUBSCRIBER’S BIRTHDATE

        /// <summary>
        /// OPTIONAL - Subscriber’s birthdate in YYYYMMDD format
        /// </summary>
        public DateTime D01 { get; private set; }

        /// <summary>
        /// OPTIONAL - Subscriber’s birthdate in YYYYMMDD format
        /// </summary>
        [IgnoreSetDefault]
        public DateTime SubscribersBirthday
        {
            get { return D01; }
            set { D01 = ParseAndValidateQUATAVIODate(value, FieldValidators.D01Validator); }
        }
        #endregion

        #region QUATAVIO_D_2 SUBSCRIBER'S LAST NAME

        /// <summary>
        /// OPTIONAL - Subscriber's surname or last name
        /// </summary>
        public string D02 { get; private set; }

        /// <summary>
        /// OPTIONAL - Subscriber's surname or last name
        /// </summary>
        [IgnoreSetDefault]
        public string SubscribersLastName
        {
            get { return D02; }
            set { D02 = ParseAndValidateAE(value, FieldValidators.D02Validator); }
        }
        #endregion

        #region QUATAVIO_D_3 SUBSCRIBER'S FIRST NAME

        /// <summary>
        /// OPTIONAL - Subscriber’s First/Given Name
        /// </summary>
        public string D03 { get; private set; }

        /// <summary>
        /// OPTIONAL - Subscriber’s First/Given Name
        /// </summary>
        [IgnoreSetDefault]
        public string SubscribersFirstName
        {
            get { return D03; }
            set { D03 = ParseAndValidateAE(value, FieldValidators.D03Validator); }
        }
        #endregion

        #region QUATAVIO_D_4 SUBSCRIBER'S MIDDLE INITIAL

        /// <summary>
        /// OPTIONAL - Initial of the subscriber’s middle/other name
        /// </summary>
        public string D04 { get; private set; }

        /// <summary>
        /// OPTIONAL - Initial of the subscriber’s middle/other name
        /// </summary>
        [IgnoreSetDefault]
        public string SubscribersMiddleInitial
        {
            get { return D04; }
            set { D04 = ParseAndValidateAE(value, FieldValidators.D04Validator); }
        }
        #endregion

        #region QUATAVIO_D_5 SUBSCRIBER'S ADDRESS LINE 1

        /// <summary>
        /// OPTIONAL - First Line of Subscriber’s Mailing Address (including mail stop, if any)
        /// </summary>
        public string D05 { get; private set; }

        /// <summary>
        /// OPTIONAL - First Line of Subscriber’s Mailing Address (including mail stop, if any)
        /// </summary>
        [IgnoreSetDefault]
        public string SubscribersAddressLine1
        {
            get { return D05; }
            set { D05 = ParseAndValidateAEN(value, FieldValidators.D05Validator); }
        }
        #endregion

        #region QUATAVIO_D_6 SUBSCRIBER'S ADDRESS LINE 2

        /// <summary>
        /// OPTIONAL - Supplement/additional Line of Subscriber’s Mailing Address (if any)
        /// </summary>
        public string D06 { get; private set; }

        /// <summary>
        /// OPTIONAL - Supplement/additional Line of Subscriber’s Mailing Address (if any)
        /// </summary>
        [IgnoreSetDefault]
        public string SubscribersAddressLine2
        {
            get { return D06; }
            set { D06 = ParseAndValidateAEN(value, FieldValidators.D06Validator); }
        }
        #endregion

        #region QUATAVIO_D_7 SUBSCRIBER'S CITY

        /// <summary>
        /// OPTIONAL - City/Town/Village of Subscriber’s Mailing Address
        /// </summary>
        public string D07 { get; private set; }

        /// <summary>
        /// OPTIONAL - City/Town/Village of Subscriber’s Mailing Address
        /// </summary>
        [IgnoreSetDefault]
        public string SubscribersCity
        {
            get { return D07; }
            set { D07 = ParseAndValidateAEN(value, FieldValidators.D07Validator); }
        }
        #endregion

        #region QUATAVIO_D_8 SUBSCRIBER'S PROVINCE/STATE CODE

        /// <summary>
        /// OPTIONAL – Unique Province/State Code
        /// </summary>
        public string D08 { get; private set; }

        /// <summary>
        /// OPTIONAL – Unique Province/State Code
        /// </summary>
        [IgnoreSetDefault]
        public string SubscribersProvinceStateCode
        {
            get { return D08; }
            set { D08 = ParseAndValidateA(value, FieldValidators.D08Validator); }
        }
        #endregion

        #region QUATAVIO_D_9 SUBSCRIBER'S POSTAL/ZIP CODE

        /// <summary>
        /// OPTIONAL - Unique Postal/ZIP Code - Postal Code for Canada; ZIP Code For Non NANPA Countries or Defaults
        /// </summary>
        public string D09 { get; private set; }

        /// <summary>
        /// OPTIONAL - Unique Postal/ZIP Code - Postal Code for Canada; ZIP Code For Non NANPA Countries or Defaults
        /// </summary>
        [IgnoreSetDefault]
        public string SubscribersPostalZIPCode
        {
            get { return D09; }
            set { D09 = ParseAndValidateAN(value, FieldValidators.D09V4Validator); }
        }
        #endregion

        #region QUATAVIO_D_10 LANGUAGE OF THE INSURED

        /// <summary>
        /// OPTIONAL - Language of the subscriber's mailing communications
        /// </summary>
        public string D10 { get; private set; }

        /// <summary>
        /// OPTIONAL - Language of the subscriber's mailing communications
        /// </summary>
        [IgnoreSetDefault]
        public Language LanguageoftheInsured
        {
            get { return (Language) D10[0]; }
            set { D10 = ParseAndValidateA(((char) value).ToString(), FieldValidators.D10V4Validator); }
        }
        #endregion

        #region QUATAVIO_D_11 CARD SEQUENCE VERSION NUMBER

        /// <summary>
        /// OPTIONAL
        /// </summary>
        public int D11 { get; private set; }

        /// <summary>
        /// OPTIONAL
        /// </summary>
        [IgnoreSetDefault]
        public int CardSequenceVersionNumber
        {
            get { return D11; }
            set { D11 = ParseAndValidateN(value, FieldValidators.D11Validator); }
        }
        #endregion

        #region QUATAVIO_E_1 SECONDARY CARRIER UNIQUE ID NUMBER

        /// <summary>
        /// Carrier ID number of carrier providing secondary coverage
        /// </summary>
        public int E01 { get; private set; }

        /// <summary>
        /// Carrier ID number of carrier providing secondary coverage
        /// </summary>
        [IgnoreSetDefault]
        public int SecondaryCarrierUniqueIDNumber
        {
            get { return E01; }
            set { E01 = ParseAndValidateN(value, FieldValidators.E01V4Validator); }
        }
        #endregion

        #region QUATAVIO_E_2 SECONDARY POLICY/PLAN NUMBER

        /// <summary>
        /// OPTIONAL - The patient's secondary plan association as identified by the plan number in alphanumeric characters (0-9, A-Z).
        /// </summary>
        public string E02 { get; private set; }

        /// <summary>
        /// OPTIONAL - The patient's secondary plan association as identified by the plan number in alphanumeric characters (0-9, A-Z).
        /// </summary>
        [IgnoreSetDefault]
        public string SecondaryPolicyPlan
        {
            get { return E02; }
            set { E02 = ParseAndValidateAN(value, FieldValidators.E02V4Validator); }
        }
        #endregion

        #region QUATAVIO_E_3 SECONDARY PLAN SUBSCRIBER ID

        /// <summary>
        /// OPTIONAL - The unique number, as assigned by the secondary plan/carrier, and typically found
        /// on the secondary plan member’s insurance card.
        /// </summary>
        public string E03 { get; private set; }

        /// <summary>
        /// OPTIONAL - The unique number, as assigned by the secondary plan/carrier, and typically found
        /// on the secondary plan member’s insurance card.
        /// </summary>
        [IgnoreSetDefault]
        public string SecondaryPlanSubscriberID
        {
            get { return E03; }
            set { E03 = ParseAndValidateAN(value, FieldValidators.E03V4Validator); }
        }
        #endregion

        #region QUATAVIO_E_4 SECONDARY SUBSCRIBER’S BIRTHDATE

        /// <summary>
        /// OPTIONAL - Secondary subscriber’s birthdate in YYYYMMDD format
        /// </summary>
        public DateTime E04 { get; private set; }

        /// <summary>
        /// OPTIONAL - Secondary subscriber’s birthdate in YYYYMMDD format
        /// </summary>
        [IgnoreSetDefault]
        public DateTime SecondarySubscribersBirthday
        {
            get { return E04; }
            set { E04 = ParseAndValidateQUATAVIODate(value, FieldValidators.E04V4Validator); }
        }
        #endregion

        #region QUATAVIO_E_5 SECONDARY DIVISION/SECTION NUMBER

        /// <summary>
        /// OPTIONAL - Used by the receiving Carrier to indicate grouping within a plan
        /// </summary>
        public string E05 { get; private set; }

        /// <summary>
        /// OPTIONAL - Used by the receiving Carrier to indicate grouping within a plan
        /// </summary>
        [IgnoreSetDefault]
        public string SecondaryDivisionSectionNumber
        {
            get { return E05; }
            set { E05 = ParseAndValidateAN(value, FieldValidators.E05Validator); }
        }
        #endregion

        #region QUATAVIO_E_6 SECONDARY RELATIONSHIP TO SUBSCRIBER CODE

        /// <summary>
        /// Secondary relationship code
        /// </summary>
        public int E06 { get; private set; }

        /// <summary>
        /// Secondary relationship code
        /// </summary>
        [IgnoreSetDefault]
        public RelationshipCode SecondaryRelationshipCode
        {
            get { return (RelationshipCode) E06; }
            set { E06 = ParseAndValidateN((int) value, FieldValidators.E06Validator); }
        }
        #endregion

        #region QUATAVIO_E_7 SECONDARY CARD SEQUENCE VERSION NUMBER

        /// <summary>
        /// OPTIONAL
        /// </summary>
        public int E07 { get; private set; }

        /// <summary>
        /// OPTIONAL
        /// </summary>
        [IgnoreSetDefault]
        public int SecondaryCardSequenceVersionNumber
        {
            get { return E07; }
            set { E07 = ParseAndValidateN(value, FieldValidators.E07Validator); }
        }
        #endregion

        #region QUATAVIO_E_8 SECONDARY SUBSCRIBER'S LAST NAME

        /// <summary>
        /// OPTIONAL - Secondary Subscriber's surname or last name
        /// </summary>
        public string E08 { get; private set; }

        /// <summary>
        /// OPTIONAL - Secondary Subscriber's surname or last name
        /// </summary>
        [IgnoreSetDefault]
        public string SecondarySubscribersLastName
        {
            get { return E08; }
            set { E08 = ParseAndValidateAE(value, FieldValidators.E08Validator); }
        }
        #endregion

        #region QUATAVIO_E_9 SECONDARY SUBSCRIBER'S FIRST NAME

        /// <summary>
        /// OPTIONAL - Secondary Subscriber’s First Name
        /// </summary>
        public string E09 { get; private set; }

        /// <summary>
        /// OPTIONAL - Secondary Subscriber’s First Name
        /// </summary>
        [IgnoreSetDefault]
        public string SecondarySubscribersFirstName
        {
            get { return E09; }
            set { E09 = ParseAndValidateAE(value, FieldValidators.E09Validator); }
        }
        #endregion

        #region QUATAVIO_E_10 SECONDARY SUBSCRIBER'S MIDDLE INITIAL

        /// <summary>
        /// OPTIONAL - Initial of the Secondary Subscriber’s middle/other name
        /// </summary>
        public string E10 { get; private set; }

        /// <summary>
        /// OPTIONAL - Initial of the Secondary Subscriber’s middle/other name
        /// </summary>
        [IgnoreSetDefault]
        public string SecondarySubscribersMiddleInitial
        {
            get { return E10; }
            set { E10 = ParseAndValidateAE(value, FieldValidators.E10Validator); }
        }
        #endregion

        #region QUATAVIO_E_11 SECONDARY SUBSCRIBER'S ADDRESS LINE 1

        /// <summary>
        /// OPTIONAL - First Line of the Secondary Subscriber's Mailing Address (including mail stop, if any)
        /// </summary>
        public string E11 { get; private set; }

        /// <summary>
        /// OPTIONAL - First Line of the Secondary Subscriber's Mailing Address (including mail stop, if any)
        /// </summary>
        [IgnoreSetDefault]
        public string SecondarySubscribersAddressLine1
        {
            get { return E11; }
            set { E11 = ParseAndValidateAEN(value, FieldValidators.E11Validator); }
        }
        #endregion

        #region QUATAVIO_E_12 SECONDARY SUBSCRIBER'S ADDRESS LINE 2

        /// <summary>
        /// OPTIONAL - Supplement/additional Line of the Secondary Subscriber's Mailing Address, if any
        /// </summary>
        public string E12 { get; private set; }

        /// <summary>
        /// OPTIONAL - Supplement/additional Line of the Secondary Subscriber's Mailing Address, if any
        /// </summary>
        [IgnoreSetDefault]
        public string SecondarySubscribersAddressLine2
        {
            get { return E12; }
            set { E12 = ParseAndValidateAEN(value, FieldValidators.E12Validator); }
        }
        #endregion

        #region QUATAVIO_E_13 SECONDARY SUBSCRIBER'S CITY

        /// <summary>
        /// OPTIONAL - City/Town/Village of the Secondary Subscriber’s Mailing Address
        /// </summary>
        public string E13 { get; private set; }

        /// <summary>
        /// OPTIONAL - City/Town/Village of the Secondary Subscriber’s Mailing Address
        /// </summary>
        [IgnoreSetDefault]
        public string SecondarySubscribersCity
        {
            get { return E13; }
            set { E13 = ParseAndValidateAEN(value, FieldValidators.E13Validator); }
        }
        #endregion

        #region QUATAVIO_E_14 SECONDARY SUBSCRIBER'S PROVINCE/STATE CODE

        /// <summary>
        /// OPTIONAL – Unique Province/State Code
        /// </summary>
        public string E14 { get; private set; }

        /// <summary>
        /// OPTIONAL – Unique Province/State Code
        /// </summary>
        [IgnoreSetDefault]
        public string SecondarySubscribersProvinceStateCode
        {
            get { return E14; }
            set { E14 = ParseAndValidateA(value, FieldValidators.E14Validator); }
        }
        #endregion

        #region QUATAVIO_E_15 SECONDARY SUBSCRIBER'S POSTAL/ZIP CODE

        /// <summary>
        /// OPTIONAL – Unique Postal/ZIP Code - Postal Code for Canada; ZIP Code For Non NANPA Countries or Defaults
        /// </summary>
        public string E15 { get; private set; }

        /// <summary>
        /// OPTIONAL – Unique Postal/ZIP Code - Postal Code for Canada; ZIP Code For Non NANPA Countries or Defaults
        /// </summary>
        [IgnoreSetDefault]
        public string SecondarySubscribersPostalZIPCode
        {
            get { return E15; }
            set { E15 = ParseAndValidateAN(value, FieldValidators.E15Validator); }
        }
        #endregion

        #region  QUATAVIO_E_16 SECONDARY LANGUAGE OF INSURED

        /// <summary>
        /// OPTIONAL - Language of the secondary subscriber's mailing communications
        /// </summary>
        public string E16 { get; private set; }

        /// <summary>
        /// OPTIONAL - Language of the secondary subscriber's mailing communications
        /// </summary>
        [IgnoreSetDefault]
        public Language SecondaryLanguage
        {
            get { return (Language) E16[0]; }
            set { E16 = ParseAndValidateA(((char) value).ToString(), FieldValidators.E16Validator); }
        }
        #endregion

        #region QUATAVIO_E_17 SECONDARY DEPENDANT CODE

        /// <summary>
        /// OPTIONAL - uniquely identifies the patient’s chronological ordinal number in family
        /// preference of the secondary policy. Not required if E06 is 1 (self)
        /// </summary>
        public int E17 { get; private set; }

        /// <summary>
        /// OPTIONAL - uniquely identifies the patient’s chronological ordinal number in family
        /// preference of the secondary policy. Not required if E06 is 1 (self)
        /// </summary>
        [IgnoreSetDefault]
        public int SecondaryDependantCode
        {
            get { return E17; }
            set { E17 = ParseAndValidateN(value, FieldValidators.E17Validator); }
        }
        #endregion

        #region QUATAVIO_E_18 SECONDARY COVERAGE FLAG

        /// <summary>
        /// YES - "Y", NO - "N", OTHER - "O"
        /// </summary>
        public string E18 { get; private set; }

        /// <summary>
        /// YES - "Y", NO - "N", OTHER - "O"
        /// </summary>
        [IgnoreSetDefault]
        public SecondaryCoverageFlag SecondaryCoverageFlag
        {
            get { return (SecondaryCoverageFlag) E18[0]; }
            set { E18 = ParseAndValidateA(((char) value).ToString(), FieldValidators.E18Validator); }
        }
        #endregion

        #region QUATAVIO_E_19 SECONDARY CARRIER TRANSACTION COUNTER

        /// <summary>
        /// OPTIONAL - Not stored/used by CDAnet, repeated back in coordination of benefit messages
        /// </summary>
        public int E19 { get; private set; }

        /// <summary>
        /// OPTIONAL - Not stored/used by CDAnet, repeated back in coordination of benefit messages
        /// </summary>
        [IgnoreSetDefault]
        public int SecondaryCarrierTransactionCounter
        {
            get { return E19; }
            set { E19 = ParseAndValidateN(value, FieldValidators.E19Validator); }
        }
        #endregion

        #region QUATAVIO_E_20 SECONDARY RECORD COUNT

        /// <summary>
        /// Number of Secondary records included in the Secondary Record Loop
        /// </summary>
        public int E20 { get; private set; }

        /// <summary>
        /// Number of Secondary records included in the Secondary Record Loop
        /// </summary>
        [IgnoreSetDefault]
        public int SecondaryRecordCount
        {
            get { return E20; }
            set { E20 = ParseAndValidateN(value, FieldValidators.E20Validator); }
        }
        #endregion

        #region QUATAVIO_F_1 PAYEE CODE V4

        /// <summary>
        /// START OF QUATAVIO_F CLAIM INFORMATION
        /// Flag denoting who to issue payment benefits to
        /// </summary>
        public int F01 { get; private set; }

        /// <summary>
        /// Flag denoting who to issue payment benefits to
        /// </summary>
        [IgnoreSetDefault]
        public PayeeCodeV4 PayeeCode
        {
            get { return (PayeeCodeV4) F01; }
            set { F01 = ParseAndValidateN((int) value, FieldValidators.F01V4Validator); }
        }
        #endregion

        #region QUATAVIO_F_2 ACCIDENT DATE

        /// <summary>
        /// null if not accident related
        /// </summary>
        public DateTime F02 { get; private set; }

        /// <summary>
        /// null if not accident related
        /// </summary>
        [IgnoreSetDefault]
        public DateTime AccidentDate
        {
            get { return F02; }
            set { F02 = ParseAndValidateQUATAVIODate(value, FieldValidators.F02Validator); }
        }
        #endregion

        #region QUATAVIO_F_3 PREDETERMINATION NUMBER

        /// <summary>
        /// The number supplied by a carrier for a proposed future Claim that is not identical to the Claim Number.
        /// This number may be supplied by the carrier prior to receiving a claim via D0190 Treatment Plan Estimate
        /// Sent (blank when not a pre-determination)
        /// </summary>
        public string F03 { get; private set; }

        /// <summary>
        /// The number supplied by a carrier for a proposed future Claim that is not identical to the Claim Number.
        /// This number may be supplied by the carrier prior to receiving a claim via D0190 Treatment Plan Estimate
        /// Sent (blank when not a pre-determination)
        /// </summary>
        [IgnoreSetDefault]
        public string PredeterminationNumber
        {
            get { return F03; }
            set { F03 = ParseAndValidateAN(value, FieldValidators.F03Validator); }
        }
        #endregion

        #region QUATAVIO_F_15 IS THIS AN INITIAL PLACEMENT (MAXILLARY)

        /// <summary>
        /// Flag denoting whether claim is to be used for maxillary teeth for initial placement of Denture, Crown or Bridge
        /// </summary>
        public string F15 { get; private set; }

        /// <summary>
        /// Flag denoting whether claim is to be used for maxillary teeth for initial placement of Denture, Crown or Bridge
        /// </summary>
        [IgnoreSetDefault]
        public IsThisAnInitialPlacementV4 IsthisanInitialPlacementUpper
        {
            get { return (IsThisAnInitialPlacementV4) F15[0]; }
            set { F15 = ParseAndValidateA(((char) value).ToString(), FieldValidators.F15V4Validator); }
        }
        #endregion

        #region QUATAVIO_F_4 DATE OF MAXILLARY INITIAL PLACEMENT

        /// <summary>
        /// Required when maxillary tooth replacement is an INITIAL PLACEMENT.
        /// </summary>
        public DateTime F04 { get; private set; }

        /// <summary>
        /// Required when maxillary tooth replacement is an INITIAL PLACEMENT.
        /// </summary>
        [IgnoreSetDefault]
        public DateTime DateofInitialPlacementUpper
        {
            get { return F04; }
            set { F04 = ParseAndValidateQUATAVIODate(value, FieldValidators.F04Validator); }
        }
        #endregion

        #region QUATAVIO_F_18 IS THIS AN INITIAL PLACEMENT (MANDIBULAR)

        /// <summary>
        /// Flag denoting whether claim is to be used for mandibular teeth for initial placement of Denture, Crown or Bridge
        /// </summary>
        public string F18 { get; private set; }

        /// <summary>
        /// Flag denoting whether claim is to be used for mandibular teeth for initial placement of Denture, Crown or Bridge
        /// </summary>
        [IgnoreSetDefault]
        public IsThisAnInitialPlacementV4 IsthisanInitialPlacementLower
        {
            get { return (IsThisAnInitialPlacementV4) F18[0]; }
            set { F18 = ParseAndValidateA(((char) value).ToString(), FieldValidators.F18Validator); }
        }
        #endregion

        #region QUATAVIO_F_19 DATE OF MANDIBULAR INITIAL PLACEMENT

        /// <summary>
        /// Required when mandibular tooth replacement is an INITIAL PLACEMENT.
        /// </summary>
        public DateTime F19 { get; private set; }

        /// <summary>
        /// Required when mandibular tooth replacement is an INITIAL PLACEMENT.
        /// </summary>
        [IgnoreSetDefault]
        public DateTime DateofInitialPlacementLower
        {
            get { return F19; }
            set { F19 = ParseAndValidateQUATAVIODate(value, FieldValidators.F19Validator); }
        }
        #endregion

        #region QUATAVIO_F_5 TREATMENT REQUIRED FOR ORTHODONTIC PURPOSES V4

        /// <summary>
        /// Flag denoting whether treatment was for orthodontic purposes
        /// </summary>
        public string F05 { get; private set; }

        /// <summary>
        /// Flag denoting whether treatment was for orthodontic purposes
        /// </summary>
        [IgnoreSetDefault]
        public TreatmentRequiredForOrthodonticPurposesV4 TreatmentRequiredfororthodonticpurposes
        {
            get { return (TreatmentRequiredForOrthodonticPurposesV4) F05[0]; }
            set { F05 = ParseAndValidateA(((char) value).ToString(), FieldValidators.F05Validator); }
        }
        #endregion

        #region QUATAVIO_F_6 NUMBER OF PROCEDURES PERFORMED

        /// <summary>
        /// Indicates how many procedures are to follow in the Procedure Group Loop
        /// </summary>
        public int F06 { get; private set; }

        /// <summary>
        /// Indicates how many procedures are to follow in the Procedure Group Loop
        /// </summary>
        [IgnoreSetDefault]
        public int NumberofProceduresPerformed
        {
            get { return F06; }
            set { F06 = ParseAndValidateN(value, FieldValidators.F06Validator); }
        }
        #endregion

        #region QUATAVIO_F_20 MAXILLARY PROSTHESIS MATERIAL

        /// <summary>
        /// Material of which teeth are to be replaced in Maxillary tooth replacement prosthesis
        /// </summary>
        public int F20 { get; private set; }

        /// <summary>
        /// Material of which teeth are to be replaced in Maxillary tooth replacement prosthesis
        /// </summary>
        [IgnoreSetDefault]
        public ProsthesisMaterial MaxillaryProsthesisMaterial
        {
            get { return (ProsthesisMaterial) F20; }
            set { F20 = ParseAndValidateN((int) value, FieldValidators.F20Validator); }
        }
        #endregion

        #region QUATAVIO_F_21 MANDIBULAR PROSTHESIS MATERIAL

        /// <summary>
        /// Material of which teeth are to be replaced in Mandibular tooth replacement prosthesis
        /// </summary>
        public int F21 { get; private set; }

        /// <summary>
        /// Material of which teeth are to be replaced in Mandibular tooth replacement prosthesis
        /// </summary>
        [IgnoreSetDefault]
        public ProsthesisMaterial MandibularProsthesisMaterial
        {
            get { return (ProsthesisMaterial) F21; }
            set { F21 = ParseAndValidateN((int) value, FieldValidators.F21Validator); }
        }
        #endregion

        #region QUATAVIO_F_22 NUMBER OF EXTRACTED TEETH

        /// <summary>
        /// Indicates how many extracted Teeth are to follow in the EXTRACTED_TOOTH_REASON_LOOP.
        /// </summary>
        public int F22 { get; private set; }

        /// <summary>
        /// Indicates how many extracted Teeth are to follow in the EXTRACTED_TOOTH_REASON_LOOP.
        /// </summary>
        [IgnoreSetDefault]
        public int ExtractedTeethCount
        {
            get { return F22; }
            set { F22 = ParseAndValidateN(value, FieldValidators.F22Validator); }
        }

        #endregion

        #region PROCEDURE LOOP

        /// <summary>
        /// The list is private so that changes go through the add and remove methods, which keep
        /// F06 and the message length in step.
        /// </summary>
        private List<Procedures> _Procedures { get; set; } = new List<Procedures>();

        /// <summary>
        /// Get read-only collection of procedures
        /// </summary>
        [IgnoreSetDefault]
        public ReadOnlyCollection<Procedures> Procedures => _Procedures.AsReadOnly();
        #endregion

        #region EXTRACTED TEETHS LOIOP

        private List<ExtractedTeeth> _ExtractedTeeths { get; set; } = new List<ExtractedTeeth>();

        /// <summary>
        /// Get read-only collection of extracted teeths
        /// </summary>
        [IgnoreSetDefault]
        public ReadOnlyCollection<ExtractedTeeth> ExtractedTeeths => _ExtractedTeeths.AsReadOnly();
        #endregion

        #region LoadMessage
        /// <summary>
        /// Load input message
        /// </summary>
        /// <param name="payload">Raw data without length and null byte</param>
        public override void LoadMessage(string payload)
        {
            // Both loops are emptied before parsing. LoadMessage appends to them, so reloading the
            // same instance would otherwise add a second copy of every procedure and tooth.
            _Procedures.Clear();
            _ExtractedTeeths.Clear();
            // The base class parses the shared header fields first. This method then reads the
            // claim-specific fields at their absolute offsets in the same payload.
            base.LoadMessage(payload);

            // Fields are assigned straight to their backing properties instead of through the
            // typed setters. This keeps each setter's side effects, such as PlanRecordCount and
            // PlanRecord updating each other, from firing during parsing. The numbers in the
            // trailing comments are the standard's one-based positions; the code offsets are
            // zero-based.
            A06 = ParseAndValidateAN(payload, 28, FieldValidators.A06Validator); // QUATAVIO_A_6 (14)
            A10 = ParseAndValidateN(payload, 31, FieldValidators.A10Validator); // QUATAVIO_A_10 (17)
            A07 = ParseAndValidateN(payload, 32, FieldValidators.A07V4Validator); // QUATAVIO_A_7 (18-22)
            A08 = ParseAndValidateAN(payload, 37, FieldValidators.A08V4Validator); // QUATAVIO_A_8 (23)
            A09 = ParseAndValidateN(payload, 38, FieldValidators.A09Validator); // QUATAVIO_A_9 (24-28)
            B01 = ParseAndValidateAN(payload, 43, FieldValidators.B01Validator); // QUATAVIO_B_1 (29-37)
            B02 = ParseAndValidateAN(payload, 52, FieldValidators.B02Validator); // QUATAVIO_B_2 (38-41)
            B03 = ParseAndValidateAN(payload, 56, FieldValidators.B03Validator); // QUATAVIO_B_3 (42-50)
            B04 = ParseAndValidateAN(payload, 65, FieldValidators.B04Validator); // QUATAVIO_B_4 (51-54)
            B05 = ParseAndValidateAN(payload, 69, FieldValidators.B05Validator); // QUATAVIO_B_5 (55-64)
            B06 = ParseAndValidateN(payload, 79, FieldValidators.B06Validator); // QUATAVIO_B_6 (65-66)

            C01 = ParseAndValidateAN(payload, 81, FieldValidators.C01V4Validator); // QUATAVIO_C_1 (67-78)
            C11 = ParseAndValidateAN(payload, 93, FieldValidators.C11Validator); // QUATAVIO_C_11 (79-88)
            C02 = ParseAndValidateAN(payload, 103, FieldValidators.C02V4Validator); // QUATAVIO_C_2 (89-100)
            C17 = ParseAndValidateN(payload, 115, FieldValidators.C17Validator); // QUATAVIO_C_17 (101-102)
            C03 = ParseAndValidateN(payload, 117, FieldValidators.C03Validator); // QUATAVIO_C_3 (103)
            C04 = ParseAndValidateA(payload, 118, FieldValidators.C04Validator); // QUATAVIO_C_4 (104)
            C05 = ParseAndValidateQUATAVIODate(payload, 119, FieldValidators.C05Validator); // QUATAVIO_C_5 (105-112)
            C06 = ParseAndValidateAE(payload, 127, FieldValidators.C06Validator); // QUATAVIO_C_6 (113-137)
            C07 = ParseAndValidateAE(payload, 152, FieldValidators.C07Validator); // QUATAVIO_C_7 (138-152)
            C08 = ParseAndValidateAE(payload, 167, FieldValidators.C08Validator); // QUATAVIO_C_8 (153)
            C09 = ParseAndValidateN(payload, 168, FieldValidators.C09V4Validator); // QUATAVIO_C_9 (154)
            C10 = ParseAndValidateAEN(payload, 169, FieldValidators.C10Validator); // QUATAVIO_C_10 (155-179)
            C12 = ParseAndValidateA(payload, 194, FieldValidators.C12Validator); // QUATAVIO_C_12 (180)
            C18 = ParseAndValidateN(payload, 195, FieldValidators.C18Validator); // QUATAVIO_C_18 (181)

            D01 = ParseAndValidateQUATAVIODate(payload, 196, FieldValidators.D01Validator); // QUATAVIO_D_1 (182-189)
            D02 = ParseAndValidateAE(payload, 204, FieldValidators.D02Validator); // QUATAVIO_D_2 (190-214)
            D03 = ParseAndValidateAE(payload, 229, FieldValidators.D03Validator); // QUATAVIO_D_3 (215-229)
            D04 = ParseAndValidateAE(payload, 244, FieldValidators.D04Validator); // QUATAVIO_D_4 (230)
            D05 = ParseAndValidateAEN(payload, 245, FieldValidators.D05Validator); // QUATAVIO_D_5 (231-260)
            D06 = ParseAndValidateAEN(payload, 275, FieldValidators.D06Validator); // QUATAVIO_D_6 (261-290)
            D07 = ParseAndValidateAEN(payload, 305, FieldValidators.D07Validator); // QUATAVIO_D_7 (291-310)
            D08 = ParseAndValidateA(payload, 325, FieldValidators.D08Validator); // QUATAVIO_D_8 (311-312)
            D09 = ParseAndValidateAN(payload, 327, FieldValidators.D09V4Validator); // QUATAVIO_D_9 (313-321)
            D10 = ParseAndValidateA(payload, 336, FieldValidators.D10V4Validator); // QUATAVIO_D_10 (322)
            D11 = ParseAndValidateN(payload, 337, FieldValidators.D11Validator); // QUATAVIO_D_11 (323-324)

            E18 = ParseAndValidateA(payload, 339, FieldValidators.E18Validator); // QUATAVIO_E_18 (325)
            E20 = ParseAndValidateN(payload, 340, FieldValidators.E20Validator); // QUATAVIO_E_20 (326)

            // E18 and E20 must agree. "Y" or "O" require exactly one secondary record, and "N"
            // requires none. A mismatch is recorded against E18 at line 0, and parsing continues.
            if (E18 == "Y" || E18 == "O")
            {
                // "O" is handled the same as "Y": a secondary record is required.
                if (E20!= 1)
                {
                    AddValidationError(0, FieldValidators.E18Validator.ErrorCode,
                        FieldValidators.E18Validator.FieldCode, E18);
                }
            }
            if (E18 == "N")
            {

                if (E20 != 0)
                {
                    AddValidationError(0, FieldValidators.E18Validator.ErrorCode,
                        FieldValidators.E18Validator.FieldCode, E18);
                }
            }

            F06 = ParseAndValidateN(payload, 341, FieldValidators.F06Validator); // QUATAVIO_F_6 (327-328)
            F22 = ParseAndValidateN(payload, 342, FieldValidators.F22Validator); // QUATAVIO_F_22 (329-330)

            // The fixed general section ends at offset 344, which is the total width of A01
            // through F22 as written by ToString. The optional secondary block and the F section
            // start here. Any change to a field width above this point must be carried into this
            // value and into every literal offset in this method.
            var eOffset = 344;

            // The secondary block is read only when E20 is 1, matching ToString, which writes it
            // only in that case. E18 alone does not decide this here.
            if (E20 == 1)
            {
                E19 = ParseAndValidateN(payload, 344, FieldValidators.E19Validator); // QUATAVIO_E_19 (335-340)
                E01 = ParseAndValidateN(payload, 350, FieldValidators.E01V4Validator); // QUATAVIO_E_1 (341-346)
                E02 = ParseAndValidateAN(payload, 356, FieldValidators.E02V4Validator); // QUATAVIO_E_2 (347-358)
                E05 = ParseAndValidateAN(payload, 368, FieldValidators.E05Validator); // QUATAVIO_E_5 (359-368)
                E03 = ParseAndValidateAN(payload, 378, FieldValidators.E03V4Validator); // QUATAVIO_E_3 (369-380)
                E17 = ParseAndValidateN(payload, 390, FieldValidators.E17Validator); // QUATAVIO_E_17 (381-382)
                E06 = ParseAndValidateN(payload, 392, FieldValidators.E06Validator); // QUATAVIO_E_6 (383)
                E04 = ParseAndValidateQUATAVIODate(payload, 393, FieldValidators.E04V4Validator); // QUATAVIO_E_4 (384-391)
                E08 = ParseAndValidateAE(payload, 401, FieldValidators.E08Validator); // QUATAVIO_E_8 (392-416)
                E09 = ParseAndValidateAE(payload, 426, FieldValidators.E09Validator); // QUATAVIO_E_9 (417-431)
                E10 = ParseAndValidateAE(payload, 441, FieldValidators.E10Validator); // QUATAVIO_E_10 (432)
                E11 = ParseAndValidateAEN(payload, 442, FieldValidators.E11Validator); // QUATAVIO_E_11 (433-462)
                E12 = ParseAndValidateAEN(payload, 472, FieldValidators.E12Validator); // QUATAVIO_E_12 (463-492)
                E13 = ParseAndValidateAEN(payload, 502, FieldValidators.E13Validator); // QUATAVIO_E_13 (493-512)
                E14 = ParseAndValidateA(payload, 522, FieldValidators.E14Validator); // QUATAVIO_E_14 (513-514)
                E15 = ParseAndValidateAN(payload, 524, FieldValidators.E15Validator); // QUATAVIO_E_15 (515-523)
                E16 = ParseAndValidateA(payload, 533, FieldValidators.E16Validator); // QUATAVIO_E_16 (524)
                E07 = ParseAndValidateN(payload, 534, FieldValidators.E07Validator); // QUATAVIO_E_7 (525-526)

                // The secondary block is 192 characters wide when present:
                // 6+6+12+10+12+2+1+8+25+15+1+30+30+20+2+9+1+2 for E19, E01, E02, E05, E03, E17,
                // E06, E04, E08 through E16 and E07. The F section therefore starts at 536 instead
                // of 344.
                eOffset = eOffset + 192;
            }

            F01 = ParseAndValidateN(payload, eOffset, FieldValidators.F01V4Validator); // QUATAVIO_F_1 (331)
            F02 = ParseAndValidateQUATAVIODate(payload, eOffset+1, FieldValidators.F02Validator); // QUATAVIO_F_2 (332-339)
            F03 = ParseAndValidateAN(payload, eOffset+9, FieldValidators.F03Validator); // QUATAVIO_F_3 (340-353)
            F15 = ParseAndValidateA(payload, eOffset+23, FieldValidators.F15V4Validator); // QUATAVIO_F_15 (354)
            F04 = ParseAndValidateQUATAVIODate(payload, eOffset+24, FieldValidators.F04Validator); // QUATAVIO_F_4 (355-362)
            F18 = ParseAndValidateA(payload, eOffset+32, FieldValidators.F18Validator); // QUATAVIO_F_18 (363)
            F19 = ParseAndValidateQUATAVIODate(payload, eOffset+33, FieldValidators.F19Validator); // QUATAVIO_F_19 (364-371)
            F05 = ParseAndValidateA(payload, eOffset+41, FieldValidators.F05Validator); // QUATAVIO_F_5 (372-373)
            F20 = ParseAndValidateN(payload, eOffset+42, FieldValidators.F20Validator); // QUATAVIO_F_20 (374)
            F21 = ParseAndValidateN(payload, eOffset+43, FieldValidators.F21Validator); // QUATAVIO_F_21 (375)

            // TOOTH REASON LOOP - 10 * F22
            eOffset = eOffset + 44;
            // Each extracted tooth is 10 characters: a 2-digit tooth number followed by an
            // 8-character date. F22 must already be parsed before this loop, because it sets how
            // many entries to read.
            for (int j = 1; j <= F22; j++)
            {
                _ExtractedTeeths.Add(new ExtractedTeeth(A03, A04)
                {
                    F23 = ParseAndValidateN(payload, eOffset, FieldValidators.F23Validator),
                    F24 = ParseAndValidateQUATAVIODate(payload, eOffset+2, FieldValidators.F24Validator)
                });
                eOffset = eOffset + 10;
            }

            // PROCEDURE LOOP - 56 * F06
            for (int j = 1; j <= F06; j++)
            {
                var p = new Procedures(A03, A04)
                {
                    F07 = ParseAndValidateN(payload, eOffset, FieldValidators.F07Validator, j), // QUATAVIO_F_7 (X-X)
                    F08 = ParseAndValidateAN(payload, eOffset+1, FieldValidators.F08V4Validator, j), // QUATAVIO_F_8 (X-X)
                    F09 = ParseAndValidateQUATAVIODate(payload, eOffset+6, FieldValidators.F09Validator, j), // QUATAVIO_F_9 (X-X)
                    F10 = ParseAndValidateN(payload, eOffset+14, FieldValidators.F10Validator, j), // QUATAVIO_F_10 (X-X)
                    F11 = ParseAndValidateA(payload, eOffset+16, FieldValidators.F11Validator, j), // QUATAVIO_F_11 (X-X)
                    F12 = ParseAndValidateD(payload, eOffset+21, FieldValidators.F12Validator, j), // QUATAVIO_F_12 (X-X)
                    F34 = ParseAndValidateAN(payload, eOffset+27, FieldValidators.F34Validator, j), // QUATAVIO_F_34 (X-X)
                    F13 = ParseAndValidateD(payload, eOffset+32, FieldValidators.F13Validator, j), // QUATAVIO_F_13 (X-X)
                    F35 = ParseAndValidateAN(payload, eOffset+38, FieldValidators.F35Validator, j), // QUATAVIO_F_35 (X-X)
                    F36 = ParseAndValidateD(payload, eOffset+43, FieldValidators.F36Validator, j), // QUATAVIO_F_36 (X-X)
                    F16 = ParseAndValidateA(payload, eOffset+49, FieldValidators.F16Validator, j), // QUATAVIO_F_16 (X-X)
                    F17 = ParseAndValidateN(payload, eOffset+54, FieldValidators.F17Validator, j), // QUATAVIO_F_17 (X-X)
                };

                // Procedures dated after today are flagged with error 74. Procedures dated more
                // than one year before today are flagged with error 75. Both are recorded as
                // validation errors; the procedure is still added.
                if (p.DateofService > DateTime.Today)
                {
                    AddValidationError(p.ProcedureLineNumber, 74, "F09", p.DateofService.ToQUATAVIODate());
                }

                if (p.DateofService < DateTime.Today.AddYears(-1))
                {
                    AddValidationError(p.ProcedureLineNumber, 75, "F09", p.DateofService.ToQUATAVIODate());
                }

                _Procedures.Add(p);
                eOffset = eOffset + 56;
            }

            // The plan record sits after the last procedure, so it can only be located once both
            // loops have advanced eOffset. It is present only when C18 is 1.
            if (C18 == 1 )
            {
                C19 = ParseAndValidateAN(payload, eOffset, FieldValidators.C19Validator); // QUATAVIO_C_19 (X-X)
            }

            // C02 is read again from its fixed offset 103 when there is no plan record, or when
            // the plan record is blank.
            if (C18 == 0 || (C18 == 1 && C19!= null && C19.Trim().Length == 0))
            {
                C02 = ParseAndValidateAN(payload, 103, FieldValidators.C02V4Validator); // QUATAVIO_C_2 (89-100)
            }
        }
        #endregion


        #region Validate
        /// <summary>
        /// <para>Do external validations before output message</para>
        /// <para>Call from QUATAVIOTransaction (Optional, QUATAVIOTransaction will call this validation)</para>
        /// <para>Call from GetAndValidateXmlTransactionOutput (Optional, QUATAVIOTransaction will call this validation)</para>
        /// </summary>
        public override void Validate()
        {
            base.Validate();

            // When a secondary record is present, its subscriber birthdate is required. The unset
            // value DateTime.MinValue is reported as error 30.
            if (E20 == 1 && E04 == DateTime.MinValue)
            {
                AddValidationError(0, 30, "E04", E04.ToQUATAVIODate());
            }


            // When F15 is "N", F04 must be set and must not be in the future; otherwise error 91
            // is not used here, but error 39 is raised for F04.
            if (F15 == "N")
            {
                if (F04 == DateTime.MinValue || F04 > DateTime.Now)
                {
                    AddValidationError(0, 39, "F04", F04.ToQUATAVIODate());
                }
            }

            // The lower arch follows the same rule: when F18 is "N", F19 must be set and not in
            // the future, or error 91 is reported.
            if (F18 == "N")
            {
                if (F19 == DateTime.MinValue || F19 > DateTime.Now)
                {
                    AddValidationError(0, 91, "F19", F19.ToQUATAVIODate());
                }
            }

            // A claim must carry between 1 and 7 procedures. An empty procedure list fails here
            // with error 34.
            if (F06 < 1 || F06 > 7)
            {
                AddValidationError(0, 34, "F06", F06.ToString());
            }

            // Only future service dates are checked here. Errors are reported against each
            // procedure's F07 line number.
            foreach (Procedures itm in _Procedures)
            {
                if (itm.F09 > DateTime.Now)
                {
                    AddValidationError(itm.F07, 74, "F09", itm.F09.ToQUATAVIODate());
                }
            }
        }
        #endregion

        #region ToString
        public override string ToString()
        {
            StringBuilder msg = new StringBuilder();
            // The fields are written in wire order, each padded to its fixed width. This order and
            // these widths must stay in step with the offsets used in LoadMessage. "*****"
            // reserves the five characters for A07, which are patched once the total length is
            // known.
            var claimGeneral = $"{OutputAN(A01, 12)}{OutputN(A02, 6)}{OutputAN(A03, 2)}{OutputAN(A04, 2)}{OutputN(A05, 6)}{OutputAN(A06, 3)}{OutputN(A10, 1)}{OutputTempMsgLength("*****", 5)}{OutputAN(A08, 1)}{OutputN(A09, 5)}{OutputAN(B01, 9)}{OutputAN(B02, 4)}{OutputAN(B03, 9)}{OutputAN(B04, 4)}{OutputAN(B05, 10)}{OutputN(B06, 2)}{OutputAN(C01, 12)}{OutputAN(C11, 10)}{OutputAN(C02, 12)}{OutputN(C17, 2)}{OutputN(C03, 1)}{OutputA(C04, 1)}{OutputQUATAVIODate(C05, 8, false)}{OutputAE(C06, 25)}{OutputAE(C07, 15)}{OutputAE(C08, 1)}{OutputN(C09, 1)}{OutputAEN(C10, 25)}{OutputA(C12, 1)}{OutputN(C18, 1)}{OutputQUATAVIODate(D01, 8, false)}{OutputAE(D02, 25)}{OutputAE(D03, 15)}{OutputAE(D04, 1)}{OutputAEN(D05, 30)}{OutputAEN(D06, 30)}{OutputAEN(D07, 20)}{OutputA(D08, 2)}{OutputAN(D09, 9)}{OutputA(D10, 1)}{OutputN(D11, 2)}{OutputA(E18, 1)}{OutputN(E20, 1)}{OutputN(F06, 1)}{OutputN(F22, 2)}";
            var claimCob = ""; // QUATAVIO_E_1 to QUATAVIO-E_20 optional BUT null if QUATAVIO_E_18 is N
            // The secondary block is written only when E20 is 1. Otherwise it takes up no
            // characters, and the F section directly follows F22.
            if (E20 == 1)
            {
                claimCob = $"{OutputN(E19, 6)}{OutputN(E01, 6)}{OutputAN(E02, 12)}{OutputAN(E05, 10)}{OutputAN(E03, 12)}{OutputN(E17, 2)}{OutputN(E06, 1)}{OutputQUATAVIODate(E04, 8, false)}{OutputAE(E08, 25)}{OutputAE(E09, 15)}{OutputAE(E10, 1)}{OutputAEN(E11, 30)}{OutputAEN(E12, 30)}{OutputAEN(E13, 20)}{OutputA(E14, 2)}{OutputAN(E15, 9)}{OutputA(E16, 1)}{OutputN(E07, 2)}";
            }
            var claimF = $"{OutputN(F01, 1)}{OutputQUATAVIODate(F02, 8, false)}{OutputAN(F03, 14)}{OutputA(F15, 1)}{OutputQUATAVIODate(F04, 8, false)}{OutputA(F18, 1)}{OutputQUATAVIODate(F19, 8, false)}{OutputA(F05, 1)}{OutputN(F20, 1)}{OutputN(F21, 1)}";

            var extractedTeethLoop = string.Empty;
            // Extracted teeth are written before procedures. The receiver reads them in this
            // order, and LoadMessage expects the same order.
            foreach (var tooth in _ExtractedTeeths)
            {
                extractedTeethLoop += $"{OutputN(tooth.F23, 2)}{OutputQUATAVIODate(tooth.F24, 8, false)}";
            }

            var procedureLoop = string.Empty;
            foreach (var proc in _Procedures)
            {
                procedureLoop += $"{OutputN(proc.F07, 1)}{OutputAN(proc.F08, 5)}{OutputQUATAVIODate(proc.F09, 8, false)}{OutputN(proc.F10, 2)}{OutputA(proc.F11, 5)}{OutputD(proc.F12, 6, false)}{OutputAN(proc.F34, 5)}{OutputD(proc.F13, 6, false)}{OutputAN(proc.F35, 5)}{OutputD(proc.F36, 6, false)}{OutputA(proc.F16, 5)}{OutputN(proc.F17, 2)}";
            }

            var planInfo = string.Empty;
            // The 30-character plan record is appended only when C18 is 1. It is always the last
            // section of the message.
            if (C18 == 1)
            {
                planInfo = $"{OutputAN(C19, 30)}";
            }

            msg.Append(claimGeneral);
            msg.Append(claimCob);
            msg.Append(claimF);
            msg.Append(extractedTeethLoop);
            msg.Append(procedureLoop);
            msg.Append(planInfo);

            var length = msg.Length;
            // The message length is only known once every section is joined, so the five-character
            // placeholder written after A10 is swapped in place. It starts at offset 32, because
            // A01 through A10 take 12+6+2+2+6+3+1 = 32 characters. The count covers the whole
            // payload, including the header and the placeholder itself. For example, a claim with
            // no secondary record, no extracted teeth, one procedure and no plan record is
            // 344+44+56 = 444 characters long and carries "00444".
            msg = msg.Replace("*****", OutputN(length, 5), 32, 5);

            return msg.ToString();
        }


        #endregion



        #region GetParsedVersion
        /// <summary>
        /// Get parsed interpretation of message payload
        /// </summary>
        /// <param name="language">Language to use for output (English or French)</param>
        /// <param name="includeHeaderFooter">Include an informative message at the top (optional)</param>
        /// <returns>Human-readable language that explains coded fields</returns>
        public override string GetParsedVersion(Language language, bool includeHeaderFooter = true)
        {

            var msg = new StringBuilder();

            // The header and footer are optional so that the parsed text can be embedded in a
            // larger report.
            if (includeHeaderFooter) msg.Append(CodeDictionary.GetParsedVersionHeader(language));

            msg.Append(CodeDictionary.GetParsingInfo("A01", language) + OutputAN(A01, 12));
            msg.Append(CodeDictionary.GetParsingInfo("A02", language) + OutputN(A02, 6));
            msg.Append(CodeDictionary.GetParsingInfo("A03", language) + OutputAN(A03, 2));
            msg.Append(CodeDictionary.GetParsingInfo("A04", language) + OutputAN(A04, 2));
            msg.Append(CodeDictionary.GetParsingInfo("A05", language) + OutputN(A05, 6));
            msg.Append(CodeDictionary.GetParsingInfo("A06", language) + OutputAN(A06, 3));
            msg.Append(CodeDictionary.GetParsingInfo("A10", language) + OutputN(A10, 1));
            msg.Append(CodeDictionary.GetParsingInfo("A07", language) + OutputN(A07, 5));
            msg.Append(CodeDictionary.GetParsingInfo("A08", language) + OutputAN(A08, 1));
            msg.Append(CodeDictionary.GetParsingInfo("A09", language) + OutputN(A09, 5));
            msg.Append(CodeDictionary.GetParsingInfo("B01", language) + OutputAN(B01, 9));
            msg.Append(CodeDictionary.GetParsingInfo("B02", language) + OutputAN(B02, 4));
            msg.Append(CodeDictionary.GetParsingInfo("B03", language) + OutputAN(B03, 9));
            msg.Append(CodeDictionary.GetParsingInfo("B04", language) + OutputAN(B04, 4));
            msg.Append(CodeDictionary.GetParsingInfo("B05", language) + OutputAN(B05, 10));
            msg.Append(CodeDictionary.GetParsingInfo("B06", language) + OutputN(B06, 2));
            msg.Append(CodeDictionary.GetParsingInfo("C01", language) + OutputAN(C01, 12));
            msg.Append(CodeDictionary.GetParsingInfo("C11", language) + OutputAN(C11, 10));
            msg.Append(CodeDictionary.GetParsingInfo("C02", language) + OutputAN(C02, 12));
            msg.Append(CodeDictionary.GetParsingInfo("C17", language) + OutputN(C17, 2));
            msg.Append(CodeDictionary.GetParsingInfo("C03", language) + OutputN(C03, 1));
            msg.Append(CodeDictionary.GetParsingInfo("C04", language) + OutputA(C04, 1));
            msg.Append(CodeDictionary.GetParsingInfo("C05", language) + OutputQUATAVIODate(C05, 8, true));
            msg.Append(CodeDictionary.GetParsingInfo("C06", language) + OutputAE(C06, 25));
            msg.Append(CodeDictionary.GetParsingInfo("C07", language) + OutputAE(C07, 15));
            msg.Append(CodeDictionary.GetParsingInfo("C08", language) + OutputAE(C08, 1));
            msg.Append(CodeDictionary.GetParsingInfo("C09", language) + OutputN(C09, 1));
            msg.Append(CodeDictionary.GetParsingInfo("C10", language) + OutputAEN(C10, 25));
            msg.Append(CodeDictionary.GetParsingInfo("C12", language) + OutputA(C12, 1));
            msg.Append(CodeDictionary.GetParsingInfo("C18", language) + OutputN(C18, 1));
            msg.Append(CodeDictionary.GetParsingInfo("D01", language) + OutputQUATAVIODate(D01, 8, true));
            msg.Append(CodeDictionary.GetParsingInfo("D02", language) + OutputAE(D02, 25));
            msg.Append(CodeDictionary.GetParsingInfo("D03", language) + OutputAE(D03, 15));
            msg.Append(CodeDictionary.GetParsingInfo("D04", language) + OutputAE(D04, 1));
            msg.Append(CodeDictionary.GetParsingInfo("D05", language) + OutputAEN(D05, 30));
            msg.Append(CodeDictionary.GetParsingInfo("D06", language) + OutputAEN(D06, 30));
            msg.Append(CodeDictionary.GetParsingInfo("D07", language) + OutputAEN(D07, 20));
            msg.Append(CodeDictionary.GetParsingInfo("D08", language) + OutputA(D08, 2));
            msg.Append(CodeDictionary.GetParsingInfo("D09", language) + OutputAN(D09, 9));
            msg.Append(CodeDictionary.GetParsingInfo("D10", language) + OutputA(D10, 1));
            msg.Append(CodeDictionary.GetParsingInfo("D11", language) + OutputN(D11, 2));
            msg.Append(CodeDictionary.GetParsingInfo("E18", language) + OutputA(E18, 1));
            msg.Append(CodeDictionary.GetParsingInfo("E20", language) + OutputN(E20, 1));
            msg.Append(CodeDictionary.GetParsingInfo("F06", language) + OutputN(F06, 1));
            msg.Append(CodeDictionary.GetParsingInfo("F22", language) + OutputN(F22, 2));
            // The secondary fields are listed only when a secondary record exists, in the same
            // order as the wire format.
            if (E20 == 1)
            {
                msg.Append(CodeDictionary.GetParsingInfo("E19", language) + OutputN(E19, 6));
                msg.Append(CodeDictionary.GetParsingInfo("E01", language) + OutputN(E01, 6));
                msg.Append(CodeDictionary.GetParsingInfo("E02", language) + OutputAN(E02, 12));
                msg.Append(CodeDictionary.GetParsingInfo("E05", language) + OutputAN(E05, 10));
                msg.Append(CodeDictionary.GetParsingInfo("E03", language) + OutputAN(E03, 12));
                msg.Append(CodeDictionary.GetParsingInfo("E17", language) + OutputN(E17, 2));
                msg.Append(CodeDictionary.GetParsingInfo("E06", language) + OutputN(E06, 1));
                msg.Append(CodeDictionary.GetParsingInfo("E04", language) + OutputQUATAVIODate(E04, 8, true));
                msg.Append(CodeDictionary.GetParsingInfo("E08", language) + OutputAE(E08, 25));
                msg.Append(CodeDictionary.GetParsingInfo("E09", language) + OutputAE(E09, 15));
                msg.Append(CodeDictionary.GetParsingInfo("E10", language) + OutputAE(E10, 1));
                msg.Append(CodeDictionary.GetParsingInfo("E11", language) + OutputAEN(E11, 30));
                msg.Append(CodeDictionary.GetParsingInfo("E12", language) + OutputAEN(E12, 30));
                msg.Append(CodeDictionary.GetParsingInfo("E13", language) + OutputAEN(E13, 20));
                msg.Append(CodeDictionary.GetParsingInfo("E14", language) + OutputA(E14, 2));
                msg.Append(CodeDictionary.GetParsingInfo("E15", language) + OutputAN(E15, 9));
                msg.Append(CodeDictionary.GetParsingInfo("E16", language) + OutputA(E16, 1));
                msg.Append(CodeDictionary.GetParsingInfo("E07", language) + OutputN(E07, 2));
            }

            msg.Append(CodeDictionary.GetParsingInfo("F01", language) + OutputN(F01, 1));
            msg.Append(CodeDictionary.GetParsingInfo("F02", language) + OutputQUATAVIODate(F02, 8, true));
            msg.Append(CodeDictionary.GetParsingInfo("F03", language) + OutputAN(F03, 14));
            msg.Append(CodeDictionary.GetParsingInfo("F15", language) + OutputA(F15, 1));
            msg.Append(CodeDictionary.GetParsingInfo("F04", language) + OutputQUATAVIODate(F04, 8, true));
            msg.Append(CodeDictionary.GetParsingInfo("F18", language) + OutputA(F18, 1));
            msg.Append(CodeDictionary.GetParsingInfo("F19", language) + OutputQUATAVIODate(F19, 8, true));
            msg.Append(CodeDictionary.GetParsingInfo("F05", language) + OutputA(F05, 1));
            msg.Append(CodeDictionary.GetParsingInfo("F20", language) + OutputN(F20, 1));
            msg.Append(CodeDictionary.GetParsingInfo("F21", language) + OutputN(F21, 1));

            foreach (var itm in _ExtractedTeeths)
            {
                msg.Append(CodeDictionary.GetParsingInfo("F23", language) + OutputN(itm.F23, 2));
                msg.Append(CodeDictionary.GetParsingInfo("F24", language) + OutputQUATAVIODate(itm.F24, 8, true));
            }

            foreach (var itm in _Procedures)
            {
                msg.Append(CodeDictionary.GetParsingInfo("F07", language) + OutputN(itm.F07, 1));
                msg.Append(CodeDictionary.GetParsingInfo("F08", language) + OutputAN(itm.F08, 5));
                msg.Append(CodeDictionary.GetParsingInfo("F09", language) + OutputQUATAVIODate(itm.F09, 8, true));
                msg.Append(CodeDictionary.GetParsingInfo("F10", language) + OutputN(itm.F10, 2));
                msg.Append(CodeDictionary.GetParsingInfo("F11", language) + OutputA(itm.F11, 5));
                msg.Append(CodeDictionary.GetParsingInfo("F12", language) + OutputD(itm.F12, 6, true));
                msg.Append(CodeDictionary.GetParsingInfo("F34", language) + OutputAN(itm.F34, 5));
                msg.Append(CodeDictionary.GetParsingInfo("F13", language) + OutputD(itm.F13, 6, true));
                msg.Append(CodeDictionary.GetParsingInfo("F35", language) + OutputAN(itm.F35, 5));
                msg.Append(CodeDictionary.GetParsingInfo("F36", language) + OutputD(itm.F36, 6, true));
                msg.Append(CodeDictionary.GetParsingInfo("F16", language) + OutputA(itm.F16, 5));
                msg.Append(CodeDictionary.GetParsingInfo("F17", language) + OutputN(itm.F17, 2));
            }

            // The plan record appears last, and only when C18 is 1, matching the message layout.
            if (C18 == 1)
            {
                msg.Append(CodeDictionary.GetParsingInfo("C19", language) + OutputAN(C19, 30));
            }

            if (includeHeaderFooter) msg.Append(CodeDictionary.GetParsedVersionFooter(language));

            return msg.ToString();
        }
        #endregion

        #region GetDeIdentifiedVersion

        /// <summary>
        /// Get De-Identified Version of Response
        /// </summary>
        /// <returns>De-Identified Response</returns>
        public override string GetDeIdentifiedVersion()
        {
            StringBuilder msg = new StringBuilder();
            // Identifying fields are replaced with fixed fillers of the same width: strings of 'X'
            // for the plan number, IDs, names and address lines, "00" and "5" for the dependant
            // and relationship codes, "1" for C09, "E" for language and "00" for the card
            // sequence. Birthdates keep only part of the date through DeIdentifyDayAndMonth, and
            // postal codes are cut down through DeIdentifyPostalCode. A02 is written as the
            // constant "000001" in place of the office sequence number.
            var claimGeneral = $"{OutputAN(A01, 12)}{"000001"}{OutputAN(A03, 2)}{OutputAN(A04, 2)}{OutputN(A05, 6)}{OutputAN(A06, 3)}{OutputN(A10, 1)}{OutputTempMsgLength("*****", 5)}{OutputAN(A08, 1)}{OutputN(A09, 5)}{OutputAN(B01, 9)}{OutputAN(B02, 4)}{OutputAN(B03, 9)}{OutputAN(B04, 4)}{OutputAN(B05, 10)}{OutputN(B06, 2)}{"".PadLeft(12, 'X')}{OutputAN(C11, 10)}{"".PadLeft(12, 'X')}{"00"}{"5"}{OutputA(C04, 1)}{C05.DeIdentifyDayAndMonth()}{"".PadLeft(25, 'X')}{"".PadLeft(15, 'X')}{"X"}{"1"}{"".PadLeft(25, 'X')}{OutputA(C12, 1)}{OutputN(C18, 1)}{D01.DeIdentifyDayAndMonth()}{"".PadLeft(25, 'X')}{"".PadLeft(15, 'X')}{"X"}{"".PadLeft(30, 'X')}{"".PadLeft(30, 'X')}{"".PadLeft(20, 'X')}{OutputA(D08, 2)}{D09.DeIdentifyPostalCode(4)}{"E"}{"00"}{OutputA(E18, 1)}{OutputN(E20, 1)}{OutputN(F06, 1)}{OutputN(F22, 2)}";
            var claimCob = ""; // QUATAVIO_E_1 to QUATAVIO-E_20 optional BUT null if QUATAVIO_E_18 is N
            if (E20 == 1)
            {
                // The secondary subscriber is masked the same way. Its birthdate is replaced by
                // the fixed value "19700101" instead of being partly kept.
                claimCob = $"{OutputN(E19, 6)}{OutputN(E01, 6)}{"".PadLeft(12, 'X')}{OutputAN(E05, 10)}{"".PadLeft(12, 'X')}{"00"}{"5"}{"19700101"}{"".PadLeft(25, 'X')}{"".PadLeft(15, 'X')}{"X"}{"".PadLeft(30, 'X')}{"".PadLeft(30, 'X')}{"".PadLeft(20, 'X')}{OutputA(E14, 2)}{E15.DeIdentifyPostalCode(4)}{"E"}{"00"}";
            }
            // The predetermination number is replaced with 14 'X' characters. Dates in the F
            // section, and the service and extraction dates below, go through DeIdentifyDay, while
            // fees and codes are kept as they are.
            var claimF = $"{OutputN(F01, 1)}{F02.DeIdentifyDay()}{"".PadLeft(14, 'X')}{OutputA(F15, 1)}{F04.DeIdentifyDay()}{OutputA(F18, 1)}{F19.DeIdentifyDay()}{OutputA(F05, 1)}{OutputN(F20, 1)}{OutputN(F21, 1)}";
            var extractedTeethLoop = string.Empty;
            foreach (var tooth in _ExtractedTeeths)
            {
                extractedTeethLoop += $"{OutputN(tooth.F23, 2)}{tooth.F24.DeIdentifyDay()}";
            }
            var procedureLoop = string.Empty;
            foreach (var proc in _Procedures)
            {
                procedureLoop += $"{OutputN(proc.F07, 1)}{OutputAN(proc.F08, 5)}{proc.F09.DeIdentifyDay()}{OutputN(proc.F10, 2)}{OutputA(proc.F11, 5)}{OutputD(proc.F12, 6, false)}{OutputAN(proc.F34, 5)}{OutputD(proc.F13, 6, false)}{OutputAN(proc.F35, 5)}{OutputD(proc.F36, 6, false)}{OutputA(proc.F16, 5)}{OutputN(proc.F17, 2)}";
            }

            var planInfo = string.Empty;
            if (C18 == 1)
            {
                planInfo = $"{OutputAN(C19, 30)}";
            }

            msg.Append(claimGeneral);
            msg.Append(claimCob);
            msg.Append(claimF);
            msg.Append(extractedTeethLoop);
            msg.Append(procedureLoop);
            msg.Append(planInfo);

            var length = msg.Length;
            // This is the same length patch as the normal output. Every masked value keeps the
            // width of the field it replaces, so the de-identified message has the same length and
            // layout as the real one.
            msg = msg.Replace("*****", OutputN(length, 5), 32, 5);

            return msg.ToString();
        }


        #endregion

        #region FieldCodeAdded
        /// <summary>
        /// When reading and extracting a loop field, this method will be called to add effect.
        /// For example, in Version 4 of claim message, procedures can be added F08 (x0), F09 (x9)
        /// and extracted teeth can be added F23 and F24. In this example, for each x0, x9, F23, and F24
        /// fields, FieldCodeAdded will be called.
        /// </summary>
        /// <param name="fieldDetail">Detail from transaction file</param>
        /// <param name="fieldDataType">Out parameter - type of new field added</param>
        /// <returns>True if Procedures or ExtractedTeeths field was identified</returns>
        public override bool FieldCodeAdded(IndexedFieldDetail fieldDetail, out Type fieldDataType)
        {
            bool fieldsAdded = false;

            // The out type defaults to string when the field code matches neither loop class.
            fieldDataType = typeof(string);
            // Look at the procedures class
            PropertyInfo prop = typeof(Procedures)
                .GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .FirstOrDefault(p => p.Name == fieldDetail.FieldCode);
            if (prop != null && TransactionsPropertyExistIn(prop))
            {
                // An indexed field such as the third procedure's code may arrive before earlier
                // entries exist. The list is padded up to that index, and each new procedure gets
                // line number i+1, so positions and line numbers stay one-based and aligned.
                if (fieldDetail.Index != -1)
                {
                    // Indexed field - make sure its added to VALIDS collection
                    for (int i = _Procedures.Count; i <= fieldDetail.Index; i++)
                    {
                        fieldDataType = prop.PropertyType;
                        _Procedures.Add(new Procedures(A03, A04)
                        {
                            F07 = i + 1
                        });
                        fieldsAdded = true;
                    }
                }
                else
                {
                    // Non-indexed field - just instantiate new transaction
                    fieldDataType = prop.PropertyType;
                    _Procedures.Add(new Procedures(A03, A04));
                    fieldsAdded = true;
                }
            }

            // Now look at the extracted teeth class
            prop = typeof(ExtractedTeeth)
                .GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .FirstOrDefault(p => p.Name == fieldDetail.FieldCode);
            if (prop != null && TransactionsPropertyExistIn(prop))
            {
                if (fieldDetail.Index != -1)
                {
                    // Indexed field - make sure its added to VALIDS collection
                    for (int i = _ExtractedTeeths.Count; i <= fieldDetail.Index; i++)
                    {
                        fieldDataType = prop.PropertyType;
                        _ExtractedTeeths.Add(new ExtractedTeeth(A03, A04));
                        fieldsAdded = true;
                    }
                }
                else
                {
                    // Non-indexed field - just instantiate new transaction
                    fieldDataType = prop.PropertyType;
                    _ExtractedTeeths.Add(new ExtractedTeeth(A03, A04));
                    fieldsAdded = true;
                }
            }

            // Any field added through reflection changes the loop sizes. F06 and F22 are therefore
            // reset from the list counts, and A07 is reset from a fresh ToString, so the header
            // length matches the content.
            F06 = _Procedures.Count;
            F22 = _ExtractedTeeths.Count;
            A07 = ToString().Length;

            return fieldsAdded;
        }
        #endregion

        #region Procedure Methodss
        /// <summary>
        /// Add procedure
        /// </summary>
        /// <param name="procedure">Add a procedure claim object into this claim. Maximum allowed = 7</param>
        /// <returns>Procedure line number of procedure</returns>
        public int AddProcedure(Procedures procedure)
        {
            // At most seven procedures fit in one claim, and Validate separately reports F06
            // outside 1..7. The check happens before the add, so the list never holds more than
            // seven entries through this method.
            if (_Procedures.Count >= 7)
            {
                throw new MaximumLimitReachedException("Cannot add more than 7 procedures");
            }

            _Procedures.Add(procedure);
            // OrderProcedures runs after every add or remove, so Procedures stays in the order
            // that method defines. F06 and the message length are then refreshed to match.
            OrderProcedures(_Procedures);

            NumberofProceduresPerformed = _Procedures.Count;
            SetMessageLength();
            // This returns the line number read after reordering, which is the value callers must
            // use with the line-number based setters.
            return procedure.ProcedureLineNumber;
        }

        /// <summary>
        /// Remove procedure
        /// </summary>
        /// <param name="procedure">Procedure to remove</param>
        public void RemoveProcedure(Procedures procedure)
        {
            _Procedures.Remove(procedure);
            OrderProcedures(_Procedures);

            NumberofProceduresPerformed = _Procedures.Count;
            SetMessageLength();
        }

        /// <summary>
        /// Remove procedure
        /// </summary>
        /// <param name="procedureLineNumber">Procedure line number of procedure</param>
        public void RemoveProcedure(int procedureLineNumber)
        {
            // This removes every procedure that carries the given line number, not just the first
            // one.
            _Procedures.RemoveAll(p => p.ProcedureLineNumber == procedureLineNumber);
            OrderProcedures(_Procedures);

            NumberofProceduresPerformed = _Procedures.Count;
            SetMessageLength();
        }

        /// <summary>
        /// QUATAVIO_F_7 PROCEDURE LINE NUMBER - Setter
        /// </summary>
        /// <param name="procedureLineNumber">Procedure line number of procedure</param>
        /// <param name="value">Set value for procedure line number</param>
        /// <exception cref="ArgumentOutOfRangeException">Procedure does not exist for Line Number</exception>
        public void SetProcedureLineNumber(int procedureLineNumber, int value)
        {
            // When several procedures share a line number, the first one in list order is changed.
            // When none match, this throws, and the claim is left untouched.
            var theProcedure = _Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (theProcedure == null)
            {
                throw new ArgumentOutOfRangeException(
                    $"Procedure does not exist for Line Number: {procedureLineNumber}");
            }

            SetProcedureLineNumber(theProcedure, value);
        }

        /// <summary>
        /// QUATAVIO_F_7 PROCEDURE LINE NUMBER - Setter
        /// </summary>
        /// <param name="procedure">Procedure entry</param>
        /// <param name="value">Set value for procedure line number</param>
        public void SetProcedureLineNumber(Procedures procedure, int value)
        {
            // The current line number is passed as context so that a validation error for the new
            // value is reported against the entry being changed.
            procedure.ProcedureLineNumber = ParseAndValidateN(
                value, FieldValidators.F07Validator, procedure.ProcedureLineNumber);
        }

        /// <summary>
        /// QUATAVIO_F_8 PROCEDURE CODE
        /// </summary>
        /// <param name="procedureLineNumber">Procedure line number of procedure</param>
        /// <param name="value">Set value for QUATAVIO procedure code</param>
        /// <exception cref="ArgumentOutOfRangeException">Procedure does not exist for Line Number</exception>
        public void SetProcedureCode(int procedureLineNumber, string value)
        {
            var theProcedure = _Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (theProcedure == null)
            {
                throw new ArgumentOutOfRangeException(
                    $"Procedure does not exist for Line Number: {procedureLineNumber}");
            }

            SetProcedureCode(theProcedure, value);
        }

        /// <summary>
        /// QUATAVIO_F_8 PROCEDURE CODE
        /// </summary>
        /// <param name="procedure">Procedure entry</param>
        /// <param name="value">Set value for QUATAVIO procedure code</param>
        public void SetProcedureCode(Procedures procedure, string value)
        {
            // The procedure code setter uses F08V4Validator, the same rule LoadMessage uses for
            // this field.
            procedure.ProcedureCode = ParseAndValidateAN(
                value, FieldValidators.F08V4Validator, procedure.ProcedureLineNumber);
        }

        /// <summary>
        /// QUATAVIO_F_9 DATE OF SERVICE - Setter
        /// </summary>
        /// <param name="procedureLineNumber">Procedure line number of procedure</param>
        /// <param name="value">Service date (true date component only)</param>
        /// <exception cref="ArgumentOutOfRangeException">Procedure does not exist for Line Number</exception>
        public void SetDateofService(int procedureLineNumber, DateTime value)
        {
            var theProcedure = _Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (theProcedure == null)
            {
                throw new ArgumentOutOfRangeException(
                    $"Procedure does not exist for Line Number: {procedureLineNumber}");
            }

            SetDateofService(theProcedure, value);
        }

        /// <summary>
        /// QUATAVIO_F_9 DATE OF SERVICE - Setter
        /// </summary>
        /// <param name="procedure">Procedure entry</param>
        /// <param name="value">Service date (true date component only)</param>
        public void SetDateofService(Procedures procedure, DateTime value)
        {
            procedure.DateofService = ParseAndValidateQUATAVIODate(
                value, FieldValidators.F09Validator, procedure.ProcedureLineNumber);

            // The same age rules apply as in LoadMessage: error 74 for a date after now, and error
            // 75 for a date more than one year before today. The date is still stored in both
            // cases.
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
        /// QUATAVIO_F_10 INTERNATIONAL TOOTH, SEXTANT, QUADRANT OR ARCH - Setter
        /// International tooth no., or sextant, quadrant, or arch code
        /// </summary>
        /// <param name="procedureLineNumber">Procedure line number of procedure</param>
        /// <param name="value">International tooth, sextant, quadrant or arch code</param>
        /// <exception cref="ArgumentOutOfRangeException">Procedure does not exist for Line Number</exception>
        public void SetInternationalToothSextantQuadorArch(int procedureLineNumber, int value)
        {
            var theProcedure = _Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (theProcedure == null)
            {
                throw new ArgumentOutOfRangeException(
                    $"Procedure does not exist for Line Number: {procedureLineNumber}");
            }

            SetInternationalToothSextantQuadorArch(theProcedure, value);
        }

        /// <summary>
        /// QUATAVIO_F_10 INTERNATIONAL TOOTH, SEXTANT, QUADRANT OR ARCH - Setter
        /// International tooth no., or sextant, quadrant, or arch code
        /// </summary>
        /// <param name="procedure">Procedure entry</param>
        /// <param name="value">International tooth, sextant, quadrant or arch code</param>
        public void SetInternationalToothSextantQuadorArch(Procedures procedure, int value)
        {
            procedure.InternationalToothSextantQuadorArch = ParseAndValidateN(
                value, FieldValidators.F10Validator, procedure.ProcedureLineNumber);
        }

        /// <summary>
        /// QUATAVIO_F_11 TOOTH SURFACE - Setter
        /// Tooth surface (single letter or three letters)
        /// </summary>
        /// <param name="procedureLineNumber">Procedure line number of procedure</param>
        /// <param name="value">Tooth surface eg MOD or MO</param>
        /// <exception cref="ArgumentOutOfRangeException">Procedure does not exist for Line Number</exception>
        public void SetToothSurface(int procedureLineNumber, string value)
        {
            var theProcedure = _Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (theProcedure == null)
            {
                throw new ArgumentOutOfRangeException(
                    $"Procedure does not exist for Line Number: {procedureLineNumber}");
            }

            SetToothSurface(theProcedure, value);
        }

        /// <summary>
        /// QUATAVIO_F_11 TOOTH SURFACE - Setter
        /// Tooth surface (single letter or three letters)
        /// </summary>
        /// <param name="procedure">Procedure entry</param>
        /// <param name="value">Tooth surface eg MOD or MO</param>
        public void SetToothSurface(Procedures procedure, string value)
        {
            procedure.ToothSurface = ParseAndValidateA(
                value, FieldValidators.F11Validator, procedure.ProcedureLineNumber);
        }

        /// <summary>
        /// QUATAVIO_F_12 DENTIST'S FEE CLAIMED - Setter
        /// </summary>
        /// <param name="procedureLineNumber">Procedure line number of procedure</param>
        /// <param name="value">Dentist's fee claimed (PLUS OR MINUS)</param>
        /// <exception cref="ArgumentOutOfRangeException">Procedure does not exist for Line Number</exception>
        public void SetDentistsFeeClaimed(int procedureLineNumber, double value)
        {
            var theProcedure = _Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (theProcedure == null)
            {
                throw new ArgumentOutOfRangeException(
                    $"Procedure does not exist for Line Number: {procedureLineNumber}");
            }

            SetDentistsFeeClaimed(theProcedure, value);
        }

        /// <summary>
        /// QUATAVIO_F_12 DENTIST'S FEE CLAIMED - Setter
        /// </summary>
        /// <param name="procedure">Procedure entry</param>
        /// <param name="value">Dentist's fee claimed (PLUS OR MINUS)</param>
        public void SetDentistsFeeClaimed(Procedures procedure, double value)
        {
            procedure.DentistsFeeClaimed = ParseAndValidateD(
                value, FieldValidators.F12Validator, procedure.ProcedureLineNumber);
        }

        /// <summary>
        /// QUATAVIO_F_34 LAB PROCEDURE CODE (1) - Setter
        /// </summary>
        /// <param name="procedureLineNumber">Procedure line number of procedure</param>
        /// <param name="value">Lab procedure code 1</param>
        /// <exception cref="ArgumentOutOfRangeException">Procedure does not exist for Line Number</exception>
        public void SetLabProcedureCode1(int procedureLineNumber, string value)
        {
            var theProcedure = _Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (theProcedure == null)
            {
                throw new ArgumentOutOfRangeException(
                    $"Procedure does not exist for Line Number: {procedureLineNumber}");
            }

            SetLabProcedureCode1(theProcedure, value);
        }

        /// <summary>
        /// QUATAVIO_F_34 LAB PROCEDURE CODE (1) - Setter
        /// </summary>
        /// <param name="procedure">Procedure entry</param>
        /// <param name="value">Lab procedure code 1</param>
        public void SetLabProcedureCode1(Procedures procedure, string value)
        {
            procedure.LabProcedureCode1 = ParseAndValidateAN(
                value, FieldValidators.F34Validator, procedure.ProcedureLineNumber);
        }

        /// <summary>
        /// QUATAVIO_F_13 LAB PROCEDURE FEE (1) - Setter
        /// </summary>
        /// <param name="procedureLineNumber">Procedure line number of procedure</param>
        /// <param name="value">Lab procedure fee 1</param>
        /// <exception cref="ArgumentOutOfRangeException">Procedure does not exist for Line Number</exception>
        public void SetLabProcedureFee1(int procedureLineNumber, double value)
        {
            var theProcedure = _Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (theProcedure == null)
            {
                throw new ArgumentOutOfRangeException(
                    $"Procedure does not exist for Line Number: {procedureLineNumber}");
            }

            SetLabProcedureFee1(theProcedure, value);
        }

        /// <summary>
        /// QUATAVIO_F_13 LAB PROCEDURE FEE (1) - Setter
        /// </summary>
        /// <param name="procedure">Procedure entry</param>
        /// <param name="value">Lab procedure fee 1</param>
        public void SetLabProcedureFee1(Procedures procedure, double value)
        {
            procedure.LabProcedureFee1 = ParseAndValidateD(
                value, FieldValidators.F13Validator, procedure.ProcedureLineNumber);
        }

        /// <summary>
        /// QUATAVIO_F_35 LAB PROCEDURE CODE (2) - Setter
        /// </summary>
        /// <param name="procedureLineNumber">Procedure line number of procedure</param>
        /// <param name="value">Lab procedure code 2</param>
        /// <exception cref="ArgumentOutOfRangeException">Procedure does not exist for Line Number</exception>
        public void SetLabProcedureCode2(int procedureLineNumber, string value)
        {
            var theProcedure = _Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (theProcedure == null)
            {
                throw new ArgumentOutOfRangeException(
                    $"Procedure does not exist for Line Number: {procedureLineNumber}");
            }

            SetLabProcedureCode2(theProcedure, value);
        }

        /// <summary>
        /// QUATAVIO_F_35 LAB PROCEDURE CODE (2) - Setter
        /// </summary>
        /// <param name="procedure">Procedure entry</param>
        /// <param name="value">Lab procedure code 2</param>
        public void SetLabProcedureCode2(Procedures procedure, string value)
        {
            procedure.LabProcedureCode2 = ParseAndValidateAN(
                value, FieldValidators.F35Validator, procedure.ProcedureLineNumber);
        }

        /// <summary>
        /// QUATAVIO_F_36 LAB PROCEDURE FEE (2) - Setter
        /// </summary>
        /// <param name="procedureLineNumber">Procedure line number of procedure</param>
        /// <param name="value">Lab procedure fee 2</param>
        /// <exception cref="ArgumentOutOfRangeException">Procedure does not exist for Line Number</exception>
        public void SetLabProcedureFee2(int procedureLineNumber, double value)
        {
            var theProcedure = _Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (theProcedure == null)
            {
                throw new ArgumentOutOfRangeException(
                    $"Procedure does not exist for Line Number: {procedureLineNumber}");
            }

            SetLabProcedureFee2(theProcedure, value);
        }

        /// <summary>
        /// QUATAVIO_F_36 LAB PROCEDURE FEE (2) - Setter
        /// </summary>
        /// <param name="procedure">Procedure entry</param>
        /// <param name="value">Lab procedure fee 2</param>
        public void SetLabProcedureFee2(Procedures procedure, double value)
        {
            procedure.LabProcedureFee2 = ParseAndValidateD(
                value, FieldValidators.F36Validator, procedure.ProcedureLineNumber);
        }

        /// <summary>
        /// QUATAVIO_F_16 PROCEDURE TYPE CODE{s}- Setter
        /// </summary>
        /// <param name="procedureLineNumber">Procedure line number of procedure</param>
        /// <param name="value">Procedure Type Code - space separated if up to five codes</param>
        /// <exception cref="ArgumentOutOfRangeException">Procedure does not exist for Line Number</exception>
        public void SetProcedureTypeCodes(int procedureLineNumber, string value)
        {
            var theProcedure = _Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (theProcedure == null)
            {
                throw new ArgumentOutOfRangeException(
                    $"Procedure does not exist for Line Number: {procedureLineNumber}");
            }

            SetProcedureTypeCodes(theProcedure, value);
        }

        /// <summary>
        /// QUATAVIO_F_16 PROCEDURE TYPE CODE{s}- Setter
        /// </summary>
        /// <param name="procedure">Procedure entry</param>
        /// <param name="value">Procedure Type Code - space separated if up to five codes</param>
        public void SetProcedureTypeCodes(Procedures procedure, string value)
        {
            procedure.ProcedureTypeCodes = ParseAndValidateA(
                value, FieldValidators.F16Validator, procedure.ProcedureLineNumber);
        }

        /// <summary>
        /// QUATAVIO_F_17 REMARKS CODE - Setter
        /// </summary>
        /// <param name="procedureLineNumber">Procedure line number of procedure</param>
        /// <param name="value">Remarks code</param>
        /// <exception cref="ArgumentOutOfRangeException">Procedure does not exist for Line Number</exception>
        public void SetRemarksCode(int procedureLineNumber, int value)
        {
            var theProcedure = _Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (theProcedure == null)
            {
                throw new ArgumentOutOfRangeException(
                    $"Procedure does not exist for Line Number: {procedureLineNumber}");
            }

            SetRemarksCode(theProcedure, value);
        }

        /// <summary>
        /// QUATAVIO_F_17 REMARKS CODE - Setter
        /// </summary>
        /// <param name="procedure">Procedure entry</param>
        /// <param name="value">Remarks code</param>
        public void SetRemarksCode(Procedures procedure, int value)
        {
            procedure.RemarksCode = ParseAndValidateN(
                value, FieldValidators.F17Validator, procedure.ProcedureLineNumber);
        }
        #endregion

        #region Extracted Teeth Methods
        /// <summary>
        /// Add extracted tooth under Tooth Reason loop
        /// </summary>
        /// <param name="extractedToothNumber">Extracted tooth number</param>
        /// <param name="extractionDate">Date tooth was extracted</param>
        /// <returns>Index of the tooth added</returns>
        public int AddExtractedTooth(int extractedToothNumber, DateTime extractionDate)
        {
            // At most 50 extracted teeth are accepted. The check runs before the entry is built,
            // so a rejected call changes nothing.
            if (_ExtractedTeeths.Count >= 50)
            {
                throw new MaximumLimitReachedException("Cannot add more than 50 extracted teeths");
            }

            // The tooth number and date are validated before the entry is added, so a value that
            // fails parsing never reaches the list.
            var newTooth = new ExtractedTeeth(A03, A04)
            {
                ExtractedToothNumber =
                    ParseAndValidateN(extractedToothNumber, FieldValidators.F23Validator),
                ExtractionDate =
                    ParseAndValidateQUATAVIODate(extractionDate, FieldValidators.F24Validator)
            };

            _ExtractedTeeths.Add(newTooth);

            ExtractedTeethCount = _ExtractedTeeths.Count;
            SetMessageLength();
            // This returns the list position of the new entry, which is its index in
            // ExtractedTeeths and the order it takes in the output.
            return _ExtractedTeeths.IndexOf(newTooth);
        }

        /// <summary>
        /// Add extracted tooth under Tooth Reason loop (extracted teeth)
        /// </summary>
        /// <param name="extractedTeeth">Extracted teeth object</param>
        /// <returns>Index of the tooth added</returns>
        public int AddExtractedTooth(ExtractedTeeth extractedTeeth)
        {
            if (_ExtractedTeeths.Count >= 50)
            {
                throw new MaximumLimitReachedException("Cannot add more than 50 extracted teeths");
            }

            // This overload stores the caller's object as given, without running the F23 or F24
            // validators. Later changes to that object show up in this claim.
            _ExtractedTeeths.Add(extractedTeeth);

            ExtractedTeethCount = _ExtractedTeeths.Count;
            SetMessageLength();
            return _ExtractedTeeths.IndexOf(extractedTeeth);
        }

        /// <summary>
        /// Remove extracted tooth
        /// </summary>
        /// <param name="extractedTeeth">Teeth entry to remove</param>
        public void RemoveExtractedTooth(ExtractedTeeth extractedTeeth)
        {
            // Removing an entry that is not in the list changes nothing, but the count and length
            // are still refreshed.
            _ExtractedTeeths.Remove(extractedTeeth);
            ExtractedTeethCount = _ExtractedTeeths.Count;
            SetMessageLength();
        }

        /// <summary>
        /// Remove extracted tooth
        /// </summary>
        /// <param name="extractedToothNumber">Tooth number</param>
        public void RemoveExtractedTooth(int extractedToothNumber)
        {
            // Every entry with this tooth number is removed, so duplicates are all dropped
            // together.
            _ExtractedTeeths.RemoveAll(p => p.ExtractedToothNumber == extractedToothNumber);
            ExtractedTeethCount = _ExtractedTeeths.Count;
            SetMessageLength();
        }

        /// <summary>
        /// QUATAVIO_F_23 EXTRACTED TOOTH NUMBER - Setter
        /// </summary>
        /// <param name="extractedToothNumber">Extracted tooth number</param>
        /// <param name="value">Set extracted tooth number</param>
        /// <exception cref="ArgumentOutOfRangeException">Entry does not exist for Extracted Tooth Number</exception>
        public void SetExtractedToothNumber(int extractedToothNumber, int value)
        {
            // The lookup is by tooth number, not by position. With duplicate tooth numbers, only
            // the first entry is changed.
            var theProcedure = _ExtractedTeeths.FirstOrDefault(p => p.ExtractedToothNumber == extractedToothNumber);
            if (theProcedure == null)
            {
                throw new ArgumentOutOfRangeException(
                    $"Entry does not exist for Extracted Tooth Number: {extractedToothNumber}");
            }

            SetExtractedToothNumber(theProcedure, value);
        }

        /// <summary>
        /// QUATAVIO_F_23 EXTRACTED TOOTH NUMBER - Setter
        /// </summary>
        /// <param name="extractedTeeth">Teeth entry</param>
        /// <param name="value">Set extracted tooth number</param>
        public void SetExtractedToothNumber(ExtractedTeeth extractedTeeth, int value)
        {
            // Only the number is validated here. Nothing stops two entries from ending up with the
            // same tooth number.
            extractedTeeth.ExtractedToothNumber = ParseAndValidateN(value, FieldValidators.F23Validator);
        }

        /// <summary>
        /// QUATAVIO_F_24 EXTRACTION DATE - Setter
        /// </summary>
        /// <param name="extractedToothNumber">Extracted tooth number</param>
        /// <param name="value">Set extraction date</param>
        /// <exception cref="ArgumentOutOfRangeException">Entry does not exist for Extracted Tooth Number</exception>
        public void SetExtractionDate(int extractedToothNumber, DateTime value)
        {
            var theProcedure = _ExtractedTeeths.FirstOrDefault(p => p.ExtractedToothNumber == extractedToothNumber);
            if (theProcedure == null)
            {
                throw new ArgumentOutOfRangeException(
                    $"Entry does not exist for Extracted Tooth Number: {extractedToothNumber}");
            }

            SetExtractionDate(theProcedure, value);
        }

        /// <summary>
        /// QUATAVIO_F_24 EXTRACTION DATE - Setter
        /// </summary>
        /// <param name="extractedTeeth">Teeth entry</param>
        /// <param name="value">Set extraction date</param>
        public void SetExtractionDate(ExtractedTeeth extractedTeeth, DateTime value)
        {
            // The extraction date goes through the F24 validator, and unlike the service date it
            // gets no age check.
            extractedTeeth.ExtractionDate = ParseAndValidateQUATAVIODate(value, FieldValidators.F24Validator);
        }
        #endregion
    }
}
