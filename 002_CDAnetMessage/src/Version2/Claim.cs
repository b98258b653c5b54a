/*
 * Builds, parses, validates and prints one fixed-width claim message whose header carries "02" and
 * "01" through A03 and A04. Each wire field sits in a short-named property with a private setter,
 * paired with a readable property whose setter first runs the value through a ParseAndValidate
 * helper and its FieldValidators entry. LoadMessage reads the fields from fixed offsets, then one
 * 37-character block per procedure line. ToString writes them back in the same order and widths,
 * then patches the total length into the header. The procedure list is private: AddProcedure,
 * RemoveProcedure and FieldCodeAdded change it and then reset F06 and the message length, while
 * the Set* methods edit one line by number or by reference.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text;

namespace CDAnetMessage.Version2
{
    /// <summary>
    /// Builds on CDAnetMessage: its constructor receives the provider, office, carrier, sequence
    /// and prefix values, and this class extends its LoadMessage and Validate and calls its
    /// AddValidationError.
    /// </summary>
    public class Claim : CDAnetMessage
    {
        /// <summary>
        /// Holds the procedure lines. Only members of this class change it; callers see it through
        /// the read-only Procedures view.
        /// </summary>
        private List<Procedures> _Procedures { get; set; } = new List<Procedures>();
        /// <summary>
        /// Sets no claim fields; the values come later from LoadMessage or the property setters.
        /// </summary>
        public Claim() : base() { }

        /// <summary>
        /// Fills the message from a patient and a primary policy; patient and primaryPolicy must
        /// not be null, because their members are read directly. The default DateTime arguments
        /// reach the date setters as DateTime.MinValue.
        /// </summary>
        public Claim(
            string quatavioProviderNumber,
            string providerOfficeNumber,
            int carrierIdentificationNumber,
            int officeSequenceNumber,
            string softwareSystemId,
            Person patient,
            Policy primaryPolicy,
            int secondaryCarrier = 999999,
            Policy secondaryPolicy = null,
            EmailFlag emailFlag = EmailFlag.NoAdditionalInformation,
            EligibilityExceptionCodeV2 eligibilityExceptionCode = EligibilityExceptionCodeV2.CodeNotApplicable,
            string nameofSchool = "",
            PayeeCodeV2 payeeCode = PayeeCodeV2.PayTheDentist,
            DateTime accidentDate = new DateTime(),
            string predeterminationNumber = "",
            IsThisAnInitialPlacementV2 isthisanInitialPlacement = IsThisAnInitialPlacementV2.Yes,
            DateTime dateofInitialPlacement = new DateTime(),
            TreatmentRequiredForOrthodonticPurposesV2 treatmentRequiredfororthodonticpurposes = TreatmentRequiredForOrthodonticPurposesV2.No,
            string prefix = "HD*") :
            base(quatavioProviderNumber, providerOfficeNumber, carrierIdentificationNumber, officeSequenceNumber, prefix)
        {
            // The claim starts with no procedure lines and a count of zero; lines are added
            // afterwards with AddProcedure.
            _Procedures.Clear();
            F06 = 0;

            SoftwareSystemID = softwareSystemId;
            EMailFlag = emailFlag;

            PrimaryPolicyPlanNumber = primaryPolicy.PolicyPlanNumber;
            PrimaryDivisionSectionNumber = primaryPolicy.DivisionSectionNumber;
            SubscriberIdentificationNumber = primaryPolicy.IdentificationNumber;
            RelationshipCode = primaryPolicy.RelationshipCode;
            PatientsSex = patient.Sex;
            PatientsBirthday = patient.Birthday;
            PatientsLastName = patient.LastName;
            PatientsFirstName = patient.FirstName;
            // A null middle initial becomes a single space before validation, both here and for
            // the subscriber below.
            PatientsMiddleInitial = patient.MiddleInitial ?? " ";
            EligibilityExceptionCode = eligibilityExceptionCode;
            NameofSchool = nameofSchool;
            PayeeCode = payeeCode;
            PredeterminationNumber = predeterminationNumber;

            // D01 to D10 are set only when the primary policy has a subscriber; otherwise they
            // keep their defaults.
            if (primaryPolicy.Subscriber != null)
            {
                SubscribersBirthday = primaryPolicy.Subscriber.Birthday;
                SubscribersLastName = primaryPolicy.Subscriber.LastName;
                SubscribersFirstName = primaryPolicy.Subscriber.FirstName;
                SubscribersMiddleInitial = primaryPolicy.Subscriber.MiddleInitial ?? " ";
                SubscribersAddressLine1 = primaryPolicy.Subscriber.Address1;
                SubscribersAddressLine2 = primaryPolicy.Subscriber.Address2;
                SubscribersCity = primaryPolicy.Subscriber.City;
                SubscribersProvinceCode = primaryPolicy.Subscriber.Province;
                SubscribersPostalCode = primaryPolicy.Subscriber.Postal;
                SubscribersLanguage = primaryPolicy.Subscriber.Language;
            }

            // Written even when no secondary policy is given, so E01 receives 999999 unless the
            // caller passes another value.
            SecondaryCarrierUniqueIDNumber = secondaryCarrier;
            // With no secondary policy, E02 stays null, which SecondaryCarrierAvailable and
            // Validate read as no secondary coverage. E04 takes the birthday of the secondary
            // policy's subscriber only when that subscriber exists.
            if (secondaryPolicy != null)
            {
                SecondaryPolicyPlan = secondaryPolicy.PolicyPlanNumber;
                SecondaryPlanSubscriberID = secondaryPolicy.IdentificationNumber;
                if (secondaryPolicy.Subscriber != null)
                {
                    SpouseSignificantOtherBirthday = secondaryPolicy.Subscriber.Birthday;
                }

                SecondaryDivisionSectionNumber = secondaryPolicy.DivisionSectionNumber;
            }

            AccidentDate = accidentDate;
            DateofInitialPlacement = dateofInitialPlacement;
            TreatmentRequiredfororthodonticpurposes = treatmentRequiredfororthodonticpurposes;
            IsthisanInitialPlacement = isthisanInitialPlacement;

            // Called last, once every field and the zero procedure count are in place.
            SetMessageLength();
        }

        /// <summary>
        /// Copies every claim field from an existing claim. Only the payee code is replaced, plus
        /// the predetermination number when a non-blank one is given. The header values are copied
        /// through the base properties instead of being passed to a base constructor.
        /// </summary>
        public Claim(Claim claim, PayeeCodeV2 payeeCode = PayeeCodeV2.PayTheDentist, string predeterminationNumber = "") : base()
        {
            _Procedures.Clear();
            F06 = 0;

            // Transaction Header
            QUATAVIOProviderNumber = claim.QUATAVIOProviderNumber;
            ProviderOfficeNumber = claim.ProviderOfficeNumber;
            CarrierIdentificationNumber = claim.CarrierIdentificationNumber;
            OfficeSequenceNumber = claim.OfficeSequenceNumber;
            // The prefix is copied too, so the header of the copy matches the source.
            TransactionPrefix = claim.TransactionPrefix;

            SoftwareSystemID = claim.SoftwareSystemID;
            EMailFlag = claim.EMailFlag;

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
            PrimaryDivisionSectionNumber = claim.PrimaryDivisionSectionNumber;
            SubscribersBirthday = claim.SubscribersBirthday;
            SubscribersLastName = claim.SubscribersLastName;
            SubscribersFirstName = claim.SubscribersFirstName;
            SubscribersMiddleInitial = claim.SubscribersMiddleInitial;
            SubscribersAddressLine1 = claim.SubscribersAddressLine1;
            SubscribersAddressLine2 = claim.SubscribersAddressLine2;
            SubscribersCity = claim.SubscribersCity;
            SubscribersProvinceCode = claim.SubscribersProvinceCode;
            SubscribersPostalCode = claim.SubscribersPostalCode;
            SubscribersLanguage = claim.SubscribersLanguage;
            SecondaryCarrierUniqueIDNumber = claim.SecondaryCarrierUniqueIDNumber;
            SecondaryPolicyPlan = claim.SecondaryPolicyPlan;
            SecondaryPlanSubscriberID = claim.SecondaryPlanSubscriberID;
            SpouseSignificantOtherBirthday = claim.SpouseSignificantOtherBirthday;
            SecondaryDivisionSectionNumber = claim.SecondaryDivisionSectionNumber;
            PayeeCode = payeeCode;
            AccidentDate = claim.AccidentDate;
            // A null, empty or whitespace argument keeps the source value; for example, passing ""
            // copies the original F03.
            PredeterminationNumber = string.IsNullOrWhiteSpace(predeterminationNumber) ? claim.PredeterminationNumber : predeterminationNumber;
            DateofInitialPlacement = claim.DateofInitialPlacement;
            TreatmentRequiredfororthodonticpurposes = claim.TreatmentRequiredfororthodonticpurposes;
            IsthisanInitialPlacement = claim.IsthisanInitialPlacement;

            // ToList gives this claim its own list, so adding or removing lines here leaves the
            // source list alone. Both lists still hold the same Procedures objects, so editing a
            // line through one claim changes it in the other.
            _Procedures = claim.Procedures.ToList();
            // The copied count goes through NumberofProcedures, so the F06 validator checks it.
            NumberofProcedures = claim.Procedures.Count;

            SetMessageLength();
        }

        /// <summary>
        /// These two values are fixed for this message, and the same pair is passed to every
        /// Procedures object created in this class.
        /// </summary>
        public override string A03 => "02";
        public override string A04 => "01";

        /// <summary>
        /// Each short-named field is changed from outside only through the named property beside
        /// it, which validates the value before storing it.
        /// </summary>
        public string A06 { get; private set; }
        [IgnoreSetDefault]
        public string SoftwareSystemID { get => A06; set => A06 = ParseAndValidateAN(value, FieldValidators.A06Validator); }

        // Email Flag
        public string A08 { get; private set; }
        /// <summary>
        /// A08 keeps the flag's integer value as text; for example, a member with value 1 is stored
        /// as "1". The getter parses it back with int.Parse, so reading the flag before A08 is set
        /// throws.
        /// </summary>
        [IgnoreSetDefault]
        public EmailFlag EMailFlag { get => (EmailFlag)int.Parse(A08); set => A08 = ParseAndValidateAN(((int)value) + "", FieldValidators.A08V2Validator); }

        public string C01 { get; private set; }
        [IgnoreSetDefault]
        public string PrimaryPolicyPlanNumber { get => C01; set => C01 = ParseAndValidateAN(value, FieldValidators.C01V2Validator); }

        public string C02 { get; private set; }
        [IgnoreSetDefault]
        public string SubscriberIdentificationNumber { get => C02; set => C02 = ParseAndValidateAN(value, FieldValidators.C02V2Validator); }

        public int C03 { get; private set; }
        /// <summary>
        /// The enum is stored as its integer value in the numeric C03.
        /// </summary>
        [IgnoreSetDefault]
        public RelationshipCode RelationshipCode { get => (RelationshipCode)C03; set => C03 = ParseAndValidateN((int)value, FieldValidators.C03Validator); }

        public string C04 { get; private set; }
        /// <summary>
        /// C04 holds the enum's character value as a one-character string, and the getter casts its
        /// first character back, so C04 must be non-empty when read. D10, F05 and F15 follow the
        /// same pattern.
        /// </summary>
        [IgnoreSetDefault]
        public Gender PatientsSex { get => (Gender)C04[0]; set => C04 = ParseAndValidateA($"{(char)value}", FieldValidators.C04Validator); }

        public DateTime C05 { get; private set; }
        /// <summary>
        /// Dates go through ParseAndValidateQUATAVIODate with their own validator. The same form
        /// serves D01, E04, F02 and F04, and the F09 field of each procedure.
        /// </summary>
        [IgnoreSetDefault]
        public DateTime PatientsBirthday { get => C05; set => C05 = ParseAndValidateQUATAVIODate(value, FieldValidators.C05Validator); }

        public string C06 { get; private set; }
        [IgnoreSetDefault]
        public string PatientsLastName { get => C06; set => C06 = ParseAndValidateA(value, FieldValidators.C06Validator); }

        public string C07 { get; private set; }
        [IgnoreSetDefault]
        public string PatientsFirstName { get => C07; set => C07 = ParseAndValidateA(value, FieldValidators.C07Validator); }

        public string C08 { get; private set; }
        [IgnoreSetDefault]
        public string PatientsMiddleInitial { get => C08; set => C08 = ParseAndValidateA(value, FieldValidators.C08Validator); }

        public int C09 { get; private set; }
        [IgnoreSetDefault]
        public EligibilityExceptionCodeV2 EligibilityExceptionCode { get => (EligibilityExceptionCodeV2)C09; set => C09 = ParseAndValidateN((int)value, FieldValidators.C09V2Validator); }

        public string C10 { get; private set; }
        [IgnoreSetDefault]
        public string NameofSchool { get => C10; set => C10 = ParseAndValidateAN(value, FieldValidators.C10Validator); }

        public string C11 { get; private set; }
        [IgnoreSetDefault]
        public string PrimaryDivisionSectionNumber { get => C11; set => C11 = ParseAndValidateAN(value, FieldValidators.C11Validator); }

        public DateTime D01 { get; private set; }
        [IgnoreSetDefault]
        public DateTime SubscribersBirthday { get => D01; set => D01 = ParseAndValidateQUATAVIODate(value, FieldValidators.D01Validator); }

        /// <summary>
        /// The subscriber's name and address setters use the AE and AEN helper forms, while the
        /// patient's names use the A form.
        /// </summary>
        public string D02 { get; private set; }
        [IgnoreSetDefault]
        public string SubscribersLastName { get => D02; set => D02 = ParseAndValidateAE(value, FieldValidators.D02Validator); }

        public string D03 { get; private set; }
        [IgnoreSetDefault]
        public string SubscribersFirstName { get => D03; set => D03 = ParseAndValidateAE(value, FieldValidators.D03Validator); }

        public string D04 { get; private set; }
        [IgnoreSetDefault]
        public string SubscribersMiddleInitial { get => D04; set => D04 = ParseAndValidateAE(value, FieldValidators.D04Validator); }

        public string D05 { get; private set; }
        [IgnoreSetDefault]
        public string SubscribersAddressLine1 { get => D05; set => D05 = ParseAndValidateAEN(value, FieldValidators.D05Validator); }

        public string D06 { get; private set; }
        [IgnoreSetDefault]
        public string SubscribersAddressLine2 { get => D06; set => D06 = ParseAndValidateAEN(value, FieldValidators.D06Validator); }

        public string D07 { get; private set; }
        [IgnoreSetDefault]
        public string SubscribersCity { get => D07; set => D07 = ParseAndValidateAEN(value, FieldValidators.D07Validator); }

        public string D08 { get; private set; }
        [IgnoreSetDefault]
        public string SubscribersProvinceCode { get => D08; set => D08 = ParseAndValidateA(value, FieldValidators.D08Validator); }

        public string D09 { get; private set; }
        [IgnoreSetDefault]
        public string SubscribersPostalCode { get => D09; set => D09 = ParseAndValidateAN(value, FieldValidators.D09V2Validator); }

        public string D10 { get; private set; }
        [IgnoreSetDefault]
        public Language SubscribersLanguage { get => (Language)D10[0]; set => D10 = ParseAndValidateA($"{(char)value}", FieldValidators.D10V2Validator); }

        /// <summary>
        /// Numeric E01 is checked in Validate: when a secondary plan is present, a value of zero or
        /// less is reported.
        /// </summary>
        public int E01 { get; private set; }
        [IgnoreSetDefault]
        public int SecondaryCarrierUniqueIDNumber { get => E01; set => E01 = ParseAndValidateN(value, FieldValidators.E01V2Validator); }

        public string E02 { get; private set; }
        [IgnoreSetDefault]
        public string SecondaryPolicyPlan { get => E02; set => E02 = ParseAndValidateAN(value, FieldValidators.E02V2Validator); }

        public string E03 { get; private set; }
        [IgnoreSetDefault]
        public string SecondaryPlanSubscriberID { get => E03; set => E03 = ParseAndValidateAN(value, FieldValidators.E03V2Validator); }

        public DateTime E04 { get; private set; }
        [IgnoreSetDefault]
        public DateTime SpouseSignificantOtherBirthday { get => E04; set => E04 = ParseAndValidateQUATAVIODate(value, FieldValidators.E04V2Validator); }

        public string E05 { get; private set; }
        [IgnoreSetDefault]
        public string SecondaryDivisionSectionNumber { get => E05; set => E05 = ParseAndValidateAN(value, FieldValidators.E05Validator); }

        public int F01 { get; private set; }
        [IgnoreSetDefault]
        public PayeeCodeV2 PayeeCode { get => (PayeeCodeV2)F01; set => F01 = ParseAndValidateN((int)value, FieldValidators.F01V2Validator); }

        public DateTime F02 { get; private set; }
        [IgnoreSetDefault]
        public DateTime AccidentDate { get => F02; set => F02 = ParseAndValidateQUATAVIODate(value, FieldValidators.F02Validator); }

        public string F03 { get; private set; }
        [IgnoreSetDefault]
        public string PredeterminationNumber { get => F03; set => F03 = ParseAndValidateAN(value, FieldValidators.F03Validator); }


        public DateTime F04 { get; private set; }
        [IgnoreSetDefault]
        public DateTime DateofInitialPlacement { get => F04; set => F04 = ParseAndValidateQUATAVIODate(value, FieldValidators.F04Validator); }

        public string F05 { get; private set; }
        [IgnoreSetDefault]
        public TreatmentRequiredForOrthodonticPurposesV2 TreatmentRequiredfororthodonticpurposes
        {
            get => (TreatmentRequiredForOrthodonticPurposesV2)F05[0];
            set => F05 = ParseAndValidateA($"{(char)value}", FieldValidators.F05Validator);
        }

        /// <summary>
        /// F06 is the procedure count. LoadMessage uses it as the loop bound, and the methods that
        /// change the list reset it from the list's count.
        /// </summary>
        public int F06 { get; private set; }
        [IgnoreSetDefault]
        public int NumberofProcedures { get => F06; set => F06 = ParseAndValidateN(value, FieldValidators.F06Validator); }

        public string F15 { get; private set; }
        [IgnoreSetDefault]
        public IsThisAnInitialPlacementV2 IsthisanInitialPlacement
        {
            get => (IsThisAnInitialPlacementV2)F15[0];
            set => F15 = ParseAndValidateA($"{(char)value}", FieldValidators.F15V2Validator);
        }

        /// <summary>
        /// A live read-only view of the private list: it shows later changes, but callers cannot
        /// use it to add or remove lines.
        /// </summary>
        [IgnoreSetDefault]
        public ReadOnlyCollection<Procedures> Procedures => _Procedures.AsReadOnly();

        /// <summary>
        /// Clears the old lines first, so loading a second payload does not append to the first.
        /// Each offset is zero-based and equals the running sum of the widths ToString writes; for
        /// example, A06 is at 28 = 12+6+2+2+6.
        /// </summary>
        public override void LoadMessage(string payload)
        {
            _Procedures.Clear();
            base.LoadMessage(payload);

            // Transaction Header
            A06 = ParseAndValidateAN(payload, 28, FieldValidators.A06Validator);
            // A07 is read from the payload at 31 = 28+3, but ToString recomputes the length
            // instead of writing this stored value.
            A07 = ParseAndValidateN(payload, 31, FieldValidators.A07V2Validator);
            A08 = ParseAndValidateAN(payload, 35, FieldValidators.A08V2Validator);

            // Claim
            B01 = ParseAndValidateAN(payload, 36, FieldValidators.B01Validator);
            B02 = ParseAndValidateAN(payload, 45, FieldValidators.B02Validator);
            // C11 follows C01 at 57 = 49+8, which matches its place in ToString rather than its
            // name. E05 likewise sits between E02 and E03, and F15 comes before F04.
            C01 = ParseAndValidateAN(payload, 49, FieldValidators.C01V2Validator);
            C11 = ParseAndValidateAN(payload, 57, FieldValidators.C11Validator);
            C02 = ParseAndValidateAN(payload, 67, FieldValidators.C02V2Validator);
            C03 = ParseAndValidateN(payload, 78, FieldValidators.C03Validator);
            C04 = ParseAndValidateA(payload, 79, FieldValidators.C04Validator);
            C05 = ParseAndValidateQUATAVIODate(payload, 80, FieldValidators.C05Validator);
            C06 = ParseAndValidateA(payload, 88, FieldValidators.C06Validator);
            C07 = ParseAndValidateA(payload, 113, FieldValidators.C07Validator);
            C08 = ParseAndValidateA(payload, 128, FieldValidators.C08Validator);
            C09 = ParseAndValidateN(payload, 129, FieldValidators.C09V2Validator);
            C10 = ParseAndValidateAN(payload, 130, FieldValidators.C10Validator);
            D01 = ParseAndValidateQUATAVIODate(payload, 155, FieldValidators.D01Validator);
            D02 = ParseAndValidateA(payload, 163, FieldValidators.D02Validator);
            D03 = ParseAndValidateA(payload, 188, FieldValidators.D03Validator);
            D04 = ParseAndValidateA(payload, 203, FieldValidators.D04Validator);
            D05 = ParseAndValidateAN(payload, 204, FieldValidators.D05Validator);
            D06 = ParseAndValidateAN(payload, 234, FieldValidators.D06Validator);
            D07 = ParseAndValidateAN(payload, 264, FieldValidators.D07Validator);
            D08 = ParseAndValidateA(payload, 284, FieldValidators.D08Validator);
            D09 = ParseAndValidateAN(payload, 286, FieldValidators.D09V2Validator);
            D10 = ParseAndValidateA(payload, 292, FieldValidators.D10V2Validator);
            E01 = ParseAndValidateN(payload, 293, FieldValidators.E01V2Validator);
            E02 = ParseAndValidateAN(payload, 299, FieldValidators.E02V2Validator);
            E05 = ParseAndValidateAN(payload, 307, FieldValidators.E05Validator);
            E03 = ParseAndValidateAN(payload, 317, FieldValidators.E03V2Validator);
            E04 = ParseAndValidateQUATAVIODate(payload, 328, FieldValidators.E04V2Validator);
            F01 = ParseAndValidateN(payload, 336, FieldValidators.F01V2Validator);
            F02 = ParseAndValidateQUATAVIODate(payload, 337, FieldValidators.F02Validator);
            F03 = ParseAndValidateAN(payload, 345, FieldValidators.F03Validator);
            F15 = ParseAndValidateA(payload, 359, FieldValidators.F15V2Validator);
            F04 = ParseAndValidateQUATAVIODate(payload, 360, FieldValidators.F04Validator);
            F05 = ParseAndValidateA(payload, 368, FieldValidators.F05Validator);
            F06 = ParseAndValidateN(payload, 369, FieldValidators.F06Validator);

            // The fixed fields take 36 header characters plus 334 claim characters, so the first
            // procedure block starts at 370.
            int procedureStartIndex = 370;
            // Reads exactly F06 blocks, and the loop variable is the 1-based line number passed to
            // each helper. An F06 of 0 reads no blocks; otherwise the payload must hold at least
            // 370 + 37 × F06 characters.
            for (int procedureLineStart = 1; procedureLineStart <= F06; procedureLineStart++)
            {
                // Offsets inside a block follow the widths 1, 5, 8, 2, 5, 6, 6 and 4, which gives
                // +1, +6, +14, +16, +21, +27 and +33.
                var procedure = new Procedures(A03, A04)
                {
                    F07 = ParseAndValidateN(payload, procedureStartIndex, FieldValidators.F07Validator, procedureLineStart),
                    F08 = ParseAndValidateAN(payload, procedureStartIndex + 1, FieldValidators.F08V2Validator, procedureLineStart),
                    F09 = ParseAndValidateQUATAVIODate(payload, procedureStartIndex + 6, FieldValidators.F09Validator, procedureLineStart),
                    F10 = ParseAndValidateN(payload, procedureStartIndex + 14, FieldValidators.F10Validator, procedureLineStart),
                    F11 = ParseAndValidateA(payload, procedureStartIndex + 16, FieldValidators.F11Validator, procedureLineStart),
                    F12 = ParseAndValidateD(payload, procedureStartIndex + 21, FieldValidators.F12Validator, procedureLineStart),
                    F13 = ParseAndValidateD(payload, procedureStartIndex + 27, FieldValidators.F13Validator, procedureLineStart),
                    F14 = ParseAndValidateD(payload, procedureStartIndex + 33, FieldValidators.F14V2Validator, procedureLineStart)
                };

                // Runs after the block is parsed. A service date after today records error 74, and
                // a date earlier than one year before today records 75. For example, today's date
                // passes both checks, and the date exactly one year back still passes.
                if (procedure.DateofService > DateTime.Today)
                {
                    AddValidationError(procedure.ProcedureLineNumber, 74, nameof(procedure.F09), procedure.DateofService.ToQUATAVIODate());
                }
                if (procedure.DateofService < DateTime.Today.AddYears(-1))
                {
                    AddValidationError(procedure.ProcedureLineNumber, 75, nameof(procedure.F09), procedure.DateofService.ToQUATAVIODate());
                }

                _Procedures.Add(procedure);

                // The block width is 37 = 1+5+8+2+5+6+6+4, so the second line starts at 407 and
                // the seventh at 592.
                procedureStartIndex += 37;
            }
        }

        /// <summary>
        /// Runs base.Validate first, then adds errors for blank plan or subscriber numbers,
        /// incomplete secondary data, a bad initial-placement date, a line count outside 1 to 7,
        /// and future service dates.
        /// </summary>
        public override void Validate()
        {
            base.Validate();

            if (string.IsNullOrWhiteSpace(C01))
            {
                AddValidationError(0, 9, nameof(C01), C01);
            }

            if (string.IsNullOrWhiteSpace(C02))
            {
                AddValidationError(0, 11, nameof(C02), C02);
            }

            // The secondary fields are checked together only when E02 holds a real plan number;
            // for example, an E02 of eight zeros skips all five checks.
            if (SecondaryCarrierAvailable())
            {
                if (E01 <= 0)
                {
                    AddValidationError(0, 26, nameof(E01), E01.ToString());
                }

                if (string.IsNullOrWhiteSpace(E02))
                {
                    AddValidationError(0, 27, nameof(E02), E02);
                }

                if (string.IsNullOrWhiteSpace(E03))
                {
                    AddValidationError(0, 29, nameof(E03), E03);
                }

                // An E04 left at DateTime.MinValue counts as missing.
                if (E04 == DateTime.MinValue)
                {
                    AddValidationError(0, 30, nameof(E04), E04.ToQUATAVIODate());
                }

                if (string.IsNullOrWhiteSpace(E05))
                {
                    AddValidationError(0, 28, nameof(E05), E05);
                }
            }


            // When F15 holds "N", F04 must be set and must not be later than now.
            if (F15 == "N")
            {
                if (F04 == DateTime.MinValue || F04 > DateTime.Now)
                {
                    AddValidationError(0, 39, nameof(F04), F04.ToQUATAVIODate());
                }
            }

            // The accepted range is 1 to 7, so a claim with no lines fails here, and so does one
            // loaded with an F06 of 8.
            if (F06 < 1 || F06 > 7)
            {
                AddValidationError(0, 34, nameof(F06), F06.ToString());
            }

            // Unlike LoadMessage, this pass checks only future dates, compares them with
            // DateTime.Now, and reports each error against F07.
            foreach (var procedure in _Procedures)
            {
                if (procedure.F09 > DateTime.Now)
                {
                    AddValidationError(procedure.F07, 74, nameof(procedure.F09), procedure.F09.ToQUATAVIODate());
                }
            }

            if (string.IsNullOrWhiteSpace(C01))
            {
                AddValidationError(0, 9, nameof(C01), C01);
            }

            if (string.IsNullOrWhiteSpace(C02))
            {
                AddValidationError(0, 11, nameof(C02), C02);
            }

            // Ties E04 to E02: a blank E02 with a set E04 is reported, and so is a filled E02 with
            // an unset E04. For example, an E02 of eight zeros with no E04 still gets error 30
            // here, because that string is not blank.
            if (string.IsNullOrWhiteSpace(E02))
            {
                if (E04 != DateTime.MinValue)
                {
                    AddValidationError(0, 30, nameof(E04), E04.ToQUATAVIODate());
                }
            }
            else
            {
                if (E04 == DateTime.MinValue)
                {
                    AddValidationError(0, 30, nameof(E04), E04.ToQUATAVIODate());
                }
            }
        }

        /// <summary>
        /// A secondary plan counts as present only when E02 is neither blank nor eight zeros.
        /// </summary>
        private bool SecondaryCarrierAvailable()
        {
            return !string.IsNullOrWhiteSpace(E02) && E02 != "00000000";
        }

        /// <summary>
        /// Writes the fields in wire order at fixed widths with a four-character placeholder for
        /// the length, then overwrites the placeholder with the final length.
        /// </summary>
        public override string ToString()
        {
            var message = new StringBuilder();

            // Transaction Header
            message.Append(OutputAN(A01, 12)); // (3.1.1)
            message.Append(OutputN(A02, 6)); // (3.1.2)
            message.Append(OutputAN(A03, 2)); // (3.1.3)
            message.Append(OutputAN(A04, 2)); // (3.1.4)
            message.Append(OutputN(A05, 6)); // (3.1.5)
            message.Append(OutputAN(A06, 3)); // (3.1.6)
            // The placeholder sits at offset 31, the sum of the six widths before it.
            message.Append(OutputTempMsgLength("****", 4)); // (3.1.7)
            message.Append(OutputAN(A08, 1)); // (3.1.8)

            // Claim
            message.Append(OutputAN(B01, 9)); // (3.2.1)
            message.Append(OutputAN(B02, 4)); // (3.2.2)
            message.Append(OutputAN(C01, 8)); // (3.2.3)
            message.Append(OutputAN(C11, 10)); // (3.2.4)
            message.Append(OutputAN(C02, 11)); // (3.2.5)
            message.Append(OutputN(C03, 1)); // (3.2.6)
            message.Append(OutputA(C04, 1)); // (3.2.7)
            message.Append(OutputQUATAVIODate(C05, 8, false)); // (3.2.8)
            message.Append(OutputA(C06, 25)); // (3.2.9)
            message.Append(OutputA(C07, 15)); // (3.2.10)
            message.Append(OutputA(C08, 1)); // (3.2.11)
            message.Append(OutputN(C09, 1)); // (3.2.12)
            message.Append(OutputAN(C10, 25)); // (3.2.13)
            message.Append(OutputQUATAVIODate(D01, 8, false)); // (3.2.14)
            message.Append(OutputA(D02, 25)); // (3.2.15)
            message.Append(OutputA(D03, 15)); // (3.2.16)
            message.Append(OutputA(D04, 1)); // (3.2.17)
            message.Append(OutputAN(D05, 30)); // (3.2.18)
            message.Append(OutputAN(D06, 30)); // (3.2.19)
            message.Append(OutputAN(D07, 20)); // (3.2.20)
            message.Append(OutputA(D08, 2)); // (3.2.21)
            message.Append(OutputAN(D09, 6)); // (3.2.22)
            message.Append(OutputA(D10, 1)); // (3.2.23)
            message.Append(OutputN(E01, 6)); // (3.2.24)
            message.Append(OutputAN(E02, 8)); // (3.2.25)
            message.Append(OutputAN(E05, 10)); // (3.2.26)
            message.Append(OutputAN(E03, 11)); // (3.2.27)
            message.Append(OutputQUATAVIODate(E04, 8, false)); // (3.2.28)
            message.Append(OutputN(F01, 1)); // (3.2.29)
            message.Append(OutputQUATAVIODate(F02, 8, false)); // (3.2.30)
            message.Append(OutputAN(F03, 14)); // (3.2.31)
            message.Append(OutputA(F15, 1)); // (3.2.32)
            message.Append(OutputQUATAVIODate(F04, 8, false)); // (3.2.33)
            message.Append(OutputA(F05, 1)); // (3.2.34)
            message.Append(OutputN(F06, 1)); // (3.2.35)

            // Each line adds 37 characters, so when every field fills its width the total is 370
            // plus 37 per line; for example, two lines give 444.
            foreach (var procedure in _Procedures)
            {
                message.Append(OutputN(procedure.F07, 1)); // (3.2.35.1)
                message.Append(OutputAN(procedure.F08, 5)); // (3.2.35.2)
                message.Append(OutputQUATAVIODate(procedure.F09, 8, false)); // (3.2.35.3)
                message.Append(OutputN(procedure.F10, 2)); // (3.2.35.4)
                message.Append(OutputA(procedure.F11, 5)); // (3.2.35.5)
                message.Append(OutputD(procedure.F12, 6, false)); // (3.2.35.6)
                message.Append(OutputD(procedure.F13, 6, false)); // (3.2.35.7)
                message.Append(OutputD(procedure.F14, 4, false)); // (3.2.35.8)
            }

            // The length is taken after the procedure lines are appended, so it covers the whole
            // message, placeholder included.
            var messageLength = message.Length;
            // The Replace call is limited to the four characters starting at 31, so a "****"
            // inside a name or address elsewhere stays as written.
            message = message.Replace("****", OutputN(messageLength, 4), 31, 4);

            return message.ToString();
        }

        /// <summary>
        /// Produces a readable listing in which each value, at its ToString width, follows the
        /// label that CodeDictionary returns for that code and language. The date and decimal
        /// helpers get true as their last argument where ToString passes false. A07 is printed as
        /// stored instead of being patched.
        /// </summary>
        public override string GetParsedVersion(Language language, bool includeHeaderFooter = true)
        {
            var message = new StringBuilder();
            // The header and the footer are each added only when includeHeaderFooter is true.
            if (includeHeaderFooter)
            {
                message.Append(CodeDictionary.GetParsedVersionHeader(language));
            }

            message.Append(CodeDictionary.GetParsingInfo("A01", language, null) + OutputAN(A01, 12));
            message.Append(CodeDictionary.GetParsingInfo("A02", language, null) + OutputN(A02, 6));
            message.Append(CodeDictionary.GetParsingInfo("A03", language, null) + OutputAN(A03, 2));
            message.Append(CodeDictionary.GetParsingInfo("A04", language, null) + OutputAN(A04, 2));
            message.Append(CodeDictionary.GetParsingInfo("A05", language, null) + OutputN(A05, 6));
            message.Append(CodeDictionary.GetParsingInfo("A06", language, null) + OutputAN(A06, 3));
            message.Append(CodeDictionary.GetParsingInfo("A07", language, null) + OutputN(A07, 4));
            message.Append(CodeDictionary.GetParsingInfo("A08", language, null) + OutputAN(A08, 1));

            message.Append(CodeDictionary.GetParsingInfo("B01", language, null) + OutputAN(B01, 9));
            message.Append(CodeDictionary.GetParsingInfo("B02", language, null) + OutputAN(B02, 4));
            message.Append(CodeDictionary.GetParsingInfo("C01", language, null) + OutputAN(C01, 8));
            message.Append(CodeDictionary.GetParsingInfo("C11", language, null) + OutputAN(C11, 10));
            message.Append(CodeDictionary.GetParsingInfo("C02", language, null) + OutputAN(C02, 11));
            message.Append(CodeDictionary.GetParsingInfo("C03", language, null) + OutputN(C03, 1));
            message.Append(CodeDictionary.GetParsingInfo("C04", language, null) + OutputA(C04, 1));
            message.Append(CodeDictionary.GetParsingInfo("C05", language, null) + OutputQUATAVIODate(C05, 8, true));
            message.Append(CodeDictionary.GetParsingInfo("C06", language, null) + OutputA(C06, 25));
            message.Append(CodeDictionary.GetParsingInfo("C07", language, null) + OutputA(C07, 15));
            message.Append(CodeDictionary.GetParsingInfo("C08", language, null) + OutputA(C08, 1));
            message.Append(CodeDictionary.GetParsingInfo("C09", language, null) + OutputN(C09, 1));
            message.Append(CodeDictionary.GetParsingInfo("C10", language, null) + OutputAN(C10, 25));
            message.Append(CodeDictionary.GetParsingInfo("D01", language, null) + OutputQUATAVIODate(D01, 8, true));
            message.Append(CodeDictionary.GetParsingInfo("D02", language, null) + OutputA(D02, 25));
            message.Append(CodeDictionary.GetParsingInfo("D03", language, null) + OutputA(D03, 15));
            message.Append(CodeDictionary.GetParsingInfo("D04", language, null) + OutputA(D04, 1));
            message.Append(CodeDictionary.GetParsingInfo("D05", language, null) + OutputAN(D05, 30));
            message.Append(CodeDictionary.GetParsingInfo("D06", language, null) + OutputAN(D06, 30));
            message.Append(CodeDictionary.GetParsingInfo("D07", language, null) + OutputAN(D07, 20));
            message.Append(CodeDictionary.GetParsingInfo("D08", language, null) + OutputA(D08, 2));
            message.Append(CodeDictionary.GetParsingInfo("D09", language, null) + OutputAN(D09, 6));
            message.Append(CodeDictionary.GetParsingInfo("D10", language, null) + OutputA(D10, 1));
            message.Append(CodeDictionary.GetParsingInfo("E01", language, null) + OutputN(E01, 6));
            message.Append(CodeDictionary.GetParsingInfo("E02", language, null) + OutputAN(E02, 8));
            message.Append(CodeDictionary.GetParsingInfo("E05", language, null) + OutputAN(E05, 10));
            message.Append(CodeDictionary.GetParsingInfo("E03", language, null) + OutputAN(E03, 11));
            message.Append(CodeDictionary.GetParsingInfo("E04", language, null) + OutputQUATAVIODate(E04, 8, true));
            message.Append(CodeDictionary.GetParsingInfo("F01", language, null) + OutputN(F01, 1));
            message.Append(CodeDictionary.GetParsingInfo("F02", language, null) + OutputQUATAVIODate(F02, 8, true));
            message.Append(CodeDictionary.GetParsingInfo("F03", language, null) + OutputAN(F03, 14));
            message.Append(CodeDictionary.GetParsingInfo("F15", language, null) + OutputA(F15, 1));
            message.Append(CodeDictionary.GetParsingInfo("F04", language, null) + OutputQUATAVIODate(F04, 8, true));
            message.Append(CodeDictionary.GetParsingInfo("F05", language, null) + OutputA(F05, 1));
            message.Append(CodeDictionary.GetParsingInfo("F06", language, null) + OutputN(F06, 1));

            // The procedure labels repeat for each line, in list order.
            foreach (var procedure in _Procedures)
            {
                message.Append(CodeDictionary.GetParsingInfo("F07", language, null) + OutputN(procedure.F07, 1));
                message.Append(CodeDictionary.GetParsingInfo("F08", language, null) + OutputAN(procedure.F08, 5));
                message.Append(CodeDictionary.GetParsingInfo("F09", language, null) + OutputQUATAVIODate(procedure.F09, 8, true));
                message.Append(CodeDictionary.GetParsingInfo("F10", language, null) + OutputN(procedure.F10, 2));
                message.Append(CodeDictionary.GetParsingInfo("F11", language, null) + OutputA(procedure.F11, 5));
                message.Append(CodeDictionary.GetParsingInfo("F12", language, null) + OutputD(procedure.F12, 6, true));
                message.Append(CodeDictionary.GetParsingInfo("F13", language, null) + OutputD(procedure.F13, 6, true));
                message.Append(CodeDictionary.GetParsingInfo("F14", language, null) + OutputD(procedure.F14, 4, true));
            }

            if (includeHeaderFooter)
            {
                message.Append(CodeDictionary.GetParsedVersionFooter(language));
            }
            return message.ToString();
        }

        /// <summary>
        /// Uses the same layout as ToString but replaces identifying fields with fixed literals or
        /// runs of 'X', and passes dates through the DeIdentify extensions. Each literal and each X
        /// run keeps its field's width, which the length patch at offset 31 depends on.
        /// </summary>
        public override string GetDeIdentifiedVersion()
        {
            var message = new StringBuilder();

            // Transaction Header
            message.Append(OutputAN(A01, 12)); // (3.1.1)
            // A fixed six-digit value replaces A02.
            message.Append("000001"); // (3.1.2)
            message.Append(OutputAN(A03, 2)); // (3.1.3)
            message.Append(OutputAN(A04, 2)); // (3.1.4)
            message.Append(OutputN(A05, 6)); // (3.1.5)
            message.Append(OutputAN(A06, 3)); // (3.1.6)
            message.Append(OutputTempMsgLength("****", 4)); // (3.1.7)
            message.Append(OutputAN(A08, 1)); // (3.1.8)

            // Claim
            message.Append(OutputAN(B01, 9)); // (3.2.1)
            message.Append(OutputAN(B02, 4)); // (3.2.2)
            // The plan, subscriber and name fields become runs of 'X' with 8, 11, 25 and 15
            // characters, matching their ToString widths.
            message.Append(new string('X', 8)); // (3.2.3)
            message.Append(OutputAN(C11, 10)); // (3.2.4)
            message.Append(new string('X', 11)); // (3.2.5)
            // C03, C09 and D10 get fixed one-character values here and below, and E04 gets a fixed
            // eight-digit literal.
            message.Append("5"); // (3.2.6)
            message.Append(OutputA(C04, 1)); // (3.2.7)
            message.Append(C05.DeIdentifyDayAndMonth()); // (3.2.8)
            message.Append(new string('X', 25)); // (3.2.9)
            message.Append(new string('X', 15)); // (3.2.10)
            message.Append("X"); // (3.2.11)
            message.Append("1"); // (3.2.12)
            message.Append(new string('X', 25)); // (3.2.13)
            message.Append(D01.DeIdentifyDayAndMonth()); // (3.2.14)
            message.Append(new string('X', 25)); // (3.2.15)
            message.Append(new string('X', 15)); // (3.2.16)
            message.Append("X"); // (3.2.17)
            message.Append(new string('X', 30)); // (3.2.18)
            message.Append(new string('X', 30)); // (3.2.19)
            message.Append(new string('X', 20)); // (3.2.20)
            message.Append(OutputA(D08, 2)); // (3.2.21)
            // The postal code goes through DeIdentifyPostalCode with 2 as its argument, while
            // province D08 is kept as is.
            message.Append(D09.DeIdentifyPostalCode(2)); // (3.2.22)
            message.Append("E"); // (3.2.23)
            message.Append(OutputN(E01, 6)); // (3.2.24)
            message.Append(new string('X', 8)); // (3.2.25)
            message.Append(OutputAN(E05, 10)); // (3.2.26)
            message.Append(new string('X', 11)); // (3.2.27)
            message.Append("19700101"); // (3.2.28)
            message.Append(OutputN(F01, 1)); // (3.2.29)
            message.Append(F02.DeIdentifyDay()); // (3.2.30)
            message.Append(new string('X', 14)); // (3.2.31)
            message.Append(OutputA(F15, 1)); // (3.2.32)
            message.Append(F04.DeIdentifyDay()); // (3.2.33)
            message.Append(OutputA(F05, 1)); // (3.2.34)
            message.Append(OutputN(F06, 1)); // (3.2.35)

            // Procedure codes, teeth, surfaces and fees are kept; only the service date is
            // altered.
            foreach (var procedure in _Procedures)
            {
                message.Append(OutputN(procedure.F07, 1)); // (3.2.35.1)
                message.Append(OutputAN(procedure.F08, 5)); // (3.2.35.2)
                message.Append(procedure.F09.DeIdentifyDay()); // (3.2.35.3)
                message.Append(OutputN(procedure.F10, 2)); // (3.2.35.4)
                message.Append(OutputA(procedure.F11, 5)); // (3.2.35.5)
                message.Append(OutputD(procedure.F12, 6, false)); // (3.2.35.6)
                message.Append(OutputD(procedure.F13, 6, false)); // (3.2.35.7)
                message.Append(OutputD(procedure.F14, 4, false)); // (3.2.35.8)
            }

            var messageLength = message.Length;
            message = message.Replace("****", OutputN(messageLength, 4), 31, 4);

            return message.ToString();
        }

        /// <summary>
        /// Used to add codes from the Indexed Field Detail
        /// </summary>
        public override bool FieldCodeAdded(IndexedFieldDetail fieldDetail, out Type fieldDataType)
        {
            // fieldDataType stays string unless a line is actually added, in which case it becomes
            // the found property's type.
            bool fieldAdded = false;
            fieldDataType = typeof(string);

            // Searches public and non-public instance properties by exact, case-sensitive name,
            // and the first match wins.
            PropertyInfo fieldFound = typeof(Procedures).GetProperties(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).FirstOrDefault(c => c.Name == fieldDetail.FieldCode);

            if (fieldFound != default(PropertyInfo) && TransactionsPropertyExistIn(fieldFound))
            {
                // With an index, pads the list up to and including that index. For example, a list
                // of two lines with Index 4 gains lines numbered 3, 4 and 5. If that index already
                // exists, nothing is added and the method returns false.
                if (fieldDetail.Index != -1)
                {
                    for (int index = _Procedures.Count; index <= fieldDetail.Index; index++)
                    {
                        fieldDataType = fieldFound.PropertyType;
                        _Procedures.Add(new Procedures(A03, A04) { F07 = index + 1 });
                        fieldAdded = true;
                    }
                }
                else
                {
                    // An index of -1 appends one line without setting its line number.
                    fieldDataType = fieldFound.PropertyType;
                    _Procedures.Add(new Procedures(A03, A04));
                    fieldAdded = true;
                }
            }

            // Runs whether or not anything was added. F06 and A07 are assigned directly, which
            // skips the validators, and A07 gets the length of the current ToString output.
            F06 = _Procedures.Count;
            A07 = ToString().Length;

            return fieldAdded;
        }

        /// <summary>
        /// Rejects an eighth line with MaximumLimitReachedException before touching the list, then
        /// orders the lines, recounts them and resets the length. The returned line number is read
        /// after OrderProcedures has run.
        /// </summary>
        public int AddProcedure(Procedures procedure)
        {
            if (_Procedures.Count >= 7)
            {
                throw new MaximumLimitReachedException($"Cannot add more than 7 procedures");
            }

            _Procedures.Add(procedure);

            OrderProcedures(_Procedures);
            NumberofProcedures = _Procedures.Count;
            SetMessageLength();
            return procedure.ProcedureLineNumber;
        }

        /// <summary>
        /// List.Remove takes out the first equal entry and does nothing if there is none; the count
        /// and length are reset either way.
        /// </summary>
        public void RemoveProcedure(Procedures procedure)
        {
            _Procedures.Remove(procedure);

            OrderProcedures(_Procedures);
            NumberofProcedures = _Procedures.Count;
            SetMessageLength();
        }
        /// <summary>
        /// Removes every line carrying this number, so duplicates go together; for example, two
        /// lines numbered 3 both disappear.
        /// </summary>
        public void RemoveProcedure(int procedureLineNumber)
        {
            _Procedures.RemoveAll(p => p.ProcedureLineNumber == procedureLineNumber);

            OrderProcedures(_Procedures);
            NumberofProcedures = _Procedures.Count;
            SetMessageLength();
        }

        /// <summary>
        /// Finds the first line with this number, throws ArgumentOutOfRangeException when there is
        /// none, and hands the line to the overload that takes the object. Each Set* pair below
        /// works the same way.
        /// </summary>
        public void SetProcedureLineNumber(int procedureLineNumber, int value)
        {
            var procedure = _Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (procedure == null)
            {
                throw new ArgumentOutOfRangeException($"Procedure does not exist for Line Number: {procedureLineNumber}");
            }

            SetProcedureLineNumber(procedure, value);
        }
        /// <summary>
        /// The line's current number is passed as the error context, so a rejected value is
        /// reported against the number the line has before the change.
        /// </summary>
        public void SetProcedureLineNumber(Procedures procedure, int value)
        {
            procedure.ProcedureLineNumber = ParseAndValidateN(value, FieldValidators.F07Validator, procedure.ProcedureLineNumber);
        }

        public void SetProcedureCode(int procedureLineNumber, string value)
        {
            var procedure = _Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (procedure == null)
            {
                throw new ArgumentOutOfRangeException($"Procedure does not exist for Line Number: {procedureLineNumber}");
            }

            SetProcedureCode(procedure, value);
        }
        /// <summary>
        /// Checked with F08V2Validator, the same check LoadMessage applies at offset +1.
        /// </summary>
        public void SetProcedureCode(Procedures procedure, string value)
        {
            procedure.ProcedureCode = ParseAndValidateAN(value, FieldValidators.F08V2Validator, procedure.ProcedureLineNumber);
        }

        public void SetDateofService(int procedureLineNumber, DateTime value)
        {
            var procedure = _Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (procedure == null)
            {
                throw new ArgumentOutOfRangeException($"Procedure does not exist for Line Number: {procedureLineNumber}");
            }

            SetDateofService(procedure, value);
        }
        /// <summary>
        /// Adds the same two date errors as LoadMessage, but compares future dates with
        /// DateTime.Now. Unlike Validate, it also flags dates more than a year old.
        /// </summary>
        public void SetDateofService(Procedures procedure, DateTime value)
        {
            procedure.DateofService = ParseAndValidateQUATAVIODate(value, FieldValidators.F09Validator, procedure.ProcedureLineNumber);
            if (procedure.DateofService > DateTime.Now)
            {
                AddValidationError(procedure.ProcedureLineNumber, 74, nameof(procedure.F09), procedure.DateofService.ToQUATAVIODate());
            }
            if (procedure.DateofService < DateTime.Today.AddYears(-1))
            {
                AddValidationError(procedure.ProcedureLineNumber, 75, nameof(procedure.F09), procedure.DateofService.ToQUATAVIODate());
            }
        }

        public void SetInternationalTooth(int procedureLineNumber, int value)
        {
            var procedure = _Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (procedure == null)
            {
                throw new ArgumentOutOfRangeException($"Procedure does not exist for Line Number: {procedureLineNumber}");
            }

            SetInternationalTooth(procedure, value);
        }
        /// <summary>
        /// Checked with F10Validator, as at offset +14 in LoadMessage.
        /// </summary>
        public void SetInternationalTooth(Procedures procedure, int value)
        {
            procedure.InternationalTooth = ParseAndValidateN(value, FieldValidators.F10Validator, procedure.ProcedureLineNumber);
        }

        public void SetToothSurface(int procedureLineNumber, string value)
        {
            var procedure = _Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (procedure == null)
            {
                throw new ArgumentOutOfRangeException($"Procedure does not exist for Line Number: {procedureLineNumber}");
            }

            SetToothSurface(procedure, value);
        }
        public void SetToothSurface(Procedures procedure, string value)
        {
            procedure.ToothSurface = ParseAndValidateA(value, FieldValidators.F11Validator, procedure.ProcedureLineNumber);
        }

        public void SetDentistsFeeClaimed(int procedureLineNumber, double value)
        {
            var procedure = _Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (procedure == null)
            {
                throw new ArgumentOutOfRangeException($"Procedure does not exist for Line Number: {procedureLineNumber}");
            }

            SetDentistsFeeClaimed(procedure, value);
        }
        /// <summary>
        /// Fees go through ParseAndValidateD as doubles; the lab fee below uses the same form with
        /// F13Validator.
        /// </summary>
        public void SetDentistsFeeClaimed(Procedures procedure, double value)
        {
            procedure.DentistsFeeClaimed = ParseAndValidateD(value, FieldValidators.F12Validator, procedure.ProcedureLineNumber);
        }

        public void SetLabFee(int procedureLineNumber, double value)
        {
            var procedure = _Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (procedure == null)
            {
                throw new ArgumentOutOfRangeException($"Procedure does not exist for Line Number: {procedureLineNumber}");
            }

            SetLabFee(procedure, value);
        }
        public void SetLabFee(Procedures procedure, double value)
        {
            procedure.LabFee = ParseAndValidateD(value, FieldValidators.F13Validator, procedure.ProcedureLineNumber);
        }

        public void SetUnitofTime(int procedureLineNumber, TimeSpan value)
        {
            var procedure = _Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (procedure == null)
            {
                throw new ArgumentOutOfRangeException($"Procedure does not exist for Line Number: {procedureLineNumber}");
            }

            SetUnitofTime(procedure, value);
        }
        /// <summary>
        /// TimeSpanToDouble turns the span into a number for ParseAndValidateD, and
        /// DoubleToTimeSpan turns the checked number back, so the span stored is the one that came
        /// out of validation.
        /// </summary>
        public void SetUnitofTime(Procedures procedure, TimeSpan value)
        {
            procedure.UnitofTime = ParseAndValidateD(value.TimeSpanToDouble(), FieldValidators.F14V2Validator, procedure.ProcedureLineNumber).DoubleToTimeSpan();
        }
    }
}
