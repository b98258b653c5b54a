using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

namespace CDAnetMessage.Version4
{
    /// <summary>
    /// A version-4 predetermination request. The short-coded properties hold the wire values, and
    /// the named properties validate on set. ToString, LoadMessage and GetDeIdentifiedVersion must
    /// agree on field order and widths.
    /// </summary>
    public class Predetermination : CDAnetMessage
    {
        /// <summary>
        /// This list backs both Procedures and F06. Every mutation here is followed by resetting
        /// F06 from its Count and recomputing the message length.
        /// </summary>
        private List<Procedures> _Procedures { get; set; } = new List<Procedures>();
        /// <summary>
        /// This list backs ExtractedTeeths and F22, which is kept equal to its Count in the same
        /// way as the procedure list.
        /// </summary>
        private List<ExtractedTeeth> _ExtractedTeeths { get; set; } = new List<ExtractedTeeth>();

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Predetermination"/> class.
        /// </summary>
        public Predetermination() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Predetermination"/> class with the specified parameters
        /// </summary>
        /// <param name="quatavioProviderNumber">The QUATAVIO Provider Number</param>
        /// <param name="providerOfficeNumber">The Provider Office Number</param>
        /// <param name="carrierIdentificationNumber">The Carrier Identification Number</param>
        /// <param name="officeSequenceNumber">The Office Sequence Number</param>
        /// <param name="softwareSystemId">The Software System Id</param>
        /// <param name="patient">The <see cref="Person"/> object that specifies the patient details</param>
        /// <param name="primaryPolicy">The <see cref="Policy"/> object that specifies the primary policy details</param>
        /// <param name="secondaryCarrier">The Secondary Carrier Unique Id. Specify 999999 if there is no secondary carrier; specify 1 if the carrier is Patient / Cash</param>
        /// <param name="secondaryCoverageFlag">The Secondary Coverage Flag</param>
        /// <param name="secondaryPolicy">The <see cref="Policy"/> object that specifies the secondary policy details</param>
        /// <param name="billingProviderNumber">The Provider Registration Number of the billing provider</param>
        /// <param name="billingOfficeNumber">The Office Number of the Billing provider</param>
        /// <param name="materialsForwarded">The <see cref="CDAnetMessage.MaterialsForwarded"/> parameter</param>
        /// <param name="referringProviderNumber">The Provider Registration Number of the Referring Provider</param>
        /// <param name="referralReasonCode">The <see cref="CDAnetMessage.ReferralReasonCode"/> parameter</param>
        /// <param name="eligibilityExceptionCode">The <see cref="EligibilityExceptionCodeV4"/> parameter</param>
        /// <param name="planFlag">The <see cref="CDAnetMessage.PlanFlag"/> parameter</param>
        /// <param name="nameofSchool">Name of school attended</param>
        /// <param name="accidentDate">The date of the accident</param>
        /// <param name="isthisanInitialPlacementUpper">IsthisanInitialPlacement for upper field</param>
        /// <param name="dateofInitialPlacementUpper">DateofInitialPlacement for upper field</param>
        /// <param name="isthisanInitialPlacementLower">IsthisanInitialPlacement for lower field</param>
        /// <param name="dateofInitialPlacementLower">DateofInitialPlacement for lower field</param>
        /// <param name="treatmentRequiredfororthodonticpurposes"><see cref="TreatmentRequiredForOrthodonticPurposesV4"/> field</param>
        /// <param name="maxillaryProsthesisMaterial">The <see cref="ProsthesisMaterial"/> for Maxillary Prosthesis</param>
        /// <param name="mandibularProsthesisMaterial">The <see cref="ProsthesisMaterial"/> for Mandibular Prosthesis</param>
        /// <param name="planRecord">Plan Record of 30 printable characters</param>
        /// <param name="currentPredeterminationPageNumber">Current Predetermination Page Number. Defaults to 1</param>
        /// <param name="lastPredeterminationPageNumber">Last Predetermination Page Number. Defaults to 1</param>
        /// <param name="orthodonticRecord">The <see cref="OrthodonticRecord"/> object. If this is not needed, ignore this field or specify null.</param>
        /// <param name="prefix">The message transaction prefix</param>
        public Predetermination(string quatavioProviderNumber, string providerOfficeNumber, int carrierIdentificationNumber, int officeSequenceNumber,
            string softwareSystemId, Person patient, Policy primaryPolicy,
            int secondaryCarrier = 999999, SecondaryCoverageFlag secondaryCoverageFlag = SecondaryCoverageFlag.NoSecondaryCoverageAndNoSecondaryRecord, Policy secondaryPolicy = null,
            string billingProviderNumber = "", string billingOfficeNumber = "", MaterialsForwarded materialsForwarded = MaterialsForwarded.None,
            string referringProviderNumber = "", ReferralReasonCode referralReasonCode = ReferralReasonCode.None, EligibilityExceptionCodeV4 eligibilityExceptionCode = EligibilityExceptionCodeV4.CodeNotApplicable,
            PlanFlag planFlag = PlanFlag.NotApplicable, string nameofSchool = "", DateTime accidentDate = default,
            IsThisAnInitialPlacementV4 isthisanInitialPlacementUpper = IsThisAnInitialPlacementV4.NotDentureCrownOrBridge, DateTime dateofInitialPlacementUpper = default(DateTime),
            IsThisAnInitialPlacementV4 isthisanInitialPlacementLower = IsThisAnInitialPlacementV4.NotDentureCrownOrBridge, DateTime dateofInitialPlacementLower = default(DateTime),
            TreatmentRequiredForOrthodonticPurposesV4 treatmentRequiredfororthodonticpurposes = TreatmentRequiredForOrthodonticPurposesV4.No,
            ProsthesisMaterial maxillaryProsthesisMaterial = ProsthesisMaterial.NotApplicable, ProsthesisMaterial mandibularProsthesisMaterial = ProsthesisMaterial.NotApplicable, string planRecord = "",
            int currentPredeterminationPageNumber = 1, int lastPredeterminationPageNumber = 1,
            OrthodonticRecord orthodonticRecord = null, string prefix = "HD*")
            : base(quatavioProviderNumber, providerOfficeNumber, carrierIdentificationNumber, officeSequenceNumber, prefix)
        {
            // Clear the containers
            this._Procedures.Clear();
            // The counts are zeroed alongside the lists so that the serialised counts match the
            // empty containers.
            this.F06 = 0;
            this._ExtractedTeeths.Clear();
            this.F22 = 0;

            this.SoftwareSystemID = softwareSystemId;
            this.PatientsSex = patient.Sex;
            this.PatientsBirthday = patient.Birthday;
            this.PatientsLastName = patient.LastName;
            this.PatientsFirstName = patient.FirstName;
            // A null middle initial becomes a single space so that the one-character field is
            // never null when it is validated and written.
            this.PatientsMiddleInitial = patient.MiddleInitial ?? " ";

            // Primary Policy Details
            this.PrimaryPolicyPlanNumber = primaryPolicy.PolicyPlanNumber;
            this.PrimaryDivisionSectionNumber = primaryPolicy.DivisionSectionNumber;
            this.SubscriberIdentificationNumber = primaryPolicy.IdentificationNumber;
            this.CardSequenceVersionNumber = primaryPolicy.CardSequenceVersionNumber;
            this.RelationshipCode = primaryPolicy.RelationshipCode;

            // Without a subscriber, the subscriber fields keep their defaults; only the policy
            // fields above are set.
            if (primaryPolicy.Subscriber != null)
            {
                this.SubscribersBirthday = primaryPolicy.Subscriber.Birthday;
                this.SubscribersLastName = primaryPolicy.Subscriber.LastName;
                this.SubscribersFirstName = primaryPolicy.Subscriber.FirstName;
                this.SubscribersMiddleInitial = primaryPolicy.Subscriber.MiddleInitial ?? " ";
                this.SubscribersAddressLine1 = primaryPolicy.Subscriber.Address1;
                this.SubscribersAddressLine2 = primaryPolicy.Subscriber.Address2;
                this.SubscribersCity = primaryPolicy.Subscriber.City;
                this.SubscribersProvinceStateCode = primaryPolicy.Subscriber.Province;
                this.SubscribersPostalZIPCode = primaryPolicy.Subscriber.Postal;
                this.LanguageoftheInsured = primaryPolicy.Subscriber.Language;
            }

            // Secondary Details
            this.SecondaryCarrierUniqueIDNumber = secondaryCarrier;
            this.SecondaryCoverageFlag = secondaryCoverageFlag;
            // With no secondary policy, the record count is 0 and the secondaryCoverageFlag
            // argument is kept as given.
            if (secondaryPolicy == null)
            {
                this.SecondaryRecordCount = 0;
            }
            else
            {
                this.SecondaryRecordCount = 1;
                // A supplied secondary policy always forces the flag to
                // YesSecondaryRecordIncluded, overriding the secondaryCoverageFlag argument.
                this.SecondaryCoverageFlag = SecondaryCoverageFlag.YesSecondaryRecordIncluded;
                this.SecondaryPolicyPlan = secondaryPolicy.PolicyPlanNumber;
                this.SecondaryDivisionSectionNumber = secondaryPolicy.DivisionSectionNumber;
                this.SecondaryPlanSubscriberID = secondaryPolicy.IdentificationNumber;
                this.SecondaryCardSequenceVersionNumber = secondaryPolicy.CardSequenceVersionNumber;
                this.SecondaryRelationshipCode = secondaryPolicy.RelationshipCode;
                if (secondaryPolicy.Subscriber != null)
                {
                    this.SecondarySubscribersBirthday = secondaryPolicy.Subscriber.Birthday;
                    this.SecondarySubscribersLastName = secondaryPolicy.Subscriber.LastName;
                    this.SecondarySubscribersFirstName = secondaryPolicy.Subscriber.FirstName;
                    this.SecondarySubscribersMiddleInitial = secondaryPolicy.Subscriber.MiddleInitial ?? " ";
                    this.SecondarySubscribersAddressLine1 = secondaryPolicy.Subscriber.Address1;
                    this.SecondarySubscribersAddressLine2 = secondaryPolicy.Subscriber.Address2;
                    this.SecondarySubscribersCity = secondaryPolicy.Subscriber.City;
                    this.SecondarySubscribersProvinceStateCode = secondaryPolicy.Subscriber.Province;
                    this.SecondarySubscribersPostalZIPCode = secondaryPolicy.Subscriber.Postal;
                    this.SecondaryLanguage = secondaryPolicy.Subscriber.Language;
                }
            }

            // GetDefault receives the constructor's provider or office number as its second
            // argument. The referring provider number draws on the QUATAVIO provider number in the same
            // way.
            this.BillingProviderNumber = this.GetDefault(billingProviderNumber, quatavioProviderNumber);
            this.BillingOfficeNumber = this.GetDefault(billingOfficeNumber, providerOfficeNumber);
            this.MaterialsForwarded = materialsForwarded;
            this.ReferringProviderNumber = this.GetDefault(referringProviderNumber, quatavioProviderNumber);
            this.ReferralReasonCode = referralReasonCode;
            this.EligibilityExceptionCode = eligibilityExceptionCode;
            this.NameofSchool = nameofSchool;
            this.PlanFlag = planFlag;

            this.AccidentDate = accidentDate;
            this.IsthisanInitialPlacementUpper = isthisanInitialPlacementUpper;
            this.DateofInitialPlacementUpper = dateofInitialPlacementUpper;
            this.IsthisanInitialPlacementLower = isthisanInitialPlacementLower;
            this.DateofInitialPlacementLower = dateofInitialPlacementLower;
            this.TreatmentRequiredfororthodonticpurposes = treatmentRequiredfororthodonticpurposes;
            this.MaxillaryProsthesisMaterial = maxillaryProsthesisMaterial;
            this.MandibularProsthesisMaterial = mandibularProsthesisMaterial;
            // The PlanRecord setter also sets C18: 1 for non-blank text and 0 for empty or
            // whitespace.
            this.PlanRecord = planRecord;

            this.CurrentPredeterminationPageNumber = currentPredeterminationPageNumber;
            this.LastPredeterminationPageNumber = lastPredeterminationPageNumber;

            // The flag decides whether the 37-character orthodontic block is written. With a null
            // record, the orthodontic fields keep their defaults and are not serialised.
            if (orthodonticRecord == null)
            {
                this.OrthodonticRecordFlag = 0;
            }
            else
            {
                this.OrthodonticRecordFlag = 1;
                this.EstimatedTreatmentStartDate = orthodonticRecord.EstimatedTreatmentStartingDate;
                this.FirstExaminationFee = orthodonticRecord.FirstExaminationFee;
                this.DiagnosticPhaseFee = orthodonticRecord.DiagnosticPhaseFee;
                this.InitialPayment = orthodonticRecord.InitialPayment;
                this.PaymentMode = orthodonticRecord.PaymentMode;
                this.TreatmentDuration = orthodonticRecord.TreatmentDuration;
                this.NumberofAnticipatedPayments = orthodonticRecord.NumberofAnticipatedPayments;
                this.AnticipatedPaymentAmount = orthodonticRecord.AnticipatedPaymentAmount;
            }

            // The length is computed last, after every field that affects the serialised size has
            // been set.
            SetMessageLength();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Predetermination"/> class with specified predetermination
        /// </summary>
        /// <param name="predetermination">The <see cref="Predetermination"/> object used for initializing a new instance</param>
        public Predetermination(Predetermination predetermination)
        {
            // Clear the containers
            this._Procedures.Clear();
            this.F06 = 0;
            this._ExtractedTeeths.Clear();
            this.F22 = 0;

            this.QUATAVIOProviderNumber = predetermination.QUATAVIOProviderNumber;
            this.ProviderOfficeNumber = predetermination.ProviderOfficeNumber;
            this.CarrierIdentificationNumber = predetermination.CarrierIdentificationNumber;
            this.OfficeSequenceNumber = predetermination.OfficeSequenceNumber;
            this.TransactionPrefix = predetermination.TransactionPrefix;
            this.SoftwareSystemID = predetermination.SoftwareSystemID;
            this.MaterialsForwarded = predetermination.MaterialsForwarded;
            this.CarrierTransactionCounter = predetermination.CarrierTransactionCounter;
            this.EncryptionMethod = predetermination.EncryptionMethod;
            this.BillingProviderNumber = predetermination.BillingProviderNumber;
            this.BillingOfficeNumber = predetermination.BillingOfficeNumber;
            this.ReferringProviderNumber = predetermination.ReferringProviderNumber;
            this.ReferralReasonCode = predetermination.ReferralReasonCode;
            this.PrimaryPolicyPlanNumber = predetermination.PrimaryPolicyPlanNumber;
            this.SubscriberIdentificationNumber = predetermination.SubscriberIdentificationNumber;
            this.RelationshipCode = predetermination.RelationshipCode;
            this.PatientsSex = predetermination.PatientsSex;
            this.PatientsBirthday = predetermination.PatientsBirthday;
            this.PatientsLastName = predetermination.PatientsLastName;
            this.PatientsFirstName = predetermination.PatientsFirstName;
            this.PatientsMiddleInitial = predetermination.PatientsMiddleInitial;
            this.EligibilityExceptionCode = predetermination.EligibilityExceptionCode;
            this.NameofSchool = predetermination.NameofSchool;
            this.PrimaryDivisionSectionNumber = predetermination.PrimaryDivisionSectionNumber;
            this.PlanFlag = predetermination.PlanFlag;
            this.PrimaryDependantCode = predetermination.PrimaryDependantCode;
            this.PlanRecordCount = predetermination.PlanRecordCount;
            this.PlanRecord = predetermination.PlanRecord;
            this.SubscribersBirthday = predetermination.SubscribersBirthday;
            this.SubscribersLastName = predetermination.SubscribersLastName;
            this.SubscribersFirstName = predetermination.SubscribersFirstName;
            this.SubscribersMiddleInitial = predetermination.SubscribersMiddleInitial;
            this.SubscribersAddressLine1 = predetermination.SubscribersAddressLine1;
            this.SubscribersAddressLine2 = predetermination.SubscribersAddressLine2;
            this.SubscribersCity = predetermination.SubscribersCity;
            this.SubscribersProvinceStateCode = predetermination.SubscribersProvinceStateCode;
            this.SubscribersPostalZIPCode = predetermination.SubscribersPostalZIPCode;
            this.LanguageoftheInsured = predetermination.LanguageoftheInsured;
            this.CardSequenceVersionNumber = predetermination.CardSequenceVersionNumber;
            this.SecondaryCarrierUniqueIDNumber = predetermination.SecondaryCarrierUniqueIDNumber;
            this.SecondaryPolicyPlan = predetermination.SecondaryPolicyPlan;
            this.SecondaryPlanSubscriberID = predetermination.SecondaryPlanSubscriberID;
            this.SecondarySubscribersBirthday = predetermination.SecondarySubscribersBirthday;
            this.SecondaryDivisionSectionNumber = predetermination.SecondaryDivisionSectionNumber;
            this.SecondaryRelationshipCode = predetermination.SecondaryRelationshipCode;
            this.SecondaryCardSequenceVersionNumber = predetermination.SecondaryCardSequenceVersionNumber;
            this.SecondarySubscribersLastName = predetermination.SecondarySubscribersLastName;
            this.SecondarySubscribersFirstName = predetermination.SecondarySubscribersFirstName;
            this.SecondarySubscribersMiddleInitial = predetermination.SecondarySubscribersMiddleInitial;
            this.SecondarySubscribersAddressLine1 = predetermination.SecondarySubscribersAddressLine1;
            this.SecondarySubscribersAddressLine2 = predetermination.SecondarySubscribersAddressLine2;
            this.SecondarySubscribersCity = predetermination.SecondarySubscribersCity;
            this.SecondarySubscribersProvinceStateCode = predetermination.SecondarySubscribersProvinceStateCode;
            this.SecondarySubscribersPostalZIPCode = predetermination.SecondarySubscribersPostalZIPCode;
            this.SecondaryLanguage = predetermination.SecondaryLanguage;
            this.SecondaryDependantCode = predetermination.SecondaryDependantCode;
            this.SecondaryCoverageFlag = predetermination.SecondaryCoverageFlag;
            this.SecondaryCarrierTransactionCounter = predetermination.SecondaryCarrierTransactionCounter;
            this.SecondaryRecordCount = predetermination.SecondaryRecordCount;
            this.AccidentDate = predetermination.AccidentDate;
            this.DateofInitialPlacementUpper = predetermination.DateofInitialPlacementUpper;
            this.TreatmentRequiredfororthodonticpurposes = predetermination.TreatmentRequiredfororthodonticpurposes;
            this.NumberofProceduresPerformed = predetermination.NumberofProceduresPerformed;
            this.IsthisanInitialPlacementUpper = predetermination.IsthisanInitialPlacementUpper;
            this.IsthisanInitialPlacementLower = predetermination.IsthisanInitialPlacementLower;
            this.DateofInitialPlacementLower = predetermination.DateofInitialPlacementLower;
            this.MaxillaryProsthesisMaterial = predetermination.MaxillaryProsthesisMaterial;
            this.MandibularProsthesisMaterial = predetermination.MandibularProsthesisMaterial;
            this.ExtractedTeethCount = predetermination.ExtractedTeethCount;
            this.OrthodonticRecordFlag = predetermination.OrthodonticRecordFlag;
            this.FirstExaminationFee = predetermination.FirstExaminationFee;
            this.DiagnosticPhaseFee = predetermination.DiagnosticPhaseFee;
            this.InitialPayment = predetermination.InitialPayment;
            this.PaymentMode = predetermination.PaymentMode;
            this.TreatmentDuration = predetermination.TreatmentDuration;
            this.NumberofAnticipatedPayments = predetermination.NumberofAnticipatedPayments;
            this.AnticipatedPaymentAmount = predetermination.AnticipatedPaymentAmount;
            this.EstimatedTreatmentStartDate = predetermination.EstimatedTreatmentStartDate;
            this.CurrentPredeterminationPageNumber = predetermination.CurrentPredeterminationPageNumber;
            this.LastPredeterminationPageNumber = predetermination.LastPredeterminationPageNumber;
            // The source's lists are copied, so adding or removing a procedure or tooth on one
            // object leaves the other's list and counts as they were.
            this._Procedures = new List<Procedures>(predetermination._Procedures);
            // The count is taken from the copied list, overriding the value copied from the source
            // above.
            this.NumberofProceduresPerformed = this._Procedures.Count;
            this._ExtractedTeeths = new List<ExtractedTeeth>(predetermination._ExtractedTeeths);
            this.ExtractedTeethCount = this._ExtractedTeeths.Count;

            SetMessageLength();
        }
        #endregion

        #region Header Fields
        /// <summary>
        /// These are fixed for this message type and version and are passed to each procedure and
        /// tooth this class creates.
        /// </summary>
        public override string A03 => "04";

        public override string A04 => "03";
        #endregion

        #region Transaction Header
        public string A06 { get; private set; }

        /// <summary>
        /// Gets or sets the Software System ID
        /// </summary>
        [IgnoreSetDefault]
        public string SoftwareSystemID
        {
            get { return this.A06; }
            set { this.A06 = this.ParseAndValidateAN(value, FieldValidators.A06Validator); }
        }

        public string A08 { get; private set; }

        /// <summary>
        /// Gets or sets the materials forwarded
        /// </summary>
        [IgnoreSetDefault]
        public MaterialsForwarded MaterialsForwarded
        {
            // Character-coded enums are stored as one-character strings, and the getter casts the
            // first character back. This would throw on an empty string.
            get { return (MaterialsForwarded)this.A08[0]; }
            set { this.A08 = this.ParseAndValidateAN(((char)value).ToString(), FieldValidators.A08V4Validator); }
        }

        public int A09 { get; private set; }

        /// <summary>
        /// Gets or sets the carrier transaction counter
        /// </summary>
        [IgnoreSetDefault]
        public int CarrierTransactionCounter
        {
            get { return this.A09; }
            set { this.A09 = this.ParseAndValidateN(value, FieldValidators.A09Validator); }
        }

        public int A10 { get; private set; }

        /// <summary>
        /// Gets or sets the encryption method
        /// </summary>
        [IgnoreSetDefault]
        public EncryptionMethod EncryptionMethod
        {
            get { return (EncryptionMethod)this.A10; }
            set { this.A10 = this.ParseAndValidateN((int)value, FieldValidators.A10Validator); }
        }

        public string B03 { get; private set; }

        /// <summary>
        /// Gets or sets the billing provider number
        /// </summary>
        [IgnoreSetDefault]
        public string BillingProviderNumber
        {
            get { return this.B03; }
            set { this.B03 = this.ParseAndValidateAN(value, FieldValidators.B03Validator); }
        }

        public string B04 { get; private set; }

        /// <summary>
        /// Gets or sets the billing office number
        /// </summary>
        [IgnoreSetDefault]
        public string BillingOfficeNumber
        {
            get { return this.B04; }
            set { this.B04 = this.ParseAndValidateAN(value, FieldValidators.B04Validator); }
        }

        public string B05 { get; private set; }

        /// <summary>
        /// Gets or Sets the Referring Provider Number
        /// </summary>
        [IgnoreSetDefault]
        public string ReferringProviderNumber
        {
            get { return this.B05; }
            set { this.B05 = this.ParseAndValidateAN(value, FieldValidators.B05Validator); }
        }

        public int B06 { get; private set; }

        /// <summary>
        /// Gets or sets the <see cref="ReferralReasonCode"/> for this transaction
        /// </summary>
        [IgnoreSetDefault]
        public ReferralReasonCode ReferralReasonCode
        {
            get { return (ReferralReasonCode)this.B06; }
            set { this.B06 = this.ParseAndValidateN((int)value, FieldValidators.B06Validator); }
        }
        #endregion

        #region Subscriber / Patient Information
        public string C01 { get; private set; }

        /// <summary>
        /// Gets or sets the Primary Policy Plan Number
        /// </summary>
        [IgnoreSetDefault]
        public string PrimaryPolicyPlanNumber
        {
            get { return this.C01; }
            set { this.C01 = this.ParseAndValidateAN(value, FieldValidators.C01V4Validator); }
        }

        public string C02 { get; private set; }

        /// <summary>
        /// Gets or sets the Subscriber Identification Number
        /// </summary>
        [IgnoreSetDefault]
        public string SubscriberIdentificationNumber
        {
            get { return this.C02; }
            set { this.C02 = this.ParseAndValidateAN(value, FieldValidators.C02V4Validator); }
        }

        public int C03 { get; private set; }

        /// <summary>
        /// Gets or sets the Relationship Code
        /// </summary>
        [IgnoreSetDefault]
        public RelationshipCode RelationshipCode
        {
            get { return (RelationshipCode)this.C03; }
            set { this.C03 = this.ParseAndValidateN((int)value, FieldValidators.C03Validator); }
        }

        public string C04 { get; private set; }

        /// <summary>
        /// Gets or sets the Patient's Sex
        /// </summary>
        [IgnoreSetDefault]
        public Gender PatientsSex
        {
            get { return (Gender)this.C04[0]; }
            set { this.C04 = this.ParseAndValidateA(((char)value).ToString(), FieldValidators.C04Validator); }
        }

        public DateTime C05 { get; private set; }

        /// <summary>
        /// Gets or sets the Patient's Date of Birth
        /// </summary>
        [IgnoreSetDefault]
        public DateTime PatientsBirthday
        {
            get { return this.C05; }
            set { this.C05 = this.ParseAndValidateQUATAVIODate(value, FieldValidators.C05Validator); }
        }

        public string C06 { get; private set; }

        /// <summary>
        /// Gets or sets the Patient's Last Name
        /// </summary>
        [IgnoreSetDefault]
        public string PatientsLastName
        {
            get { return this.C06; }
            set { this.C06 = this.ParseAndValidateA(value, FieldValidators.C06Validator); }
        }

        public string C07 { get; private set; }

        /// <summary>
        /// Gets or sets the Patients First Name
        /// </summary>
        [IgnoreSetDefault]
        public string PatientsFirstName
        {
            get { return this.C07; }
            set { this.C07 = this.ParseAndValidateA(value, FieldValidators.C07Validator); }
        }

        public string C08 { get; private set; }

        /// <summary>
        /// Gets or Sets the Patient's Middle Initial
        /// </summary>
        [IgnoreSetDefault]
        public string PatientsMiddleInitial
        {
            get { return this.C08; }
            set { this.C08 = this.ParseAndValidateA(value, FieldValidators.C08Validator); }
        }

        public int C09 { get; private set; }

        /// <summary>
        /// Gets or sets the <see cref="Version4.EligibilityExceptionCodeV4"/> for this transaction
        /// </summary>
        [IgnoreSetDefault]
        public EligibilityExceptionCodeV4 EligibilityExceptionCode
        {
            get { return (EligibilityExceptionCodeV4)this.C09; }
            set { this.C09 = this.ParseAndValidateN((int)value, FieldValidators.C09V4Validator); }
        }

        public string C10 { get; private set; }

        /// <summary>
        /// Gets or sets the name of School in which patient is attending.
        /// </summary>
        [IgnoreSetDefault]
        public string NameofSchool
        {
            get { return this.C10; }
            set { this.C10 = this.ParseAndValidateAN(value, FieldValidators.C10Validator); }
        }

        public string C11 { get; private set; }

        /// <summary>
        /// Gets or sets the Primary Division / Section Number
        /// </summary>
        [IgnoreSetDefault]
        public string PrimaryDivisionSectionNumber
        {
            get { return this.C11; }
            set { this.C11 = this.ParseAndValidateAN(value, FieldValidators.C11Validator); }
        }

        public string C12 { get; private set; }

        /// <summary>
        /// Gets or sets the Plan Flag
        /// </summary>
        [IgnoreSetDefault]
        public PlanFlag PlanFlag
        {
            get { return (PlanFlag)this.C12[0]; }
            set { this.C12 = this.ParseAndValidateA(((char)value).ToString(), FieldValidators.C12Validator); }
        }

        public int C17 { get; private set; }

        /// <summary>
        /// Gets or sets the Primary Dependant Code
        /// </summary>
        [IgnoreSetDefault]
        public int PrimaryDependantCode
        {
            get { return this.C17; }
            set { this.C17 = this.ParseAndValidateN(value, FieldValidators.C17Validator); }
        }

        public int C18 { get; private set; }

        /// <summary>
        /// Gets or sets the Plan Record Count
        /// </summary>
        [IgnoreSetDefault]
        public int PlanRecordCount
        {
            get { return this.C18; }
            set
            {
                // Setting the count to 0 also clears the plan record, so ToString writes neither
                // the 30-character block nor a stale value.
                this.C18 = this.ParseAndValidateN(value, FieldValidators.C18Validator);

                // if set to 0, set plan record to empty
                if (value == 0)
                    this.C19 = "";
            }
        }

        public string C19 { get; private set; }

        /// <summary>
        /// Gets or sets the Plan Record
        /// </summary>
        [IgnoreSetDefault]
        public string PlanRecord
        {
            get { return this.C19; }
            set
            {
                this.C19 = this.ParseAndValidateAN(value, FieldValidators.C19Validator);
                // Whitespace or empty text gives a count of 0, which drops the plan record from
                // the output even though C19 keeps the validated text.
                this.C18 = string.IsNullOrWhiteSpace(value) ? 0 : 1;
            }
        }
        #endregion

        #region Subscriber Information
        public DateTime D01 { get; private set; }

        /// <summary>
        /// Gets or sets the Subscriber's Date of Birth
        /// </summary>
        [IgnoreSetDefault]
        public DateTime SubscribersBirthday
        {
            get { return this.D01; }
            set { this.D01 = this.ParseAndValidateQUATAVIODate(value, FieldValidators.D01Validator); }
        }

        public string D02 { get; private set; }

        /// <summary>
        /// Gets or sets the Subscriber's Last Name
        /// </summary>
        [IgnoreSetDefault]
        public string SubscribersLastName
        {
            get { return this.D02; }
            set { this.D02 = this.ParseAndValidateAE(value, FieldValidators.D02Validator); }
        }

        public string D03 { get; private set; }

        /// <summary>
        /// Gets or sets the Subscriber's First Name
        /// </summary>
        [IgnoreSetDefault]
        public string SubscribersFirstName
        {
            get { return this.D03; }
            set { this.D03 = this.ParseAndValidateAE(value, FieldValidators.D03Validator); }
        }

        public string D04 { get; private set; }

        /// <summary>
        /// Gets or sets the Subscriber's Middle Initial
        /// </summary>
        [IgnoreSetDefault]
        public string SubscribersMiddleInitial
        {
            get { return this.D04; }
            set { this.D04 = this.ParseAndValidateAE(value, FieldValidators.D04Validator); }
        }

        public string D05 { get; private set; }

        /// <summary>
        /// Gets or sets the address 1 line of the subcriber
        /// </summary>
        [IgnoreSetDefault]
        public string SubscribersAddressLine1
        {
            get { return this.D05; }
            set { this.D05 = this.ParseAndValidateAEN(value, FieldValidators.D05Validator); }
        }

        public string D06 { get; private set; }

        /// <summary>
        /// Gets or sets the address 2 line of the subcriber
        /// </summary>
        [IgnoreSetDefault]
        public string SubscribersAddressLine2
        {
            get { return this.D06; }
            set { this.D06 = this.ParseAndValidateAEN(value, FieldValidators.D06Validator); }
        }

        public string D07 { get; private set; }

        /// <summary>
        /// Gets or sets the City of the Subscriber
        /// </summary>
        [IgnoreSetDefault]
        public string SubscribersCity
        {
            get { return this.D07; }
            set { this.D07 = this.ParseAndValidateAEN(value, FieldValidators.D07Validator); }
        }

        public string D08 { get; private set; }

        /// <summary>
        /// Gets or sets the Province / State Code of the subscriber
        /// </summary>
        [IgnoreSetDefault]
        public string SubscribersProvinceStateCode
        {
            get { return this.D08; }
            set { this.D08 = this.ParseAndValidateA(value, FieldValidators.D08Validator); }
        }

        public string D09 { get; private set; }

        /// <summary>
        /// Gets or sets the Postal / ZIP Code of the Subscriber
        /// </summary>
        [IgnoreSetDefault]
        public string SubscribersPostalZIPCode
        {
            get { return this.D09; }
            set { this.D09 = this.ParseAndValidateAN(value, FieldValidators.D09V4Validator); }
        }

        public string D10 { get; private set; }

        /// <summary>
        /// Gets or sets the <see cref="Language"/> of the Subscriber
        /// </summary>
        [IgnoreSetDefault]
        public Language LanguageoftheInsured
        {
            get { return (Language)this.D10[0]; }
            set { this.D10 = this.ParseAndValidateA(((char)value).ToString(), FieldValidators.D10V4Validator); }
        }

        public int D11 { get; private set; }

        /// <summary>
        /// Gets or sets the Card Sequence / Version Number
        /// </summary>
        [IgnoreSetDefault]
        public int CardSequenceVersionNumber
        {
            get { return this.D11; }
            set { this.D11 = this.ParseAndValidateN(value, FieldValidators.D11Validator); }
        }
        #endregion

        #region Secondary Subscriber Information
        public int E01 { get; private set; }

        /// <summary>
        /// Gets or sets the Secondary Carrier Unique Id
        /// </summary>
        [IgnoreSetDefault]
        public int SecondaryCarrierUniqueIDNumber
        {
            get { return this.E01; }
            set { this.E01 = this.ParseAndValidateN(value, FieldValidators.E01V4Validator); }
        }

        public string E02 { get; private set; }

        /// <summary>
        /// Gets or sets the Secondary Policy / Plan
        /// </summary>
        [IgnoreSetDefault]
        public string SecondaryPolicyPlan
        {
            get { return this.E02; }
            set { this.E02 = this.ParseAndValidateAN(value, FieldValidators.E02V4Validator); }
        }

        public string E03 { get; private set; }

        /// <summary>
        /// Gets or sets the Secondary Plan Subscriber ID
        /// </summary>
        [IgnoreSetDefault]
        public string SecondaryPlanSubscriberID
        {
            get { return this.E03; }
            set { this.E03 = this.ParseAndValidateAN(value, FieldValidators.E03V4Validator); }
        }

        public DateTime E04 { get; private set; }

        /// <summary>
        /// Gets or sets the Secondary Subscriber's Date of Birth
        /// </summary>
        [IgnoreSetDefault]
        public DateTime SecondarySubscribersBirthday
        {
            get { return this.E04; }
            set { this.E04 = this.ParseAndValidateQUATAVIODate(value, FieldValidators.E04V4Validator); }
        }

        public string E05 { get; private set; }

        /// <summary>
        /// Gets or sets the Secondary Division / Section Number
        /// </summary>
        [IgnoreSetDefault]
        public string SecondaryDivisionSectionNumber
        {
            get { return this.E05; }
            set { this.E05 = this.ParseAndValidateAN(value, FieldValidators.E05Validator); }
        }

        public int E06 { get; private set; }

        /// <summary>
        /// Gets or sets the Secondary Relationship Code
        /// </summary>
        [IgnoreSetDefault]
        public RelationshipCode SecondaryRelationshipCode
        {
            get { return (RelationshipCode)this.E06; }
            set { this.E06 = this.ParseAndValidateN((int)value, FieldValidators.E06Validator); }
        }

        public int E07 { get; private set; }

        /// <summary>
        /// Gets or sets the Secondary Card Sequence / Version Number
        /// </summary>
        [IgnoreSetDefault]
        public int SecondaryCardSequenceVersionNumber
        {
            get { return this.E07; }
            set { this.E07 = this.ParseAndValidateN(value, FieldValidators.E07Validator); }
        }

        public string E08 { get; private set; }

        /// <summary>
        /// Gets or sets the Secondary Subscriber's Last Name
        /// </summary>
        [IgnoreSetDefault]
        public string SecondarySubscribersLastName
        {
            get { return this.E08; }
            set { this.E08 = this.ParseAndValidateAE(value, FieldValidators.E08Validator); }
        }

        public string E09 { get; private set; }

        /// <summary>
        /// Gets or sets the Secondary Subscriber's First Name
        /// </summary>
        [IgnoreSetDefault]
        public string SecondarySubscribersFirstName
        {
            get { return this.E09; }
            set { this.E09 = this.ParseAndValidateAE(value, FieldValidators.E09Validator); }
        }

        public string E10 { get; private set; }

        /// <summary>
        /// Gets or sets the Secondary Subscriber's Middle Initial
        /// </summary>
        [IgnoreSetDefault]
        public string SecondarySubscribersMiddleInitial
        {
            get { return this.E10; }
            set { this.E10 = this.ParseAndValidateAE(value, FieldValidators.E10Validator); }
        }

        public string E11 { get; private set; }

        /// <summary>
        /// Gets or sets the Secondary Address 1 line of the subcriber
        /// </summary>
        [IgnoreSetDefault]
        public string SecondarySubscribersAddressLine1
        {
            get { return this.E11; }
            set { this.E11 = this.ParseAndValidateAEN(value, FieldValidators.E11Validator); }
        }

        public string E12 { get; private set; }

        /// <summary>
        /// Gets or sets the Secondary Address 2 line of the subcriber
        /// </summary>
        [IgnoreSetDefault]
        public string SecondarySubscribersAddressLine2
        {
            get { return this.E12; }
            set { this.E12 = this.ParseAndValidateAEN(value, FieldValidators.E12Validator); }
        }

        public string E13 { get; private set; }

        /// <summary>
        /// Gets or Sets the Secondary City of the Subscriber
        /// </summary>
        [IgnoreSetDefault]
        public string SecondarySubscribersCity
        {
            get { return this.E13; }
            set { this.E13 = this.ParseAndValidateAEN(value, FieldValidators.E13Validator); }
        }

        public string E14 { get; private set; }

        /// <summary>
        /// Gets or sets the Secondary Province / State Code of the subscriber
        /// </summary>
        [IgnoreSetDefault]
        public string SecondarySubscribersProvinceStateCode
        {
            get { return this.E14; }
            set { this.E14 = this.ParseAndValidateA(value, FieldValidators.E14Validator); }
        }

        public string E15 { get; private set; }

        /// <summary>
        /// Gets or sets the Secondary Postal / ZIP Code of the Subscriber
        /// </summary>
        [IgnoreSetDefault]
        public string SecondarySubscribersPostalZIPCode
        {
            get { return this.E15; }
            set { this.E15 = this.ParseAndValidateAN(value, FieldValidators.E15Validator); }
        }

        public string E16 { get; private set; }

        /// <summary>
        /// Gets or sets the Secondary Language of the Insured
        /// </summary>
        [IgnoreSetDefault]
        public Language SecondaryLanguage
        {
            get { return (Language)this.E16[0]; }
            set { this.E16 = this.ParseAndValidateA(((char)value).ToString(), FieldValidators.E16Validator); }
        }

        public int E17 { get; private set; }

        /// <summary>
        /// Gets or Sets the Secondary Dependant Code
        /// </summary>
        [IgnoreSetDefault]
        public int SecondaryDependantCode
        {
            get { return this.E17; }
            set { this.E17 = this.ParseAndValidateN(value, FieldValidators.E17Validator); }
        }

        public string E18 { get; private set; }

        /// <summary>
        /// Gets or sets the Secondary Coverage Flag
        /// </summary>
        [IgnoreSetDefault]
        public SecondaryCoverageFlag SecondaryCoverageFlag
        {
            get { return (SecondaryCoverageFlag)this.E18[0]; }
            set { this.E18 = this.ParseAndValidateA(((char)value).ToString(), FieldValidators.E18Validator); }
        }

        public int E19 { get; private set; }

        /// <summary>
        /// Gets or sets the Secondary Carrier Transaction Counter
        /// </summary>
        [IgnoreSetDefault]
        public int SecondaryCarrierTransactionCounter
        {
            get { return this.E19; }
            set { this.E19 = this.ParseAndValidateN(value, FieldValidators.E19Validator); }
        }

        public int E20 { get; private set; }

        /// <summary>
        /// Gets or sets the Secondary Record Count
        /// </summary>
        [IgnoreSetDefault]
        public int SecondaryRecordCount
        {
            get { return this.E20; }
            set { this.E20 = this.ParseAndValidateN(value, FieldValidators.E20Validator); }
        }
        #endregion

        #region Procedure Details
        public DateTime F02 { get; private set; }

        /// <summary>
        /// Gets or sets the Date of the Accident if <see cref="Procedures.ProcedureCode"/> is "APF" or "TPO"
        /// </summary>
        [IgnoreSetDefault]
        public DateTime AccidentDate
        {
            get { return this.F02; }
            set { this.F02 = this.ParseAndValidateQUATAVIODate(value, FieldValidators.F02Validator); }
        }

        public DateTime F04 { get; private set; }

        /// <summary>
        /// Gets or sets the <see cref="IsthisanInitialPlacementUpper"/> and <see cref="DateofInitialPlacementUpper"/> for Upper Field
        /// </summary>
        [IgnoreSetDefault]
        public DateTime DateofInitialPlacementUpper
        {
            get { return this.F04; }
            set { this.F04 = this.ParseAndValidateQUATAVIODate(value, FieldValidators.F04Validator); }
        }

        public string F05 { get; private set; }

        /// <summary>
        /// Gets or sets the Treatment Required for Orthodontic Purposes
        /// </summary>
        [IgnoreSetDefault]
        public TreatmentRequiredForOrthodonticPurposesV4 TreatmentRequiredfororthodonticpurposes
        {
            get { return (TreatmentRequiredForOrthodonticPurposesV4)this.F05[0]; }
            set { this.F05 = this.ParseAndValidateA(((char)value).ToString(), FieldValidators.F05Validator); }
        }

        public int F06 { get; private set; }

        /// <summary>
        /// Gets or sets the number of procedures in the message
        /// </summary>
        [IgnoreSetDefault]
        public int NumberofProceduresPerformed
        {
            get { return this.F06; }
            // The optional validator lets 0 through here, so an empty procedure list can be set
            // and loaded. Validate still reports any count outside 1–7.
            set { this.F06 = this.ParseAndValidateN(value, FieldValidators.F06OptionalValidator); }
        }

        public string F15 { get; private set; }

        /// <summary>
        /// Gets or sets the <see cref="IsThisAnInitialPlacementV4"/> for Upper Field
        /// </summary>
        [IgnoreSetDefault]
        public IsThisAnInitialPlacementV4 IsthisanInitialPlacementUpper
        {
            get { return (IsThisAnInitialPlacementV4)this.F15[0]; }
            set { this.F15 = this.ParseAndValidateA(((char)value).ToString(), FieldValidators.F15V4Validator); }
        }

        public string F18 { get; private set; }

        /// <summary>
        /// Gets or sets the <see cref="IsThisAnInitialPlacementV4"/> for Lower Field
        /// </summary>
        [IgnoreSetDefault]
        public IsThisAnInitialPlacementV4 IsthisanInitialPlacementLower
        {
            get { return (IsThisAnInitialPlacementV4)this.F18[0]; }
            set { this.F18 = this.ParseAndValidateA(((char)value).ToString(), FieldValidators.F18Validator); }
        }

        public DateTime F19 { get; private set; }

        /// <summary>
        /// Gets or sets the <see cref="IsthisanInitialPlacementLower"/> and <see cref="DateofInitialPlacementLower"/> for Lower Field
        /// </summary>
        [IgnoreSetDefault]
        public DateTime DateofInitialPlacementLower
        {
            get { return this.F19; }
            set { this.F19 = this.ParseAndValidateQUATAVIODate(value, FieldValidators.F19Validator); }
        }

        public int F20 { get; private set; }

        /// <summary>
        /// Gets or sets the <see cref="ProsthesisMaterial"/> of the Maxillary Prosthesis
        /// </summary>
        [IgnoreSetDefault]
        public ProsthesisMaterial MaxillaryProsthesisMaterial
        {
            get { return (ProsthesisMaterial)this.F20; }
            set { this.F20 = this.ParseAndValidateN((int)value, FieldValidators.F20Validator); }
        }

        public int F21 { get; private set; }

        /// <summary>
        /// Gets or sets the <see cref="ProsthesisMaterial"/> of the Mandibular Prosthesis
        /// </summary>
        [IgnoreSetDefault]
        public ProsthesisMaterial MandibularProsthesisMaterial
        {
            get { return (ProsthesisMaterial)this.F21; }
            set { this.F21 = this.ParseAndValidateN((int)value, FieldValidators.F21Validator); }
        }

        public int F22 { get; private set; }

        /// <summary>
        /// Gets or sets the number of extracted teeth in the message
        /// </summary>
        [IgnoreSetDefault]
        public int ExtractedTeethCount
        {
            get { return this.F22; }
            set { this.F22 = this.ParseAndValidateN(value, FieldValidators.F22Validator); }
        }

        public int F25 { get; private set; }

        /// <summary>
        /// Gets or sets the OrthodonticRecordFlag
        /// </summary>
        [IgnoreSetDefault]
        public int OrthodonticRecordFlag
        {
            get { return this.F25; }
            set { this.F25 = this.ParseAndValidateN(value, FieldValidators.F25Validator); }
        }

        public double F26 { get; private set; }

        /// <summary>
        /// Gets or sets the 'First Examination Fee' field of the Orthodontic Record
        /// </summary>
        [IgnoreSetDefault]
        public double FirstExaminationFee
        {
            get { return this.F26; }
            set { this.F26 = this.ParseAndValidateD(value, FieldValidators.F26Validator); }
        }

        public double F27 { get; private set; }

        /// <summary>
        /// Gets or sets the 'Diagnostic Phase Fee' field of the Orthodontic Record
        /// </summary>
        [IgnoreSetDefault]
        public double DiagnosticPhaseFee
        {
            get { return this.F27; }
            set { this.F27 = this.ParseAndValidateD(value, FieldValidators.F27Validator); }
        }

        public double F28 { get; private set; }

        /// <summary>
        /// Gets or sets the 'Initial Payment' field of the Orthodontic Record
        /// </summary>
        [IgnoreSetDefault]
        public double InitialPayment
        {
            get { return this.F28; }
            set { this.F28 = this.ParseAndValidateD(value, FieldValidators.F28Validator); }
        }

        public int F29 { get; private set; }

        /// <summary>
        /// Gets or sets the 'Payment Mode' field of the Orthodontic Record
        /// </summary>
        [IgnoreSetDefault]
        public PaymentMode PaymentMode
        {
            get { return (PaymentMode)this.F29; }
            set { this.F29 = this.ParseAndValidateN((int)value, FieldValidators.F29Validator); }
        }

        public int F30 { get; private set; }

        /// <summary>
        /// Gets or sets the 'Treatment Duration' field of the Orthodontic Record
        /// </summary>
        [IgnoreSetDefault]
        public int TreatmentDuration
        {
            get { return this.F30; }
            set { this.F30 = this.ParseAndValidateN(value, FieldValidators.F30Validator); }
        }

        public int F31 { get; private set; }

        /// <summary>
        /// Gets or sets the 'Number of Anticipated Payments' field of the Orthodontic Record
        /// </summary>
        [IgnoreSetDefault]
        public int NumberofAnticipatedPayments
        {
            get { return this.F31; }
            set { this.F31 = this.ParseAndValidateN(value, FieldValidators.F31Validator); }
        }

        public double F32 { get; private set; }

        /// <summary>
        /// Gets or sets the 'Anticipated Payment Amount' field of the Orthodontic Record
        /// </summary>
        [IgnoreSetDefault]
        public double AnticipatedPaymentAmount
        {
            get { return this.F32; }
            set { this.F32 = this.ParseAndValidateD(value, FieldValidators.F32Validator); }
        }

        public DateTime F37 { get; private set; }

        /// <summary>
        /// Gets or sets the 'Estimated Treatment Start Date' field of the Orthodontic Record
        /// </summary>
        [IgnoreSetDefault]
        public DateTime EstimatedTreatmentStartDate
        {
            get { return this.F37; }
            set { this.F37 = this.ParseAndValidateQUATAVIODate(value, FieldValidators.F37Validator); }
        }

        public int G46 { get; private set; }

        /// <summary>
        /// Gets or sets the current page number for the predetermination
        /// </summary>
        [IgnoreSetDefault]
        public int CurrentPredeterminationPageNumber
        {
            get { return this.G46; }
            set { this.G46 = this.ParseAndValidateN(value, FieldValidators.G46Validator); }
        }

        public int G47 { get; private set; }

        /// <summary>
        /// Gets or sets the last page number for the predetermination
        /// </summary>
        [IgnoreSetDefault]
        public int LastPredeterminationPageNumber
        {
            get { return this.G47; }
            set { this.G47 = this.ParseAndValidateN(value, FieldValidators.G47Validator); }
        }

        /// <summary>
        /// Gets the list of <see cref="Procedures"/>
        /// </summary>
        [IgnoreSetDefault]
        public ReadOnlyCollection<Procedures> Procedures => this._Procedures.AsReadOnly();
        #endregion

        #region Extracted Teeth
        /// <summary>
        /// Gets the list of <see cref="ExtractedTeeth"/>
        /// </summary>
        [IgnoreSetDefault]
        public ReadOnlyCollection<ExtractedTeeth> ExtractedTeeths => this._ExtractedTeeths.AsReadOnly();
        #endregion

        #region Overrides
        /// <summary>
        /// Loads the <see cref="Predetermination"/> message from specified message payload
        /// </summary>
        /// <param name="payload">The CDAnet V4 compatible message payload</param>
        public override void LoadMessage(string payload)
        {
            // Clear the containers
            this._Procedures.Clear();
            this._ExtractedTeeths.Clear();

            // First load the common header for any transaction
            base.LoadMessage(payload);

            // Parse the transaction header fields
            this.A06 = this.ParseAndValidateAN(payload, 28, FieldValidators.A06Validator);
            // A10 sits before A07 in the payload. The 5-digit message length A07 occupies 32–36,
            // the same span that ToString fills with the placeholder.
            this.A10 = this.ParseAndValidateN(payload, 31, FieldValidators.A10Validator);
            this.A07 = this.ParseAndValidateN(payload, 32, FieldValidators.A07V4Validator);
            this.A08 = this.ParseAndValidateAN(payload, 37, FieldValidators.A08V4Validator);
            this.A09 = this.ParseAndValidateN(payload, 38, FieldValidators.A09Validator);
            this.B01 = this.ParseAndValidateAN(payload, 43, FieldValidators.B01Validator);
            this.B02 = this.ParseAndValidateAN(payload, 52, FieldValidators.B02Validator);
            this.B03 = this.ParseAndValidateAN(payload, 56, FieldValidators.B03Validator);
            this.B04 = this.ParseAndValidateAN(payload, 65, FieldValidators.B04Validator);
            this.B05 = this.ParseAndValidateAN(payload, 69, FieldValidators.B05Validator);
            this.B06 = this.ParseAndValidateN(payload, 79, FieldValidators.B06Validator);

            // Subscriber / Patient Information
            this.C01 = this.ParseAndValidateAN(payload, 81, FieldValidators.C01V4Validator);
            this.C11 = this.ParseAndValidateAN(payload, 93, FieldValidators.C11Validator);
            this.C02 = this.ParseAndValidateAN(payload, 103, FieldValidators.C02V4Validator);
            this.C17 = this.ParseAndValidateN(payload, 115, FieldValidators.C17Validator);
            this.C03 = this.ParseAndValidateN(payload, 117, FieldValidators.C03Validator);
            this.C04 = this.ParseAndValidateA(payload, 118, FieldValidators.C04Validator);
            this.C05 = this.ParseAndValidateQUATAVIODate(payload, 119, FieldValidators.C05Validator);
            this.C06 = this.ParseAndValidateAE(payload, 127, FieldValidators.C06Validator);
            this.C07 = this.ParseAndValidateAE(payload, 152, FieldValidators.C07Validator);
            this.C08 = this.ParseAndValidateAE(payload, 167, FieldValidators.C08Validator);
            this.C09 = this.ParseAndValidateN(payload, 168, FieldValidators.C09V4Validator);
            this.C10 = this.ParseAndValidateAEN(payload, 169, FieldValidators.C10Validator);
            this.C12 = this.ParseAndValidateA(payload, 194, FieldValidators.C12Validator);
            this.C18 = this.ParseAndValidateN(payload, 195, FieldValidators.C18Validator);

            // Subscriber Information
            this.D01 = this.ParseAndValidateQUATAVIODate(payload, 196, FieldValidators.D01Validator);
            this.D02 = this.ParseAndValidateAE(payload, 204, FieldValidators.D02Validator);
            this.D03 = this.ParseAndValidateAE(payload, 229, FieldValidators.D03Validator);
            this.D04 = this.ParseAndValidateAE(payload, 244, FieldValidators.D04Validator);
            this.D05 = this.ParseAndValidateAEN(payload, 245, FieldValidators.D05Validator);
            this.D06 = this.ParseAndValidateAEN(payload, 275, FieldValidators.D06Validator);
            this.D07 = this.ParseAndValidateAEN(payload, 305, FieldValidators.D07Validator);
            this.D08 = this.ParseAndValidateA(payload, 325, FieldValidators.D08Validator);
            this.D09 = this.ParseAndValidateAN(payload, 327, FieldValidators.D09V4Validator);
            this.D10 = this.ParseAndValidateA(payload, 336, FieldValidators.D10V4Validator);
            this.D11 = this.ParseAndValidateN(payload, 337, FieldValidators.D11Validator);

            // Secondary Subscriber Information
            this.E18 = this.ParseAndValidateA(payload, 339, FieldValidators.E18Validator);
            this.E20 = this.ParseAndValidateN(payload, 340, FieldValidators.E20Validator);

            // Transaction Information
            this.F06 = this.ParseAndValidateN(payload, 341, FieldValidators.F06OptionalValidator);
            this.F22 = this.ParseAndValidateN(payload, 342, FieldValidators.F22Validator);
            this.F25 = this.ParseAndValidateN(payload, 344, FieldValidators.F25Validator);

            // The fixed part of the payload ends at 345. From here on, each block's start depends
            // on the flags and counts read above, so the order of these reads must match the order
            // that ToString writes.
            int index = 345;

            // Only the value 1 pulls in the secondary fields. Any other count leaves E01 through
            // E19 at their previous values.
            if (this.E20 == 1)
            {
                this.E19 = this.ParseAndValidateN(payload, 345, FieldValidators.E19Validator);
                this.E01 = this.ParseAndValidateN(payload, 351, FieldValidators.E01V4Validator);
                this.E02 = this.ParseAndValidateAN(payload, 357, FieldValidators.E02V4Validator);
                this.E05 = this.ParseAndValidateAN(payload, 369, FieldValidators.E05Validator);
                this.E03 = this.ParseAndValidateAN(payload, 379, FieldValidators.E03V4Validator);
                this.E17 = this.ParseAndValidateN(payload, 391, FieldValidators.E17Validator);
                this.E06 = this.ParseAndValidateN(payload, 393, FieldValidators.E06Validator);
                this.E04 = this.ParseAndValidateQUATAVIODate(payload, 394, FieldValidators.E04V4Validator);
                this.E08 = this.ParseAndValidateAE(payload, 402, FieldValidators.E08Validator);
                this.E09 = this.ParseAndValidateAE(payload, 427, FieldValidators.E09Validator);
                this.E10 = this.ParseAndValidateAE(payload, 442, FieldValidators.E10Validator);
                this.E11 = this.ParseAndValidateAEN(payload, 443, FieldValidators.E11Validator);
                this.E12 = this.ParseAndValidateAEN(payload, 473, FieldValidators.E12Validator);
                this.E13 = this.ParseAndValidateAEN(payload, 503, FieldValidators.E13Validator);
                this.E14 = this.ParseAndValidateA(payload, 523, FieldValidators.E14Validator);
                this.E15 = this.ParseAndValidateAN(payload, 525, FieldValidators.E15Validator);
                this.E16 = this.ParseAndValidateA(payload, 534, FieldValidators.E16Validator);
                this.E07 = this.ParseAndValidateN(payload, 535, FieldValidators.E07Validator);

                // The secondary block is 192 characters: it runs from 345 up to 537, where E07
                // ends (2 characters at 535). Without a secondary record (E20 = 0), F02 starts at
                // 345.
                index += 192;
            }

            this.F02 = this.ParseAndValidateQUATAVIODate(payload, index, FieldValidators.F02Validator);
            this.F15 = this.ParseAndValidateA(payload, index + 8, FieldValidators.F15V4Validator);
            this.F04 = this.ParseAndValidateQUATAVIODate(payload, index + 9, FieldValidators.F04Validator);
            this.F18 = this.ParseAndValidateA(payload, index + 17, FieldValidators.F18Validator);
            this.F19 = this.ParseAndValidateQUATAVIODate(payload, index + 18, FieldValidators.F19Validator);
            this.F05 = this.ParseAndValidateA(payload, index + 26, FieldValidators.F05Validator);
            this.F20 = this.ParseAndValidateN(payload, index + 27, FieldValidators.F20Validator);
            this.F21 = this.ParseAndValidateN(payload, index + 28, FieldValidators.F21Validator);

            // The fixed procedure block is 8+1+8+1+8+1+1+1 = 29 characters. Example: with no
            // secondary record, extracted teeth begin at 374.
            index = index + 29;
            for (var i = 1; i <= this.F22; i++)
            {
                this._ExtractedTeeths.Add(new ExtractedTeeth(this.A03, this.A04)
                {
                    F23 = this.ParseAndValidateN(payload, index, FieldValidators.F23Validator),
                    F24 = this.ParseAndValidateQUATAVIODate(payload, index + 2, FieldValidators.F24Validator),
                });

                // Each extracted tooth is 2 digits of tooth number plus an 8-character date. Two
                // teeth therefore move index from 374 to 394.
                index = index + 10;
            }

            this.G46 = this.ParseAndValidateN(payload, index, FieldValidators.G46Validator);
            this.G47 = this.ParseAndValidateN(payload, index + 1, FieldValidators.G47Validator);

            // The two page-number digits come after the teeth. Continuing the example, G46 is read
            // at 394, G47 at 395, and the next block starts at 396.
            index = index + 2;

            if (this.F25 == 1)
            {
                this.F37 = this.ParseAndValidateQUATAVIODate(payload, index, FieldValidators.F37Validator);
                this.F26 = this.ParseAndValidateD(payload, index + 8, FieldValidators.F26Validator);
                this.F27 = this.ParseAndValidateD(payload, index + 14, FieldValidators.F27Validator);
                this.F28 = this.ParseAndValidateD(payload, index + 20, FieldValidators.F28Validator);
                this.F29 = this.ParseAndValidateN(payload, index + 26, FieldValidators.F29Validator);
                this.F30 = this.ParseAndValidateN(payload, index + 27, FieldValidators.F30Validator);
                this.F31 = this.ParseAndValidateN(payload, index + 29, FieldValidators.F31Validator);
                this.F32 = this.ParseAndValidateD(payload, index + 31, FieldValidators.F32Validator);

                // The orthodontic record is 8+6+6+6+1+2+2+6 = 37 characters and is present only
                // when F25 is 1.
                index = index + 37;
            }

            // The loop counter i is passed to each validator so that errors can be tied to the
            // procedure line. Procedures follow the orthodontic record, not the teeth, and this
            // matches the write order in ToString.
            for (var i = 1; i <= this.F06; i++)
            {
                this._Procedures.Add(new Procedures(this.A03, this.A04)
                {
                    F07 = this.ParseAndValidateN(payload, index, FieldValidators.F07Validator, i),
                    F08 = this.ParseAndValidateAN(payload, index + 1, FieldValidators.F08V4Validator, i),
                    F10 = this.ParseAndValidateN(payload, index + 6, FieldValidators.F10Validator, i),
                    F11 = this.ParseAndValidateA(payload, index + 8, FieldValidators.F11Validator, i),
                    F12 = this.ParseAndValidateD(payload, index + 13, FieldValidators.F12Validator, i),
                    F34 = this.ParseAndValidateAN(payload, index + 19, FieldValidators.F34Validator, i),
                    F13 = this.ParseAndValidateD(payload, index + 24, FieldValidators.F13Validator, i),
                    F35 = this.ParseAndValidateAN(payload, index + 30, FieldValidators.F35Validator, i),
                    F36 = this.ParseAndValidateD(payload, index + 35, FieldValidators.F36Validator, i),
                    F16 = this.ParseAndValidateA(payload, index + 41, FieldValidators.F16Validator, i),
                    F17 = this.ParseAndValidateN(payload, index + 46, FieldValidators.F17Validator, i),
                });

                // Each procedure line is 1+5+2+5+6+5+6+5+6+5+2 = 48 characters. F06 lines are
                // read, so the plan record starts 48·F06 characters after the orthodontic block.
                index = index + 48;
            }

            // The plan record is the last field, 30 characters, and is read only when C18 is 1.
            if (this.C18 == 1)
                this.C19 = this.ParseAndValidateAN(payload, index, FieldValidators.C19Validator);

            // When there is no plan record, or the plan record read is blank, C02 is read again
            // from its fixed offset 103. This happens after every variable-length block has been
            // consumed.
            if (this.C18 == 0 || (this.C18 == 1 && this.C19 != null && this.C19.Trim().Length == 0))
                this.C02 = this.ParseAndValidateAN(payload, 103, FieldValidators.C02V4Validator);
        }

        /// <summary>
        /// Validates the details for the <see cref="Predetermination"/> message
        /// </summary>
        public override void Validate()
        {
            base.Validate();

            // A secondary record present with an unset secondary birthday is reported as an error.
            if (this.E20 == 1 && this.E04 == DateTime.MinValue)
            {
                this.AddValidationError(0, 30, "E04", this.E04.ToQUATAVIODate());
            }

            // When an initial placement is answered "N", its date must be set and must not be in
            // the future.
            if (this.F15 == "N")
            {
                if (this.F04 == DateTime.MinValue || this.F04 > DateTime.Now)
                {
                    this.AddValidationError(0, 39, "F04", this.F04.ToQUATAVIODate());
                }
            }

            if (this.F18 == "N")
            {
                if (this.F19 == DateTime.MinValue || this.F19 > DateTime.Now)
                {
                    this.AddValidationError(0, 91, "F19", this.F19.ToQUATAVIODate());
                }
            }

            // The procedure count is checked after the base validation and must be between 1 and
            // 7.
            if (this.F06 < 1 || this.F06 > 7)
            {
                this.AddValidationError(0, 34, "F06", this.F06.ToString());
            }
        }

        /// <summary>
        /// Returns the transaction data formatted as per CDAnet specification
        /// </summary>
        /// <returns>The transaction in a CDAnet specification format</returns>
        public override string ToString()
        {
            var builder = new System.Text.StringBuilder();

            // First append the common headers
            builder.Append(OutputAN(this.A01, 12));
            builder.Append(OutputN(this.A02, 6));
            builder.Append(OutputAN(this.A03, 2));
            builder.Append(OutputAN(this.A04, 2));
            builder.Append(OutputN(this.A05, 6));

            // Transaction Header
            builder.Append(OutputAN(this.A06, 3));
            builder.Append(OutputN(this.A10, 1));
            // These five asterisks are a placeholder that is replaced with the real length at the
            // end. No other field may contain "*****" before offset 32, because Replace is limited
            // to offsets 32–36.
            builder.Append(OutputTempMsgLength("*****", 5));
            builder.Append(OutputAN(this.A08, 1));
            builder.Append(OutputN(this.A09, 5));
            builder.Append(OutputAN(this.B01, 9));
            builder.Append(OutputAN(this.B02, 4));
            builder.Append(OutputAN(this.B03, 9));
            builder.Append(OutputAN(this.B04, 4));
            builder.Append(OutputAN(this.B05, 10));
            builder.Append(OutputN(this.B06, 2));

            // Subscriber / Patient Information
            builder.Append(OutputAN(this.C01, 12));
            builder.Append(OutputAN(this.C11, 10));
            builder.Append(OutputAN(this.C02, 12));
            builder.Append(OutputN(this.C17, 2));
            builder.Append(OutputN(this.C03, 1));
            builder.Append(OutputA(this.C04, 1));
            builder.Append(OutputQUATAVIODate(this.C05, 8));
            builder.Append(OutputAE(this.C06, 25));
            builder.Append(OutputAE(this.C07, 15));
            builder.Append(OutputAE(this.C08, 1));
            builder.Append(OutputN(this.C09, 1));
            builder.Append(OutputAEN(this.C10, 25));
            builder.Append(OutputA(this.C12, 1));
            builder.Append(OutputN(this.C18, 1));

            // Subscriber Information
            builder.Append(OutputQUATAVIODate(this.D01, 8));
            builder.Append(OutputAE(this.D02, 25));
            builder.Append(OutputAE(this.D03, 15));
            builder.Append(OutputAE(this.D04, 1));
            builder.Append(OutputAEN(this.D05, 30));
            builder.Append(OutputAEN(this.D06, 30));
            builder.Append(OutputAEN(this.D07, 20));
            builder.Append(OutputA(this.D08, 2));
            builder.Append(OutputAN(this.D09, 9));
            builder.Append(OutputA(this.D10, 1));
            builder.Append(OutputN(this.D11, 2));

            // Secondary Subscriber Information
            builder.Append(OutputA(this.E18, 1));
            builder.Append(OutputN(this.E20, 1));

            // Transaction Information
            builder.Append(OutputN(this.F06, 1));
            builder.Append(OutputN(this.F22, 2));
            builder.Append(OutputN(this.F25, 1));

            // The write order here must mirror LoadMessage exactly, or a round trip would place
            // later fields at the wrong offsets. The secondary block is written only when E20 is
            // 1, matching the 192-character skip in parsing.
            if (this.E20 == 1)
            {
                builder.Append(OutputN(this.E19, 6));
                builder.Append(OutputN(this.E01, 6));
                builder.Append(OutputAN(this.E02, 12));
                builder.Append(OutputAN(this.E05, 10));
                builder.Append(OutputAN(this.E03, 12));
                builder.Append(OutputN(this.E17, 2));
                builder.Append(OutputN(this.E06, 1));
                builder.Append(OutputQUATAVIODate(this.E04, 8));
                builder.Append(OutputAE(this.E08, 25));
                builder.Append(OutputAE(this.E09, 15));
                builder.Append(OutputAE(this.E10, 1));
                builder.Append(OutputAEN(this.E11, 30));
                builder.Append(OutputAEN(this.E12, 30));
                builder.Append(OutputAEN(this.E13, 20));
                builder.Append(OutputA(this.E14, 2));
                builder.Append(OutputAN(this.E15, 9));
                builder.Append(OutputA(this.E16, 1));
                builder.Append(OutputN(this.E07, 2));
            }

            builder.Append(OutputQUATAVIODate(this.F02, 8));
            builder.Append(OutputA(this.F15, 1));
            builder.Append(OutputQUATAVIODate(this.F04, 8));
            builder.Append(OutputA(this.F18, 1));
            builder.Append(OutputQUATAVIODate(this.F19, 8));
            builder.Append(OutputA(this.F05, 1));
            builder.Append(OutputN(this.F20, 1));
            builder.Append(OutputN(this.F21, 1));
            // Teeth are written in list order and are never sorted. Their count in the output
            // comes from the list, while the F22 value written above comes from the field, so the
            // two must be kept equal by the add and remove methods.
            foreach (var tooth in this._ExtractedTeeths)
            {
                builder.Append(OutputN(tooth.F23, 2));
                builder.Append(OutputQUATAVIODate(tooth.F24, 8));
            }
            builder.Append(OutputN(this.G46, 1));
            builder.Append(OutputN(this.G47, 1));

            if (this.F25 == 1)
            {
                builder.Append(OutputQUATAVIODate(this.F37, 8));
                builder.Append(OutputD(this.F26, 6));
                builder.Append(OutputD(this.F27, 6));
                builder.Append(OutputD(this.F28, 6));
                builder.Append(OutputN(this.F29, 1));
                builder.Append(OutputN(this.F30, 2));
                builder.Append(OutputN(this.F31, 2));
                builder.Append(OutputD(this.F32, 6));
            }

            // Procedures are written in list order. AddProcedure and RemoveProcedure reorder the
            // list through OrderProcedures, so the output follows that ordering rather than
            // insertion order.
            foreach (var procedure in this._Procedures)
            {
                builder.Append(OutputN(procedure.F07, 1));
                builder.Append(OutputAN(procedure.F08, 5));
                builder.Append(OutputN(procedure.F10, 2));
                builder.Append(OutputA(procedure.F11, 5));
                builder.Append(OutputD(procedure.F12, 6));
                builder.Append(OutputAN(procedure.F34, 5));
                builder.Append(OutputD(procedure.F13, 6));
                builder.Append(OutputAN(procedure.F35, 5));
                builder.Append(OutputD(procedure.F36, 6));
                builder.Append(OutputA(procedure.F16, 5));
                builder.Append(OutputN(procedure.F17, 2));
            }

            // The plan record is written only when C18 is 1. The PlanRecord setter keeps C18 at 0
            // for blank values, so a blank plan record adds no characters.
            if (this.C18 == 1)
            {
                builder.Append(OutputAN(this.C19, 30));
            }

            // The length is taken only after every optional block has been appended. Moving this
            // line up would record a short length.
            var messageLength = builder.Length;
            // The placeholder begins at 32: the header takes 12+6+2+2+6 = 28, then A06 takes 3 and
            // A10 takes 1. The length written includes the placeholder's own five characters, so
            // it equals the final string length.
            builder = builder.Replace("*****", this.OutputN(messageLength, 5), 32, 5);

            return builder.ToString();
        }

        /// <summary>
        /// Gets the parsed data for the class properties in specified <see cref="Language"/>
        /// </summary>
        /// <param name="language">The language for the message response parsing</param>
        /// <param name="includeHeaderFooter">Determines whether the header and footer should be included in the parsed message</param>
        /// <returns>Returns the parsed data for all the properties in this class in specified <see cref="Language"/></returns>
        public override string GetParsedVersion(Language language, bool includeHeaderFooter = true)
        {
            var builder = new System.Text.StringBuilder();

            // The header and footer can be left out so that this listing can be embedded in a
            // larger one.
            if (includeHeaderFooter)
                builder.Append(CodeDictionary.GetParsedVersionHeader(language));

            // B. Transaction Information
            builder.Append(CodeDictionary.GetParsingInfo("A01", language) + OutputAN(this.A01, 12));
            builder.Append(CodeDictionary.GetParsingInfo("A02", language) + OutputN(this.A02, 6));
            builder.Append(CodeDictionary.GetParsingInfo("A03", language) + OutputAN(this.A03, 2));
            builder.Append(CodeDictionary.GetParsingInfo("A04", language) + OutputAN(this.A04, 2));
            builder.Append(CodeDictionary.GetParsingInfo("A05", language) + OutputN(this.A05, 6));

            // Transaction Header
            builder.Append(CodeDictionary.GetParsingInfo("A06", language) + OutputAN(this.A06, 3));
            builder.Append(CodeDictionary.GetParsingInfo("A10", language) + OutputN(this.A10, 1));
            // Unlike ToString, this listing prints the A07 value directly, so it shows the stored
            // length rather than a recomputed one.
            builder.Append(CodeDictionary.GetParsingInfo("A07", language) + OutputN(this.A07, 5));
            builder.Append(CodeDictionary.GetParsingInfo("A08", language) + OutputAN(this.A08, 1));
            builder.Append(CodeDictionary.GetParsingInfo("A09", language) + OutputN(this.A09, 5));
            builder.Append(CodeDictionary.GetParsingInfo("B01", language) + OutputAN(this.B01, 9));
            builder.Append(CodeDictionary.GetParsingInfo("B02", language) + OutputAN(this.B02, 4));
            builder.Append(CodeDictionary.GetParsingInfo("B03", language) + OutputAN(this.B03, 9));
            builder.Append(CodeDictionary.GetParsingInfo("B04", language) + OutputAN(this.B04, 4));
            builder.Append(CodeDictionary.GetParsingInfo("B05", language) + OutputAN(this.B05, 10));
            builder.Append(CodeDictionary.GetParsingInfo("B06", language) + OutputN(this.B06, 2));

            // Subscriber / Patient Information
            builder.Append(CodeDictionary.GetParsingInfo("C01", language) + OutputAN(this.C01, 12));
            builder.Append(CodeDictionary.GetParsingInfo("C11", language) + OutputAN(this.C11, 10));
            builder.Append(CodeDictionary.GetParsingInfo("C02", language) + OutputAN(this.C02, 12));
            builder.Append(CodeDictionary.GetParsingInfo("C17", language) + OutputN(this.C17, 2));
            builder.Append(CodeDictionary.GetParsingInfo("C03", language) + OutputN(this.C03, 1));
            builder.Append(CodeDictionary.GetParsingInfo("C04", language) + OutputA(this.C04, 1));
            // The extra true argument selects a readable form for dates and amounts in this
            // listing. The raw serialisation omits it.
            builder.Append(CodeDictionary.GetParsingInfo("C05", language) + OutputQUATAVIODate(this.C05, 8, true));
            builder.Append(CodeDictionary.GetParsingInfo("C06", language) + OutputAE(this.C06, 25));
            builder.Append(CodeDictionary.GetParsingInfo("C07", language) + OutputAE(this.C07, 15));
            builder.Append(CodeDictionary.GetParsingInfo("C08", language) + OutputAE(this.C08, 1));
            builder.Append(CodeDictionary.GetParsingInfo("C09", language) + OutputN(this.C09, 1));
            builder.Append(CodeDictionary.GetParsingInfo("C10", language) + OutputAEN(this.C10, 25));
            builder.Append(CodeDictionary.GetParsingInfo("C12", language) + OutputA(this.C12, 1));
            builder.Append(CodeDictionary.GetParsingInfo("C18", language) + OutputN(this.C18, 1));

            // Subscriber Information
            builder.Append(CodeDictionary.GetParsingInfo("D01", language) + OutputQUATAVIODate(this.D01, 8, true));
            builder.Append(CodeDictionary.GetParsingInfo("D02", language) + OutputAE(this.D02, 25));
            builder.Append(CodeDictionary.GetParsingInfo("D03", language) + OutputAE(this.D03, 15));
            builder.Append(CodeDictionary.GetParsingInfo("D04", language) + OutputAE(this.D04, 1));
            builder.Append(CodeDictionary.GetParsingInfo("D05", language) + OutputAEN(this.D05, 30));
            builder.Append(CodeDictionary.GetParsingInfo("D06", language) + OutputAEN(this.D06, 30));
            builder.Append(CodeDictionary.GetParsingInfo("D07", language) + OutputAEN(this.D07, 20));
            builder.Append(CodeDictionary.GetParsingInfo("D08", language) + OutputA(this.D08, 2));
            builder.Append(CodeDictionary.GetParsingInfo("D09", language) + OutputAN(this.D09, 9));
            builder.Append(CodeDictionary.GetParsingInfo("D10", language) + OutputA(this.D10, 1));
            builder.Append(CodeDictionary.GetParsingInfo("D11", language) + OutputN(this.D11, 2));

            // Secondary Subscriber Information
            builder.Append(CodeDictionary.GetParsingInfo("E18", language) + OutputA(this.E18, 1));
            builder.Append(CodeDictionary.GetParsingInfo("E20", language) + OutputN(this.E20, 1));

            // Transaction Information
            builder.Append(CodeDictionary.GetParsingInfo("F06", language) + OutputN(this.F06, 1));
            builder.Append(CodeDictionary.GetParsingInfo("F22", language) + OutputN(this.F22, 2));
            builder.Append(CodeDictionary.GetParsingInfo("F25", language) + OutputN(this.F25, 1));

            // The listing follows the same conditional blocks as ToString, so only fields that
            // would be sent are shown.
            if (this.E20 == 1)
            {
                builder.Append(CodeDictionary.GetParsingInfo("E19", language) + OutputN(this.E19, 6));
                builder.Append(CodeDictionary.GetParsingInfo("E01", language) + OutputN(this.E01, 6));
                builder.Append(CodeDictionary.GetParsingInfo("E02", language) + OutputAN(this.E02, 12));
                builder.Append(CodeDictionary.GetParsingInfo("E05", language) + OutputAN(this.E05, 10));
                builder.Append(CodeDictionary.GetParsingInfo("E03", language) + OutputAN(this.E03, 12));
                builder.Append(CodeDictionary.GetParsingInfo("E17", language) + OutputN(this.E17, 2));
                builder.Append(CodeDictionary.GetParsingInfo("E06", language) + OutputN(this.E06, 1));
                builder.Append(CodeDictionary.GetParsingInfo("E04", language) + OutputQUATAVIODate(this.E04, 8, true));
                builder.Append(CodeDictionary.GetParsingInfo("E08", language) + OutputAE(this.E08, 25));
                builder.Append(CodeDictionary.GetParsingInfo("E09", language) + OutputAE(this.E09, 15));
                builder.Append(CodeDictionary.GetParsingInfo("E10", language) + OutputAE(this.E10, 1));
                builder.Append(CodeDictionary.GetParsingInfo("E11", language) + OutputAEN(this.E11, 30));
                builder.Append(CodeDictionary.GetParsingInfo("E12", language) + OutputAEN(this.E12, 30));
                builder.Append(CodeDictionary.GetParsingInfo("E13", language) + OutputAEN(this.E13, 20));
                builder.Append(CodeDictionary.GetParsingInfo("E14", language) + OutputA(this.E14, 2));
                builder.Append(CodeDictionary.GetParsingInfo("E15", language) + OutputAN(this.E15, 9));
                builder.Append(CodeDictionary.GetParsingInfo("E16", language) + OutputA(this.E16, 1));
                builder.Append(CodeDictionary.GetParsingInfo("E07", language) + OutputN(this.E07, 2));
            }

            builder.Append(CodeDictionary.GetParsingInfo("F02", language) + OutputQUATAVIODate(this.F02, 8, true));
            builder.Append(CodeDictionary.GetParsingInfo("F15", language) + OutputA(this.F15, 1));
            builder.Append(CodeDictionary.GetParsingInfo("F04", language) + OutputQUATAVIODate(this.F04, 8, true));
            builder.Append(CodeDictionary.GetParsingInfo("F18", language) + OutputA(this.F18, 1));
            builder.Append(CodeDictionary.GetParsingInfo("F19", language) + OutputQUATAVIODate(this.F19, 8, true));
            builder.Append(CodeDictionary.GetParsingInfo("F05", language) + OutputA(this.F05, 1));
            builder.Append(CodeDictionary.GetParsingInfo("F20", language) + OutputN(this.F20, 1));
            builder.Append(CodeDictionary.GetParsingInfo("F21", language) + OutputN(this.F21, 1));

            foreach (var tooth in this._ExtractedTeeths)
            {
                builder.Append(CodeDictionary.GetParsingInfo("F23", language) + OutputN(tooth.F23, 2));
                builder.Append(CodeDictionary.GetParsingInfo("F24", language) + OutputQUATAVIODate(tooth.F24, 8, true));
            }

            builder.Append(CodeDictionary.GetParsingInfo("G46", language) + OutputN(this.G46, 1));
            builder.Append(CodeDictionary.GetParsingInfo("G47", language) + OutputN(this.G47, 1));

            if (this.F25 == 1)
            {
                builder.Append(CodeDictionary.GetParsingInfo("F37", language) + OutputQUATAVIODate(this.F37, 8, true));
                builder.Append(CodeDictionary.GetParsingInfo("F26", language) + OutputD(this.F26, 6, true));
                builder.Append(CodeDictionary.GetParsingInfo("F27", language) + OutputD(this.F27, 6, true));
                builder.Append(CodeDictionary.GetParsingInfo("F28", language) + OutputD(this.F28, 6, true));
                builder.Append(CodeDictionary.GetParsingInfo("F29", language) + OutputN(this.F29, 1));
                builder.Append(CodeDictionary.GetParsingInfo("F30", language) + OutputN(this.F30, 2));
                builder.Append(CodeDictionary.GetParsingInfo("F31", language) + OutputN(this.F31, 2));
                builder.Append(CodeDictionary.GetParsingInfo("F32", language) + OutputD(this.F32, 6, true));
            }

            foreach (var procedure in this._Procedures)
            {
                builder.Append(CodeDictionary.GetParsingInfo("F07", language) + OutputN(procedure.F07, 1));
                builder.Append(CodeDictionary.GetParsingInfo("F08", language) + OutputAN(procedure.F08, 5));
                builder.Append(CodeDictionary.GetParsingInfo("F10", language) + OutputN(procedure.F10, 2));
                builder.Append(CodeDictionary.GetParsingInfo("F11", language) + OutputA(procedure.F11, 5));
                builder.Append(CodeDictionary.GetParsingInfo("F12", language) + OutputD(procedure.F12, 6, true));
                builder.Append(CodeDictionary.GetParsingInfo("F34", language) + OutputAN(procedure.F34, 5));
                builder.Append(CodeDictionary.GetParsingInfo("F13", language) + OutputD(procedure.F13, 6, true));
                builder.Append(CodeDictionary.GetParsingInfo("F35", language) + OutputAN(procedure.F35, 5));
                builder.Append(CodeDictionary.GetParsingInfo("F36", language) + OutputD(procedure.F36, 6, true));
                builder.Append(CodeDictionary.GetParsingInfo("F16", language) + OutputA(procedure.F16, 5));
                builder.Append(CodeDictionary.GetParsingInfo("F17", language) + OutputN(procedure.F17, 2));
            }

            if (this.C18 == 1)
            {
                builder.Append(CodeDictionary.GetParsingInfo("C19", language) + OutputAN(this.C19, 30));
            }

            if (includeHeaderFooter)
                builder.Append(CodeDictionary.GetParsedVersionFooter(language));

            return builder.ToString();
        }

        /// <summary>
        /// Gets the deidentified version of the transaction that is formatted as per CDAnet specification
        /// </summary>
        /// <returns>The deidentified version of the transaction, that is formatted as per CDAnet specification</returns>
        public override string GetDeIdentifiedVersion()
        {
            var builder = new System.Text.StringBuilder();

            // First append the common headers
            builder.Append(OutputAN(this.A01, 12));
            // The office sequence number is replaced with a constant six-digit value, so the field
            // keeps the width that the length calculation relies on.
            builder.Append("000001");
            builder.Append(OutputAN(this.A03, 2));
            builder.Append(OutputAN(this.A04, 2));
            builder.Append(OutputN(this.A05, 6));

            // Transaction Header
            builder.Append(OutputAN(this.A06, 3)); // Software Id - Do Not De-Identify
            builder.Append(OutputN(this.A10, 1)); // Encryption Method - Do Not De-Identify
            builder.Append(OutputTempMsgLength("*****", 5)); // Temporary Message Length - Do Not De-Identify
            builder.Append(OutputAN(this.A08, 1)); // Materials Forwarded - Do Not De-Identify
            builder.Append(OutputN(this.A09, 5)); // Carrier Transaction Counter - Do Not De-Identify
            builder.Append(OutputAN(this.B01, 9)); // QUATAVIO Provider Number - Do Not De-Identify
            builder.Append(OutputAN(this.B02, 4)); // Provider Office Number - Do Not De-Identify
            builder.Append(OutputAN(this.B03, 9)); // Billing Provider Number - Do Not De-Identify
            builder.Append(OutputAN(this.B04, 4)); // Billing Office Number - Do Not De-Identify
            builder.Append(OutputAN(this.B05, 10)); // Referring Provider Number - Do Not De-Identify
            builder.Append(OutputN(this.B06, 2)); // Referral Reason Code - Do Not De-Identify

            // Subscriber / Patient Information
            builder.Append("XXXXXXXXXXXX"); // Primary Policy / Plan Number - De-Identify
            builder.Append(OutputAN(this.C11, 10)); // Division / Section Number - Do Not De-Identify
            builder.Append("XXXXXXXXXXXX"); // Subscriber Identification Number - De-Identify
            builder.Append("00"); // Patient's Primary Dependant Code - Replace with zeroes
            builder.Append("5"); // Relationship Code - Replace with "self"
            builder.Append(OutputA(this.C04, 1)); // Gender - Do Not De-Identify
            // Only the year of the birthday survives; day and month are replaced by
            // DeIdentifyDayAndMonth, which must still return 8 characters.
            builder.Append(this.C05.DeIdentifyDayAndMonth()); // Patient Birthday - Only keep year the birthday
            builder.Append("X".PadRight(25, 'X')); // Patient Last Name - De-Identify
            builder.Append("X".PadRight(15, 'X')); // Patient First Name - De-Identify
            builder.Append("X"); // Patient Initial - De-Identify
            builder.Append("1"); // Eligibility Exception Code - Replace with 'Person is eligible'
            builder.Append("X".PadRight(25, 'X')); // Complete Name of the School - De-Identify
            builder.Append(OutputA(this.C12, 1)); // Plan Flag - Do Not De-Identify
            builder.Append(OutputN(this.C18, 1)); // Plan Record Count - Do Not De-Identify

            // Subscriber Information
            builder.Append(this.D01.DeIdentifyDayAndMonth()); // Subscriber's Birthday
            builder.Append("X".PadRight(25, 'X')); // Subscriber's Last Name
            builder.Append("X".PadRight(15, 'X')); // Subscriber's First Name
            builder.Append("X"); // Subscriber's Initial
            builder.Append("X".PadRight(30, 'X')); // Subscriber's Address Line 1
            builder.Append("X".PadRight(30, 'X')); // Subscriber's Address Line 2
            builder.Append("X".PadRight(20, 'X')); // Subscriber's City
            builder.Append(OutputA(this.D08, 2)); // Subscriber's Province/State Code
            // The postal code is passed through DeIdentifyPostalCode, whose result must stay 9
            // characters wide for the following offsets to hold.
            builder.Append(this.D09.DeIdentifyPostalCode(4)); // Subscriber's Postal/Zip Code
            builder.Append("E"); // Language of the Subscriber - Replace with "English"
            builder.Append("00"); // Sequence Version Number

            // Secondary Subscriber Information
            builder.Append(OutputA(this.E18, 1)); // Secondary Coverage Flag - Do not de-identify
            builder.Append(OutputN(this.E20, 1)); // Secondary Record Count - Do not de-identify

            // Transaction Information
            builder.Append(OutputN(this.F06, 1)); // Number of Procedures - Do not de-identify
            builder.Append(OutputN(this.F22, 2)); // Number of Extracted Teeth - Do not de-identify
            builder.Append(OutputN(this.F25, 1)); // Orthodontic Record Flag - Do not de-identify

            // The secondary block appears here only under the same E20 = 1 condition used by
            // ToString and LoadMessage.
            if (this.E20 == 1)
            {
                // Fill the fields
                builder.Append(OutputN(this.E19, 6)); // Secondary Carrier Transaction Counter - Do Not De-Identify
                builder.Append(OutputN(this.E01, 6)); // Secondary Carrier Unique ID Number - Do Not De-Identify
                builder.Append("X".PadRight(12, 'X')); // Secondary Policy / Plan - De-Identify
                builder.Append(OutputAN(this.E05, 10)); // Secondary Division / Section Number - Do Not De-Identify
                builder.Append("X".PadRight(12, 'X')); // Secondary Plan Subscriber ID - De-Identify
                builder.Append("00"); // Secondary Dependant Code - De-Identify
                builder.Append("5"); // Secondary Relationship Code - De-Identify
                // The secondary subscriber's birthday is replaced outright with a fixed date,
                // unlike the primary, which keeps the year.
                builder.Append("19700101"); // Secondary Subscriber's Birthday - De-Identify
                builder.Append("X".PadRight(25, 'X')); // Secondary Subscriber Last Name - De-Identify
                builder.Append("X".PadRight(15, 'X')); // Secondary Subscriber First Name - De-Identify
                builder.Append("X"); // Secondary Subscriber Initial - De-Identify
                builder.Append("X".PadRight(30, 'X')); // Secondary Subscriber Address Line 1 - De-Identify
                builder.Append("X".PadRight(30, 'X')); // Secondary Subscriber Address Line 2 - De-Identify
                builder.Append("X".PadRight(20, 'X')); // Secondary Subscriber City - De-Identify
                builder.Append(OutputA(this.E14, 2)); // Secondary Province/ State Code - Do Not De-Identify
                builder.Append(this.E15.DeIdentifyPostalCode(4)); // Secondary Postal / ZIP Code - De-Identify
                builder.Append("E"); // Secondary Language of the Insured - Update to English
                builder.Append("00"); // Secondary Card Sequence / Version Number - Update to 00
            }

            // Set the date of the treatment to first day of month and year
            builder.Append(this.F02.DeIdentifyDay()); // Date of Accident - De-Identify

            builder.Append(OutputA(this.F15, 1)); // Initial Placement for Upper - Do not de-identify

            // Set the date of the treatment to first day of month and year
            builder.Append(this.F04.DeIdentifyDay()); // Date of Initial Placement Upper - De-Identify

            builder.Append(OutputA(this.F18, 1)); // Initial Placement for Lower - Do not de-identify

            // Set the date of the treatment to first day of month and year
            builder.Append(this.F19.DeIdentifyDay()); // Date of Initial Placement Lower - De-Identify

            builder.Append(OutputA(this.F05, 1)); // Treatment Required for Orthodontic Purposes - Do not de-identify
            builder.Append(OutputN(this.F20, 1)); // Maxillary Prosthesis Material - Do not de-identify
            builder.Append(OutputN(this.F21, 1)); // Mandibular Prosthesis Material - Do not de-identify

            foreach (var tooth in this._ExtractedTeeths)
            {
                // Tooth numbers are kept; only the extraction date is de-identified.
                builder.Append(OutputN(tooth.F23, 2));
                builder.Append(tooth.F24.DeIdentifyDay());
            }

            builder.Append(OutputN(this.G46, 1)); // Predetermination Page Number - Do Not De-Identify
            builder.Append(OutputN(this.G47, 1)); // Last Predetermination Page Number - Do Not De-Identify

            if (this.F25 == 1)
            {
                builder.Append(this.F37.DeIdentifyDay()); // Estimated Treatment Start Date - De-Identify
                builder.Append(OutputD(this.F26, 6)); // 1st Examination Fee - Do Not De-Identify
                builder.Append(OutputD(this.F27, 6)); // Diagnostic Phase Fee - Do Not De-Identify
                builder.Append(OutputD(this.F28, 6)); // Initial Payment - Do Not De-Identify
                builder.Append(OutputN(this.F29, 1)); // Payment Mode - Do Not De-Identify
                builder.Append(OutputN(this.F30, 2)); // Treatment Duration - Do Not De-Identify
                builder.Append(OutputN(this.F31, 2)); // Number of Anticipated Payments - Do Not De-Identify
                builder.Append(OutputD(this.F32, 6)); // Anticipated Payment Amount - Do Not De-Identify
            }

            foreach (var procedure in this._Procedures)
            {
                builder.Append(OutputN(procedure.F07, 1)); // Procedure Line Number - Do Not De-Identify
                builder.Append(OutputAN(procedure.F08, 5)); // Procedure Code - Do Not De-Identify
                builder.Append(OutputN(procedure.F10, 2)); // International Tooth/Sextant/Quardor/Arch - Do Not De-Identify
                builder.Append(OutputA(procedure.F11, 5)); // Tooth Surface - Do Not De-Identify
                builder.Append(OutputD(procedure.F12, 6)); // Dentist's Fee Claimed - Do Not De-Identify
                builder.Append(OutputAN(procedure.F34, 5)); // Lab Procedure Code 1 - Do Not De-Identify
                builder.Append(OutputD(procedure.F13, 6)); // Fee of Lab Procedure 1 - Do Not De-Identify
                builder.Append(OutputAN(procedure.F35, 5)); // Lab Procedure Code 2 - Do Not De-Identify
                builder.Append(OutputD(procedure.F36, 6)); // Fee of Lab Procedure 2 - Do Not De-Identify
                builder.Append(OutputA(procedure.F16, 5)); // Procedure Type Code - Do Not De-Identify
                builder.Append(OutputN(procedure.F17, 2)); // Remarks Code - Do Not De-Identify
            }

            if (this.C18 == 1)
            {
                builder.Append(OutputAN(this.C19, 30)); // Plan Record - Do not de-identify
            }

            var messageLength = builder.Length;
            // As in ToString, the length is measured over the de-identified text. It matches
            // ToString's length only while every replacement keeps its field width.
            builder = builder.Replace("*****", this.OutputN(messageLength, 5), 32, 5);

            return builder.ToString();
        }

        /// <summary>
        /// Determines whether specified transaction field exist in this message class
        /// </summary>
        /// <param name="fieldDetail">The details for the field</param>
        /// <param name="fieldDataType">Returns the data type for the field</param>
        /// <returns>Boolean value that determines whether specified transaction field exist in this message class</returns>
        public override bool FieldCodeAdded(IndexedFieldDetail fieldDetail, out Type fieldDataType)
        {
            var returnFlag = false;
            fieldDataType = typeof(string);
            var bindingFlags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
            // Field codes are matched against the property names of Procedures. BindingFlags
            // include non-public members, so internal field-code properties such as F07 also
            // match.
            var property = typeof(Procedures).GetProperties(bindingFlags).FirstOrDefault(c => c.Name == fieldDetail.FieldCode);

            if (property != null && this.TransactionsPropertyExistIn(property))
            {
                if (fieldDetail.Index != -1)
                {
                    // The list is padded with new procedures up to fieldDetail.Index inclusive,
                    // numbered Index+1. Example: with 1 procedure and Index 2, lines 2 and 3 are
                    // added. If the list already covers the index, nothing is added and returnFlag
                    // stays false.
                    for (var i = this._Procedures.Count; i <= fieldDetail.Index; i++)
                    {
                        fieldDataType = property.PropertyType;
                        this._Procedures.Add(new Procedures(this.A03, this.A04)
                        {
                            F07 = i + 1,
                        });

                        returnFlag = true;
                    }
                }
                else
                {
                    fieldDataType = property.PropertyType;
                    // Index -1 always appends one new unnumbered procedure, even if the list is
                    // not empty.
                    this._Procedures.Add(new Procedures(this.A03, this.A04));

                    returnFlag = true;
                }
            }

            // The same code can match both Procedures and ExtractedTeeth. In that case both lists
            // may grow in one call, and fieldDataType ends up as the tooth property's type.
            property = typeof(ExtractedTeeth).GetProperties(bindingFlags).FirstOrDefault(c => c.Name == fieldDetail.FieldCode);

            if (property != null && this.TransactionsPropertyExistIn(property))
            {
                if (fieldDetail.Index != -1)
                {
                    for (var i = this._ExtractedTeeths.Count; i <= fieldDetail.Index; i++)
                    {
                        fieldDataType = property.PropertyType;
                        this._ExtractedTeeths.Add(new ExtractedTeeth(this.A03, this.A04));

                        returnFlag = true;
                    }
                }
                else
                {
                    fieldDataType = property.PropertyType;
                    this._ExtractedTeeths.Add(new ExtractedTeeth(this.A03, this.A04));

                    returnFlag = true;
                }
            }

            // The counts are rebuilt from the lists after padding. A07 is then set from a full
            // serialisation, because ToString's length depends on both counts.
            this.F06 = this._Procedures.Count;
            this.F22 = this._ExtractedTeeths.Count;
            // This runs ToString, so the cost of every call is a full serialisation of the
            // message.
            this.A07 = this.ToString().Length;

            return returnFlag;
        }
        #endregion

        #region Procedures
        /// <summary>
        /// Adds specified <see cref="Procedures"/> to the predetermination list
        /// </summary>
        /// <param name="procedure">The <see cref="Procedures"/> object to add</param>
        /// <returns>Returns the procedure line number for the procedure</returns>
        public int AddProcedure(Procedures procedure)
        {
            // Seven is the largest procedure count this class accepts. Validate reports an F06
            // outside 1–7, and the F06 field is one digit wide.
            if (this._Procedures.Count >= 7)
            {
                throw new MaximumLimitReachedException("Cannot add more than 7 procedures");
            }

            this._Procedures.Add(procedure);
            // Ordering runs after every add or remove so that serialisation and line-number
            // lookups see the same sequence. NumberofProceduresPerformed is then refreshed from
            // the list before the length is recomputed.
            this.OrderProcedures(this._Procedures);
            this.NumberofProceduresPerformed = this._Procedures.Count;

            this.SetMessageLength();

            // The line number is read after ordering, so it reflects whatever OrderProcedures
            // assigned or left on the object.
            return procedure.ProcedureLineNumber;
        }

        /// <summary>
        /// Removes specified <see cref="Procedures"/> from the a predetermination's procedure list
        /// </summary>
        /// <param name="procedure">The <see cref="Procedures"/> object to remove</param>
        public void RemoveProcedure(Procedures procedure)
        {
            this._Procedures.Remove(procedure);
            this.OrderProcedures(this._Procedures);
            this.NumberofProceduresPerformed = this._Procedures.Count;

            this.SetMessageLength();
        }

        /// <summary>
        /// Removes procedure that has specified <paramref name="procedureLineNumber"/>
        /// </summary>
        /// <param name="procedureLineNumber">The Procedure Line Number of the <see cref="Procedures"/> object to remove</param>
        public void RemoveProcedure(int procedureLineNumber)
        {
            // Every procedure carrying this line number is removed. When line numbers are
            // duplicated, all of them go. A number that is not present removes nothing and throws
            // nothing.
            this._Procedures.RemoveAll(p => p.ProcedureLineNumber == procedureLineNumber);
            this.OrderProcedures(this._Procedures);
            this.NumberofProceduresPerformed = this._Procedures.Count;

            this.SetMessageLength();
        }

        /// <summary>
        /// Sets Procedure Line Number (Field F07) for the Procedure object with the Procedure Line Number specified
        /// </summary>
        /// <param name="procedureLineNumber">The current Procedure Line Number (Field F07) of the procedure to be changed</param>
        /// <param name="value">The new Procedure Line Number (Field F07) for the procedure</param>
        public void SetProcedureLineNumber(int procedureLineNumber, int value)
        {
            var procedure = this._Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);

            if (procedure == null)
                throw new ArgumentOutOfRangeException($"Procedure does not exist for Line Number: {procedureLineNumber}");

            this.SetProcedureLineNumber(procedure, value);
        }

        /// <summary>
        /// Sets Procedure Line Number (Field F07) for the specified <see cref="Procedures"/> object
        /// </summary>
        /// <param name="procedure">The procedure object to be modified</param>
        /// <param name="value">The new Procedure Line Number (Field F07) for the procedure</param>
        public void SetProcedureLineNumber(Procedures procedure, int value)
        {
            // The procedure's current line number is passed as the error context before it is
            // replaced by the validated value.
            procedure.ProcedureLineNumber = this.ParseAndValidateN(value, FieldValidators.F07Validator, procedure.ProcedureLineNumber);
        }

        /// <summary>
        /// Sets Procedure Code (Field F08) for the procedure with the specified Procedure Line Number
        /// </summary>
        /// <param name="procedureLineNumber">The Procedure Line Number of the procedure to be modified</param>
        /// <param name="value">The new Procedure Code for the procedure</param>
        public void SetProcedureCode(int procedureLineNumber, string value)
        {
            var procedure = this._Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);

            if (procedure == null)
                throw new ArgumentOutOfRangeException($"Procedure does not exist for Line Number: {procedureLineNumber}");

            this.SetProcedureCode(procedure, value);
        }

        /// <summary>
        /// Sets Procedure Code (Field F08) for the specified <see cref="Procedures"/> object
        /// </summary>
        /// <param name="procedure">The procedure to be modified</param>
        /// <param name="value">The new Procedure Code for the procedure</param>
        public void SetProcedureCode(Procedures procedure, string value)
        {
            // The code is checked with F08V4Validator, the same rule LoadMessage uses for F08.
            procedure.ProcedureCode = this.ParseAndValidateAN(value, FieldValidators.F08V4Validator, procedure.ProcedureLineNumber);
        }

        /// <summary>
        /// Sets field F10 - International Tooth / Sextant / Quardor / Arch for the Procedure with Procedure Line Number that is specified
        /// </summary>
        /// <param name="procedureLineNumber">The Procedure Line Number of the procedure to be modified</param>
        /// <param name="value">The new value for <see cref="Procedures.InternationalToothSextantQuadorArch"/> field</param>
        public void SetInternationalToothSextantQuadorArch(int procedureLineNumber, int value)
        {
            var procedure = this._Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);

            if (procedure == null)
                throw new ArgumentOutOfRangeException($"Procedure does not exist for Line Number: {procedureLineNumber}");

            this.SetInternationalToothSextantQuadorArch(procedure, value);
        }

        /// <summary>
        /// Sets field F10 - International Tooth / Sextant / Quardor / Arch for the specified <see cref="Procedures"/> object
        /// </summary>
        /// <param name="procedure">The procedure to be modified</param>
        /// <param name="value">The new value for <see cref="Procedures.InternationalToothSextantQuadorArch"/> field</param>
        public void SetInternationalToothSextantQuadorArch(Procedures procedure, int value)
        {
            procedure.InternationalToothSextantQuadorArch = this.ParseAndValidateN(value, FieldValidators.F10Validator, procedure.ProcedureLineNumber);
        }

        /// <summary>
        /// Sets field F11 - Tooth Surface for the Procedure with Procedure Line Number that is specified
        /// </summary>
        /// <param name="procedureLineNumber">The Procedure Line Number of the procedure to be modified</param>
        /// <param name="value">The new value for <see cref="Procedures.ToothSurface"/> field</param>
        public void SetToothSurface(int procedureLineNumber, string value)
        {
            var procedure = this._Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);

            if (procedure == null)
                throw new ArgumentOutOfRangeException($"Procedure does not exist for Line Number: {procedureLineNumber}");

            this.SetToothSurface(procedure, value);
        }

        /// <summary>
        /// Sets field F11 - Tooth Surface for the specified <see cref="Procedures"/> object
        /// </summary>
        /// <param name="procedure">The procedure to be modified</param>
        /// <param name="value">The new value for <see cref="Procedures.ToothSurface"/> field</param>
        public void SetToothSurface(Procedures procedure, string value)
        {
            procedure.ToothSurface = this.ParseAndValidateA(value, FieldValidators.F11Validator, procedure.ProcedureLineNumber);
        }

        /// <summary>
        /// Sets field F12 - Dentist's Fee Claimed for the Procedure with Procedure Line Number that is specified
        /// </summary>
        /// <param name="procedureLineNumber">The Procedure Line Number of the procedure to be modified</param>
        /// <param name="value">The new value for <see cref="Procedures.DentistsFeeClaimed"/> field</param>
        public void SetDentistsFeeClaimed(int procedureLineNumber, double value)
        {
            var procedure = this._Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);

            if (procedure == null)
                throw new ArgumentOutOfRangeException($"Procedure does not exist for Line Number: {procedureLineNumber}");

            this.SetDentistsFeeClaimed(procedure, value);
        }

        /// <summary>
        /// Sets field F12 - Dentist's Fee Claimed for the specified <see cref="Procedures"/> object
        /// </summary>
        /// <param name="procedure">The procedure to be modified</param>
        /// <param name="value">The new value for <see cref="Procedures.DentistsFeeClaimed"/> field</param>
        public void SetDentistsFeeClaimed(Procedures procedure, double value)
        {
            procedure.DentistsFeeClaimed = this.ParseAndValidateD(value, FieldValidators.F12Validator, procedure.ProcedureLineNumber);
        }

        /// <summary>
        /// Sets field F34 - Lab Procedure Code 1 for the Procedure with Procedure Line Number that is specified
        /// </summary>
        /// <param name="procedureLineNumber">The Procedure Line Number of the procedure to be modified</param>
        /// <param name="value">The new value for <see cref="Procedures.LabProcedureCode1"/> field</param>
        public void SetLabProcedureCode1(int procedureLineNumber, string value)
        {
            var procedure = this._Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);

            if (procedure == null)
                throw new ArgumentOutOfRangeException($"Procedure does not exist for Line Number: {procedureLineNumber}");

            this.SetLabProcedureCode1(procedure, value);
        }

        /// <summary>
        /// Sets field F34 - Lab Procedure Code 1 for the specified <see cref="Procedures"/> object
        /// </summary>
        /// <param name="procedure">The procedure to be modified</param>
        /// <param name="value">The new value for <see cref="Procedures.LabProcedureCode1"/> field</param>
        public void SetLabProcedureCode1(Procedures procedure, string value)
        {
            procedure.LabProcedureCode1 = this.ParseAndValidateAN(value, FieldValidators.F34Validator, procedure.ProcedureLineNumber);
        }

        /// <summary>
        /// Sets field F13 - Fee of Lab Procedure 1 for the Procedure with Procedure Line Number that is specified
        /// </summary>
        /// <param name="procedureLineNumber">The Procedure Line Number of the procedure to be modified</param>
        /// <param name="value">The new value for <see cref="Procedures.LabProcedureFee1"/> field</param>
        public void SetLabProcedureFee1(int procedureLineNumber, double value)
        {
            var procedure = this._Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);

            if (procedure == null)
                throw new ArgumentOutOfRangeException($"Procedure does not exist for Line Number: {procedureLineNumber}");

            this.SetLabProcedureFee1(procedure, value);
        }

        /// <summary>
        /// Sets field F13 - Fee of Lab Procedure 1 for the specified <see cref="Procedures"/> object
        /// </summary>
        /// <param name="procedure">The procedure to be modified</param>
        /// <param name="value">The new value for <see cref="Procedures.LabProcedureFee1"/> field</param>
        public void SetLabProcedureFee1(Procedures procedure, double value)
        {
            procedure.LabProcedureFee1 = this.ParseAndValidateD(value, FieldValidators.F13Validator, procedure.ProcedureLineNumber);
        }

        /// <summary>
        /// Sets field F35 - Lab Procedure Code 2 for the Procedure with Procedure Line Number that is specified
        /// </summary>
        /// <param name="procedureLineNumber">The Procedure Line Number of the procedure to be modified</param>
        /// <param name="value">The new value for <see cref="Procedures.LabProcedureCode2"/> field</param>
        public void SetLabProcedureCode2(int procedureLineNumber, string value)
        {
            var procedure = this._Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);

            if (procedure == null)
                throw new ArgumentOutOfRangeException($"Procedure does not exist for Line Number: {procedureLineNumber}");

            this.SetLabProcedureCode2(procedure, value);
        }

        /// <summary>
        /// Sets field F35 - Lab Procedure Code 2 for the specified <see cref="Procedures"/> object
        /// </summary>
        /// <param name="procedure">The procedure to be modified</param>
        /// <param name="value">The new value for <see cref="Procedures.LabProcedureCode2"/> field</param>
        public void SetLabProcedureCode2(Procedures procedure, string value)
        {
            procedure.LabProcedureCode2 = this.ParseAndValidateAN(value, FieldValidators.F35Validator, procedure.ProcedureLineNumber);
        }

        /// <summary>
        /// Sets field F36 - Fee of Lab Procedure 2 for the Procedure with Procedure Line Number that is specified
        /// </summary>
        /// <param name="procedureLineNumber">The Procedure Line Number of the procedure to be modified</param>
        /// <param name="value">The new value for <see cref="Procedures.LabProcedureFee2"/> field</param>
        public void SetLabProcedureFee2(int procedureLineNumber, double value)
        {
            var procedure = this._Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);

            if (procedure == null)
                throw new ArgumentOutOfRangeException($"Procedure does not exist for Line Number: {procedureLineNumber}");

            this.SetLabProcedureFee2(procedure, value);
        }

        /// <summary>
        /// Sets field F36 - Fee of Lab Procedure 2 for the specified <see cref="Procedures"/> object
        /// </summary>
        /// <param name="procedure">The procedure to be modified</param>
        /// <param name="value">The new value for <see cref="Procedures.LabProcedureFee2"/> field</param>
        public void SetLabProcedureFee2(Procedures procedure, double value)
        {
            procedure.LabProcedureFee2 = this.ParseAndValidateD(value, FieldValidators.F36Validator, procedure.ProcedureLineNumber);
        }
        
        /// <summary>
        /// Sets field F16 - Procedure Type Code for the Procedure with Procedure Line Number that is specified
        /// </summary>
        /// <param name="procedureLineNumber">The Procedure Line Number of the procedure to be modified</param>
        /// <param name="value">The new value for <see cref="Procedures.ProcedureTypeCodes"/> field</param>
        public void SetProcedureTypeCodes(int procedureLineNumber, string value)
        {
            var procedure = this._Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);

            if (procedure == null)
                throw new ArgumentOutOfRangeException($"Procedure does not exist for Line Number: {procedureLineNumber}");

            this.SetProcedureTypeCodes(procedure, value);
        }

        /// <summary>
        /// Sets field F16 - Procedure Type Code for the specified <see cref="Procedures"/> object
        /// </summary>
        /// <param name="procedure">The procedure to be modified</param>
        /// <param name="value">The new value for <see cref="Procedures.ProcedureTypeCodes"/> field</param>
        public void SetProcedureTypeCodes(Procedures procedure, string value)
        {
            procedure.ProcedureTypeCodes = this.ParseAndValidateA(value, FieldValidators.F16Validator, procedure.ProcedureLineNumber);
        }

        /// <summary>
        /// Sets field F17 - Remarks Code for the Procedure with Procedure Line Number that is specified
        /// </summary>
        /// <param name="procedureLineNumber">The Procedure Line Number of the procedure to be modified</param>
        /// <param name="value">The new value for <see cref="Procedures.RemarksCode"/> field</param>
        public void SetRemarksCode(int procedureLineNumber, int value)
        {
            var procedure = this._Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);

            if (procedure == null)
                throw new ArgumentOutOfRangeException($"Procedure does not exist for Line Number: {procedureLineNumber}");

            this.SetRemarksCode(procedure, value);
        }

        /// <summary>
        /// Sets field F17 - Remarks Code for the specified <see cref="Procedures"/> object
        /// </summary>
        /// <param name="procedure">The <see cref="Procedures"/> object to be modified</param>
        /// <param name="value">The new value for <see cref="Procedures.RemarksCode"/> field</param>
        public void SetRemarksCode(Procedures procedure, int value)
        {
            procedure.RemarksCode = this.ParseAndValidateN(value, FieldValidators.F17Validator, procedure.ProcedureLineNumber);
        }
        #endregion

        #region Extracted Teeth
        /// <summary>
        /// Adds specified extracted tooth to the extracted teeth list
        /// </summary>
        /// <param name="extractedToothNumber">The extracted tooth number</param>
        /// <param name="extractionDate">The extraction date for the extracted tooth</param>
        /// <returns>The index of the added extracted tooth</returns>
        public int AddExtractedTooth(int extractedToothNumber, DateTime extractionDate)
        {
            // Fifty is the largest extracted-teeth count accepted here, and F22 is written as two
            // digits.
            if (this._ExtractedTeeths.Count >= 50)
            {
                throw new MaximumLimitReachedException("Cannot add more than 50 extracted teeths");
            }

            var extractedTeeth = new ExtractedTeeth(this.A03, this.A04)
            {
                ExtractedToothNumber = this.ParseAndValidateN(extractedToothNumber, FieldValidators.F23Validator),
                ExtractionDate = this.ParseAndValidateQUATAVIODate(extractionDate, FieldValidators.F24Validator),
            };

            this._ExtractedTeeths.Add(extractedTeeth);
            this.ExtractedTeethCount = this._ExtractedTeeths.Count;

            this.SetMessageLength();

            // The returned value is the list position, not the tooth number. A later removal
            // shifts the positions of the teeth that follow.
            return this._ExtractedTeeths.IndexOf(extractedTeeth);
        }

        /// <summary>
        /// Adds specified extracted tooth to the extracted teeth list
        /// </summary>
        /// <param name="extractedTeeth">The <see cref="ExtractedTeeth"/> object to add</param>
        /// <returns>Returns the index of the <see cref="ExtractedTeeth"/> object</returns>
        public int AddExtractedTooth(ExtractedTeeth extractedTeeth)
        {
            if (this._ExtractedTeeths.Count >= 50)
            {
                throw new MaximumLimitReachedException("Cannot add more than 50 extracted teeths");
            }

            // Unlike the overload above, this one adds the object without validating its fields.
            this._ExtractedTeeths.Add(extractedTeeth);
            this.ExtractedTeethCount = this._ExtractedTeeths.Count;

            this.SetMessageLength();
            return this._ExtractedTeeths.IndexOf(extractedTeeth);
        }

        /// <summary>
        /// Removes specified <see cref="ExtractedTeeth"/> from the extracted tooth list
        /// </summary>
        /// <param name="extractedTeeth">The <see cref="ExtractedTeeth"/> object to remove</param>
        public void RemoveExtractedTooth(ExtractedTeeth extractedTeeth)
        {
            this._ExtractedTeeths.Remove(extractedTeeth);
            this.ExtractedTeethCount = this._ExtractedTeeths.Count;

            this.SetMessageLength();
        }

        /// <summary>
        /// Removes extracted tooth with the specified Extracted Tooth Number from the extracted tooth list
        /// </summary>
        /// <param name="extractedToothNumber">The Extracted Tooth Number of the <see cref="ExtractedTeeth"/> to remove</param>
        public void RemoveExtractedTooth(int extractedToothNumber)
        {
            // All teeth with this number are removed. If none match, the list is unchanged apart
            // from the count and length being refreshed.
            this._ExtractedTeeths.RemoveAll(p => p.ExtractedToothNumber == extractedToothNumber);
            this.ExtractedTeethCount = this._ExtractedTeeths.Count;

            this.SetMessageLength();
        }

        /// <summary>
        /// Sets Extracted Tooth Number (Field F23) for the <see cref="ExtractedTeeth"/> object with the Extracted Tooth Number specified
        /// </summary>
        /// <param name="extractedToothNumber">The current Extracted Tooth Number (Field F23) of the extracted tooth to be changed</param>
        /// <param name="value">The new Extracted Tooth Number (Field F23) for the extracted tooth</param>
        public void SetExtractedToothNumber(int extractedToothNumber, int value)
        {
            // Lookup is by tooth number and returns the first match, so with duplicate numbers
            // only the first tooth is changed.
            var extractedTooth = this._ExtractedTeeths.FirstOrDefault(p => p.ExtractedToothNumber == extractedToothNumber);

            if (extractedTooth == null)
                throw new ArgumentOutOfRangeException($"Extracted teeth does not exist for Extracted Tooth Number: {extractedToothNumber}");

            this.SetExtractedToothNumber(extractedTooth, value);
        }

        /// <summary>
        /// Sets Extracted Tooth Number (Field F23) for the specified <see cref="ExtractedTeeth"/> object 
        /// </summary>
        /// <param name="extractedTeeth">The <see cref="ExtractedTeeth"/> object that needs to be modified</param>
        /// <param name="value">The new Extracted Tooth Number (Field F23) for the extracted tooth</param>
        public void SetExtractedToothNumber(ExtractedTeeth extractedTeeth, int value)
        {
            extractedTeeth.ExtractedToothNumber = this.ParseAndValidateN(value, FieldValidators.F23Validator);
        }

        /// <summary>
        /// Sets Extraction Date (Field F24) for the <see cref="ExtractedTeeth"/> object with the Extracted Tooth Number specified
        /// </summary>
        /// <param name="extractedToothNumber">The Extracted Tooth Number (Field F23) of the <see cref="ExtractedTeeth"/></param>
        /// <param name="value">The new Extraction Date (Field F24) for the <see cref="ExtractedTeeth"/></param>
        public void SetExtractionDate(int extractedToothNumber, DateTime value)
        {
            var extractedTooth = this._ExtractedTeeths.FirstOrDefault(p => p.ExtractedToothNumber == extractedToothNumber);

            if (extractedTooth == null)
                throw new ArgumentOutOfRangeException($"Extracted teeth does not exist for Extracted Tooth Number: {extractedToothNumber}");

            this.SetExtractionDate(extractedTooth, value);
        }

        /// <summary>
        /// Sets Extraction Date (Field F24) for the specified <see cref="ExtractedTeeth"/> object 
        /// </summary>
        /// <param name="extractedTeeth">The <see cref="ExtractedTeeth"/> object that needs to be modified</param>
        /// <param name="value">The new Extraction Date (Field F24) for the <see cref="ExtractedTeeth"/></param>
        public void SetExtractionDate(ExtractedTeeth extractedTeeth, DateTime value)
        {
            extractedTeeth.ExtractionDate = this.ParseAndValidateQUATAVIODate(value, FieldValidators.F24Validator);
        }
        #endregion

        #region Next Predetermination
        /// <summary>
        /// Generates the Current predetermination page for next page
        /// </summary>
        /// <returns>The next <see cref="Predetermination"/> object</returns>
        public Predetermination GenerateNextPredeterminationPage()
        {
            // The page number is a single digit, so 9 is the last page that can be generated.
            if (CurrentPredeterminationPageNumber >= 9)
            {
                throw new MaximumLimitReachedException($"Cannot get next Predetermination Page as Current Predetermination Page Number is: {this.CurrentPredeterminationPageNumber} already.");
            }

            // The new page copies every header, patient, subscriber, secondary and orthodontic
            // field through the validating setters. Any value that fails its validator here throws
            // before the page is returned.
            var predeterminationPage = new Predetermination
            {
                QUATAVIOProviderNumber = this.QUATAVIOProviderNumber,
                ProviderOfficeNumber = this.ProviderOfficeNumber,
                CarrierIdentificationNumber = this.CarrierIdentificationNumber,
                OfficeSequenceNumber = this.OfficeSequenceNumber,
                TransactionPrefix = this.TransactionPrefix,
                SoftwareSystemID = this.SoftwareSystemID,
                MaterialsForwarded = this.MaterialsForwarded,
                CarrierTransactionCounter = this.CarrierTransactionCounter,
                EncryptionMethod = this.EncryptionMethod,
                BillingProviderNumber = this.BillingProviderNumber,
                BillingOfficeNumber = this.BillingOfficeNumber,
                ReferringProviderNumber = this.ReferringProviderNumber,
                ReferralReasonCode = this.ReferralReasonCode,
                PrimaryPolicyPlanNumber = this.PrimaryPolicyPlanNumber,
                SubscriberIdentificationNumber = this.SubscriberIdentificationNumber,
                RelationshipCode = this.RelationshipCode,
                PatientsSex = this.PatientsSex,
                PatientsBirthday = this.PatientsBirthday,
                PatientsLastName = this.PatientsLastName,
                PatientsFirstName = this.PatientsFirstName,
                PatientsMiddleInitial = this.PatientsMiddleInitial,
                EligibilityExceptionCode = this.EligibilityExceptionCode,
                NameofSchool = this.NameofSchool,
                PrimaryDivisionSectionNumber = this.PrimaryDivisionSectionNumber,
                PlanFlag = this.PlanFlag,
                PrimaryDependantCode = this.PrimaryDependantCode,
                PlanRecordCount = this.PlanRecordCount,
                PlanRecord = this.PlanRecord,
                SubscribersBirthday = this.SubscribersBirthday,
                SubscribersLastName = this.SubscribersLastName,
                SubscribersFirstName = this.SubscribersFirstName,
                SubscribersMiddleInitial = this.SubscribersMiddleInitial,
                SubscribersAddressLine1 = this.SubscribersAddressLine1,
                SubscribersAddressLine2 = this.SubscribersAddressLine2,
                SubscribersCity = this.SubscribersCity,
                SubscribersProvinceStateCode = this.SubscribersProvinceStateCode,
                SubscribersPostalZIPCode = this.SubscribersPostalZIPCode,
                LanguageoftheInsured = this.LanguageoftheInsured,
                CardSequenceVersionNumber = this.CardSequenceVersionNumber,
                SecondaryCarrierUniqueIDNumber = this.SecondaryCarrierUniqueIDNumber,
                SecondaryPolicyPlan = this.SecondaryPolicyPlan,
                SecondaryPlanSubscriberID = this.SecondaryPlanSubscriberID,
                SecondarySubscribersBirthday = this.SecondarySubscribersBirthday,
                SecondaryDivisionSectionNumber = this.SecondaryDivisionSectionNumber,
                SecondaryRelationshipCode = this.SecondaryRelationshipCode,
                SecondaryCardSequenceVersionNumber = this.SecondaryCardSequenceVersionNumber,
                SecondarySubscribersLastName = this.SecondarySubscribersLastName,
                SecondarySubscribersFirstName = this.SecondarySubscribersFirstName,
                SecondarySubscribersMiddleInitial = this.SecondarySubscribersMiddleInitial,
                SecondarySubscribersAddressLine1 = this.SecondarySubscribersAddressLine1,
                SecondarySubscribersAddressLine2 = this.SecondarySubscribersAddressLine2,
                SecondarySubscribersCity = this.SecondarySubscribersCity,
                SecondarySubscribersProvinceStateCode = this.SecondarySubscribersProvinceStateCode,
                SecondarySubscribersPostalZIPCode = this.SecondarySubscribersPostalZIPCode,
                SecondaryLanguage = this.SecondaryLanguage,
                SecondaryDependantCode = this.SecondaryDependantCode,
                SecondaryCoverageFlag = this.SecondaryCoverageFlag,
                SecondaryCarrierTransactionCounter = this.SecondaryCarrierTransactionCounter,
                SecondaryRecordCount = this.SecondaryRecordCount,
                AccidentDate = this.AccidentDate,
                DateofInitialPlacementUpper = this.DateofInitialPlacementUpper,
                TreatmentRequiredfororthodonticpurposes = this.TreatmentRequiredfororthodonticpurposes,
                NumberofProceduresPerformed = this.NumberofProceduresPerformed,
                IsthisanInitialPlacementUpper = this.IsthisanInitialPlacementUpper,
                IsthisanInitialPlacementLower = this.IsthisanInitialPlacementLower,
                DateofInitialPlacementLower = this.DateofInitialPlacementLower,
                MaxillaryProsthesisMaterial = this.MaxillaryProsthesisMaterial,
                MandibularProsthesisMaterial = this.MandibularProsthesisMaterial,
                ExtractedTeethCount = this.ExtractedTeethCount,
                OrthodonticRecordFlag = this.OrthodonticRecordFlag,
                FirstExaminationFee = this.FirstExaminationFee,
                DiagnosticPhaseFee = this.DiagnosticPhaseFee,
                InitialPayment = this.InitialPayment,
                PaymentMode = this.PaymentMode,
                TreatmentDuration = this.TreatmentDuration,
                NumberofAnticipatedPayments = this.NumberofAnticipatedPayments,
                AnticipatedPaymentAmount = this.AnticipatedPaymentAmount,
                EstimatedTreatmentStartDate = this.EstimatedTreatmentStartDate,
                CurrentPredeterminationPageNumber = this.CurrentPredeterminationPageNumber + 1,
                LastPredeterminationPageNumber = this.LastPredeterminationPageNumber
            };

            // Clear the procedures list and extracted teeth list
            predeterminationPage._Procedures.Clear();
            predeterminationPage.F06 = 0;
            predeterminationPage._ExtractedTeeths.Clear();
            predeterminationPage.F22 = 0;

            // The length is computed only after the lists are cleared, so it reflects an empty
            // page.
            predeterminationPage.SetMessageLength();

            return predeterminationPage;
        }
        #endregion
    }
}
