/*
 * Builds, parses, checks and writes a fixed-width version 2 predetermination message: a
 * 355-character header followed by one 29-character block per procedure line. Each field is stored
 * in a coded property with a private setter, such as C01 or E04, and is reached through a named
 * property whose setter runs the matching FieldValidators rule. LoadMessage reads the fields of
 * this layout from fixed offsets, and ToString and GetDeIdentifiedVersion write them back in the
 * same order and widths. Both writers then patch the four-character length at offset 31. Adding or
 * removing procedures refreshes F06 and the message length.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace CDAnetMessage.Version2
{
    /// <summary>
    /// Coded properties hold raw string, int or DateTime values. The named wrappers around them
    /// convert enums on the way in and out and validate on every set.
    /// </summary>
    public class Predetermination : CDAnetMessage
    {
        /// <summary>
        /// Procedure lines in message order. The list is private so that adding and removing go
        /// through methods that also update F06 and the message length.
        /// </summary>
        private List<Procedures> _Procedures { get; set; } = new List<Procedures>();

        public Predetermination() : base() { }

        /// <summary>
        /// patient and primaryPolicy are read without a null check, so both must be supplied. The
        /// subscriber block and the secondary fields are copied only when present and otherwise
        /// keep their defaults. The default accidentDate and dateofInitialPlacement is DateTime's
        /// default value, which equals DateTime.MinValue, the value Validate treats as unset for
        /// F04 and E04.
        /// </summary>
        public Predetermination(string quatavioProviderNumber, string providerOfficeNumber, int carrierIdentificationNumber, int officeSequenceNumber, string softwareSystemId, Person patient, Policy primaryPolicy, int secondaryCarrier = 999999, Policy secondaryPolicy = null, EmailFlag emailFlag = EmailFlag.NoAdditionalInformation, EligibilityExceptionCodeV2 eligibilityExceptionCode = EligibilityExceptionCodeV2.CodeNotApplicable, string nameofSchool = "", DateTime accidentDate = new DateTime(), IsThisAnInitialPlacementV2 isthisanInitialPlacement = IsThisAnInitialPlacementV2.Yes, DateTime dateofInitialPlacement = new DateTime(), TreatmentRequiredForOrthodonticPurposesV2 treatmentRequiredfororthodonticpurposes = TreatmentRequiredForOrthodonticPurposesV2.No, string prefix = "HD*")
            : base(quatavioProviderNumber, providerOfficeNumber, carrierIdentificationNumber, officeSequenceNumber, prefix)
        {
            // The list is cleared and F06 is set to 0 so the count and the list agree before any
            // procedure is added. F06 is assigned directly, bypassing the NumberofProcedures
            // validator.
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
            // A null middle initial becomes a single space, so the one-character field is still
            // filled.
            PatientsMiddleInitial = patient.MiddleInitial ?? " ";
            EligibilityExceptionCode = eligibilityExceptionCode;
            NameofSchool = nameofSchool;
            // Without a subscriber, D01 to D10 keep their defaults. D10 then stays null, and the
            // SubscribersLanguage getter, which indexes D10[0], needs a value there.
            if (primaryPolicy.Subscriber != null)
            {
                SubscribersBirthday = primaryPolicy.Subscriber.Birthday;
                SubscribersLastName = primaryPolicy.Subscriber.LastName;
                SubscribersFirstName = primaryPolicy.Subscriber.FirstName;
                SubscribersMiddleInitial = (primaryPolicy.Subscriber.MiddleInitial ?? " ");
                SubscribersAddressLine1 = primaryPolicy.Subscriber.Address1;
                SubscribersAddressLine2 = primaryPolicy.Subscriber.Address2;
                SubscribersCity = primaryPolicy.Subscriber.City;
                SubscribersProvinceCode = primaryPolicy.Subscriber.Province;
                SubscribersPostalCode = primaryPolicy.Subscriber.Postal;
                SubscribersLanguage = primaryPolicy.Subscriber.Language;
            }
            // The secondary carrier ID is stored even when no secondary policy is given. In that
            // case E02 stays blank, SecondaryCarrierAvailable returns false, and Validate skips
            // the E01 to E05 checks.
            SecondaryCarrierUniqueIDNumber = secondaryCarrier;
            if (secondaryPolicy != null)
            {
                SecondaryPolicyPlan = secondaryPolicy.PolicyPlanNumber;
                SecondaryPlanSubscriberID = secondaryPolicy.IdentificationNumber;
                if (secondaryPolicy.Subscriber != null)
                {
                    // Only the birthday of the secondary policy's subscriber is copied, into E04.
                    // Validate later requires E04 to be set exactly when E02 is non-blank.
                    SpouseSignificantOtherBirthday = secondaryPolicy.Subscriber.Birthday;
                }
                SecondaryDivisionSectionNumber = secondaryPolicy.DivisionSectionNumber;
            }
            AccidentDate = accidentDate;
            DateofInitialPlacement = dateofInitialPlacement;
            TreatmentRequiredfororthodonticpurposes = treatmentRequiredfororthodonticpurposes;
            IsthisanInitialPlacement = isthisanInitialPlacement;
            // Called only after every header field is assigned, so whatever it derives from the
            // message sees the finished header.
            SetMessageLength();
        }

        /// <summary>
        /// Fixed codes for this message type. They are also handed to every Procedures instance
        /// created in LoadMessage and FieldCodeAdded.
        /// </summary>
        public override string A03 => "02";

        public override string A04 => "03";

        public string A06 { get; private set; }

        [IgnoreSetDefault]
        public string SoftwareSystemID
        {
            get => A06;
            // Written with width 3 at offset 28, right before the length field.
            set => A06 = ParseAndValidateAN(value, FieldValidators.A06Validator);
        }

        public string A08 { get; private set; }

        [IgnoreSetDefault]
        public EmailFlag EMailFlag
        {
            // The flag is kept as the decimal text of the enum value. The getter parses that text
            // back, so A08 must already hold digits, as it does after the constructor or
            // LoadMessage.
            get => (EmailFlag)(int.Parse(A08));
            set => A08 = ParseAndValidateAN(((int)value).ToString(), FieldValidators.A08V2Validator);
        }

        //Primary Carrier Policy/Plan Number
        public string C01 { get; private set; }

        /// <summary>
        /// Read at offset 49 with width 8. Validate rejects it when blank.
        /// </summary>
        [IgnoreSetDefault]
        public string PrimaryPolicyPlanNumber
        {
            get => C01;
            set => C01 = ParseAndValidateAN(value, FieldValidators.C01V2Validator);
        }

        public string C02 { get; private set; }

        //***Primary Carrier Subscriber ID Number
        [IgnoreSetDefault]
        public string SubscriberIdentificationNumber
        {
            // Read at offset 67 with width 11. Validate rejects it when blank.
            get => C02;
            set => C02 = ParseAndValidateAN(value, FieldValidators.C02V2Validator);
        }

        //C03 Relationship
        public int C03 { get; private set; }

        [IgnoreSetDefault]
        public RelationshipCode RelationshipCode
        {
            // Stored as the enum's integer value and cast back on read. It is written as one digit
            // at offset 78.
            get => (RelationshipCode)C03;
            set => C03 = ParseAndValidateN((int)value, FieldValidators.C03Validator);
        }

        //C04 Sex
        public string C04 { get; private set; }

        /// <summary>
        /// Gender's underlying values are character codes. The setter stores that character as a
        /// one-letter string, and the getter casts C04[0] back. D10, F05 and F15 follow the same
        /// pattern, so each getter needs its field already set.
        /// </summary>
        [IgnoreSetDefault]
        public Gender PatientsSex
        {
            get => (Gender)C04[0];
            set => C04 = ParseAndValidateA(((char)value).ToString(), FieldValidators.C04Validator);
        }

        //C05 Birthday
        public DateTime C05 { get; private set; }

        [IgnoreSetDefault]
        public DateTime PatientsBirthday
        {
            get => C05;
            // Each date wrapper validates through ParseAndValidateQUATAVIODate with its own field
            // validator. ToString writes these dates with width 8.
            set => C05 = ParseAndValidateQUATAVIODate(value, FieldValidators.C05Validator);
        }

        public string C06 { get; private set; }

        [IgnoreSetDefault]
        public string PatientsLastName
        {
            get => C06;
            set => C06 = ParseAndValidateA(value, FieldValidators.C06Validator);
        }

        public string C07 { get; private set; }

        [IgnoreSetDefault]
        public string PatientsFirstName
        {
            get => C07;
            set => C07 = ParseAndValidateA(value, FieldValidators.C07Validator);
        }
        public string C08 { get; private set; }

        [IgnoreSetDefault]
        public string PatientsMiddleInitial
        {
            get => C08;
            set => C08 = ParseAndValidateA(value, FieldValidators.C08Validator);
        }

        public int C09 { get; private set; }

        [IgnoreSetDefault]
        public EligibilityExceptionCodeV2 EligibilityExceptionCode
        {
            get => (EligibilityExceptionCodeV2)C09;
            set => C09 = ParseAndValidateN((int)value, FieldValidators.C09V2Validator);
        }

        public string C10 { get; private set; }

        [IgnoreSetDefault]
        public string NameofSchool
        {
            get => C10;
            set => C10 = ParseAndValidateAN(value, FieldValidators.C10Validator);
        }

        /// <summary>
        /// Despite its later code, C11 comes right after C01 on the wire, at offset 57 with width
        /// 10.
        /// </summary>
        public string C11 { get; private set; }

        //***Primary Carrier Division/Section Number
        [IgnoreSetDefault]
        public string PrimaryDivisionSectionNumber
        {
            get => C11;
            set => C11 = ParseAndValidateAN(value, FieldValidators.C11Validator);
        }

        public DateTime D01 { get; private set; }

        [IgnoreSetDefault]
        public DateTime SubscribersBirthday
        {
            get => D01;
            set => D01 = ParseAndValidateQUATAVIODate(value, FieldValidators.D01Validator);
        }

        public string D02 { get; private set; }

        [IgnoreSetDefault]
        public string SubscribersLastName
        {
            get => D02;
            // The subscriber name setters validate with the AE parser, while LoadMessage reads the
            // same fields with ParseAndValidateA.
            set => D02 = ParseAndValidateAE(value, FieldValidators.D02Validator);
        }

        public string D03 { get; private set; }

        [IgnoreSetDefault]
        public string SubscribersFirstName
        {
            get => D03;
            set => D03 = ParseAndValidateAE(value, FieldValidators.D03Validator);
        }

        public string D04 { get; private set; }

        [IgnoreSetDefault]
        public string SubscribersMiddleInitial
        {
            get => D04;
            set => D04 = ParseAndValidateAE(value, FieldValidators.D04Validator);
        }

        public string D05 { get; private set; }

        [IgnoreSetDefault]
        public string SubscribersAddressLine1
        {
            get => D05;
            set => D05 = ParseAndValidateAEN(value, FieldValidators.D05Validator);
        }

        public string D06 { get; private set; }

        [IgnoreSetDefault]
        public string SubscribersAddressLine2
        {
            get => D06;
            set => D06 = ParseAndValidateAEN(value, FieldValidators.D06Validator);
        }

        public string D07 { get; private set; }

        [IgnoreSetDefault]
        public string SubscribersCity
        {
            get => D07;
            set => D07 = ParseAndValidateAEN(value, FieldValidators.D07Validator);
        }

        public string D08 { get; private set; }

        [IgnoreSetDefault]
        public string SubscribersProvinceCode
        {
            get => D08;
            set => D08 = ParseAndValidateA(value, FieldValidators.D08Validator);
        }

        public string D09 { get; private set; }

        [IgnoreSetDefault]
        public string SubscribersPostalCode
        {
            get => D09;
            set => D09 = ParseAndValidateAN(value, FieldValidators.D09V2Validator);
        }

        public string D10 { get; private set; }

        [IgnoreSetDefault]
        public Language SubscribersLanguage
        {
            get => (Language)D10[0];
            set => D10 = ParseAndValidateA(((char)value).ToString(), FieldValidators.D10V2Validator);
        }

        public int E01 { get; private set; }

        //Secondary Carrier Unique ID Number
        [IgnoreSetDefault]
        public int SecondaryCarrierUniqueIDNumber
        {
            get => E01;
            set => E01 = ParseAndValidateN(value, FieldValidators.E01V2Validator);
        }

        //Secondary Policy/Plan Number
        public string E02 { get; private set; }

        [IgnoreSetDefault]
        public string SecondaryPolicyPlan
        {
            get => E02;
            set => E02 = ParseAndValidateAN(value, FieldValidators.E02V2Validator);
        }
        public string E03 { get; private set; }

        [IgnoreSetDefault]
        public string SecondaryPlanSubscriberID
        {
            get => E03;
            set => E03 = ParseAndValidateAN(value, FieldValidators.E03V2Validator);
        }

        public DateTime E04 { get; private set; }

        [IgnoreSetDefault]
        public DateTime SpouseSignificantOtherBirthday
        {
            get => E04;
            set => E04 = ParseAndValidateQUATAVIODate(value, FieldValidators.E04V2Validator);
        }

        public string E05 { get; private set; }

        //***Secondary Carrier Division/Section Number
        [IgnoreSetDefault]
        public string SecondaryDivisionSectionNumber
        {
            get => E05;
            set => E05 = ParseAndValidateAN(value, FieldValidators.E05Validator);
        }

        public DateTime F02 { get; private set; }

        [IgnoreSetDefault]
        public DateTime AccidentDate
        {
            get => F02;
            set => F02 = ParseAndValidateQUATAVIODate(value, FieldValidators.F02Validator);
        }

        public DateTime F04 { get; private set; }

        [IgnoreSetDefault]
        public DateTime DateofInitialPlacement
        {
            get => F04;
            set => F04 = ParseAndValidateQUATAVIODate(value, FieldValidators.F04Validator);
        }

        public string F05 { get; private set; }

        [IgnoreSetDefault]
        public TreatmentRequiredForOrthodonticPurposesV2 TreatmentRequiredfororthodonticpurposes
        {
            get => (TreatmentRequiredForOrthodonticPurposesV2)F05[0];
            set => F05 = ParseAndValidateA(((char)value).ToString(), FieldValidators.F05Validator);
        }

        public int F06 { get; private set; }

        /// <summary>
        /// AddProcedure and both RemoveProcedure overloads assign the list count here after each
        /// change, so the validator runs on that count.
        /// </summary>
        [IgnoreSetDefault]
        public int NumberofProcedures
        {
            get => F06;
            set => F06 = ParseAndValidateN(value, FieldValidators.F06OptionalValidator);
        }

        public string F15 { get; private set; }

        /// <summary>
        /// F15 is written between F02 and F04, at offset 344, ahead of its numeric neighbours.
        /// </summary>
        [IgnoreSetDefault]
        public IsThisAnInitialPlacementV2 IsthisanInitialPlacement
        {
            get => (IsThisAnInitialPlacementV2)F15[0];
            set => F15 = ParseAndValidateA(((char)value).ToString(), FieldValidators.F15V2Validator);
        }

        /// <summary>
        /// A read-only wrapper, so callers cannot add or remove lines without F06 being updated.
        /// The items themselves stay mutable, and the Set methods below change them with
        /// validation.
        /// </summary>
        [IgnoreSetDefault]
        public ReadOnlyCollection<Procedures> Procedures => _Procedures.AsReadOnly();

        /// <summary>
        /// Clears the list first, so a second load does not append to old lines. base.LoadMessage
        /// runs before the fields of this layout are read. The offsets follow wire order rather
        /// than field-code order, matching ToString.
        /// </summary>
        public override void LoadMessage(string payload)
        {
            _Procedures.Clear();
            base.LoadMessage(payload);
            // Offset 28 is the sum of the widths ToString writes before A06: 12 + 6 + 2 + 2 + 6.
            A06 = ParseAndValidateAN(payload, 28, FieldValidators.A06Validator);
            // A07 is the four-character message length at 31, the same slice ToString patches.
            A07 = ParseAndValidateN(payload, 31, FieldValidators.A07V2Validator);
            A08 = ParseAndValidateAN(payload, 35, FieldValidators.A08V2Validator);
            B01 = ParseAndValidateAN(payload, 36, FieldValidators.B01Validator);
            B02 = ParseAndValidateAN(payload, 45, FieldValidators.B02Validator);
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
            F02 = ParseAndValidateQUATAVIODate(payload, 336, FieldValidators.F02Validator);
            F15 = ParseAndValidateA(payload, 344, FieldValidators.F15V2Validator);
            F04 = ParseAndValidateQUATAVIODate(payload, 345, FieldValidators.F04Validator);
            F05 = ParseAndValidateA(payload, 353, FieldValidators.F05Validator);
            // F06 is one digit at 354, so the first procedure starts at 355. The loop trusts this
            // count. The seven-line limit is checked by Validate and AddProcedure, not here.
            F06 = ParseAndValidateN(payload, 354, FieldValidators.F06OptionalValidator);
            var startPos = 355;
            // Each line is 29 characters: F07 1, F08 5, F10 2, F11 5, F12 6, F13 6, F14 4, which
            // gives the inner offsets 0, 1, 6, 8, 13, 19 and 25. With two procedures, lines start
            // at 355 and 384 and the payload ends at 413. The 1-based i is passed as the extra
            // argument of each parser.
            for (var i = 1; i <= F06; i++)
            {
                _Procedures.Add(new Procedures(A03, A04)
                {
                    F07 = ParseAndValidateN(payload, startPos, FieldValidators.F07Validator, i),
                    F08 = ParseAndValidateAN(payload, startPos + 1, FieldValidators.F08V2Validator, i),
                    F10 = ParseAndValidateN(payload, startPos + 6, FieldValidators.F10Validator, i),
                    F11 = ParseAndValidateA(payload, startPos + 8, FieldValidators.F11Validator, i),
                    F12 = ParseAndValidateD(payload, startPos + 13, FieldValidators.F12Validator, i),
                    F13 = ParseAndValidateD(payload, startPos + 19, FieldValidators.F13Validator, i),
                    F14 = ParseAndValidateD(payload, startPos + 25, FieldValidators.F14V2Validator, i)
                });
                startPos += 29;
            }
        }

        /// <summary>
        /// Records problems through AddValidationError instead of throwing, after base.Validate
        /// runs. Each call passes a number, the field code and the field's current value.
        /// </summary>
        public override void Validate()
        {
            base.Validate();
            if (string.IsNullOrWhiteSpace(C01))
                AddValidationError(0, 9, "C01", C01);
            if (string.IsNullOrWhiteSpace(C02))
                AddValidationError(0, 11, "C02", C02);
            // Secondary fields are checked only when E02 holds a plan number. A blank E02, or one
            // of eight zeros, means no secondary carrier.
            if (SecondaryCarrierAvailable())
            {
                if (E01 <= 0)
                    AddValidationError(0, 26, "E01", E01.ToString());
                if (string.IsNullOrWhiteSpace(E02))
                    AddValidationError(0, 27, "E02", E02);
                if (string.IsNullOrWhiteSpace(E03))
                    AddValidationError(0, 29, "E03", E03);
                if (E04 == DateTime.MinValue)
                    AddValidationError(0, 30, "E04", E04.ToQUATAVIODate());
                if (string.IsNullOrWhiteSpace(E05))
                    AddValidationError(0, 28, "E05", E05);
            }
            // When F15 is "N", F04 must be set and not later than DateTime.Now. Any other F15
            // value skips the check.
            if (F15 == "N")
            {
                if ((F04 == DateTime.MinValue) || (F04 > DateTime.Now))
                    AddValidationError(0, 39, "F04", F04.ToQUATAVIODate());
            }
            // Zero procedures fail here, so a message built by the constructor alone stays invalid
            // until at least one procedure is added.
            if (F06 < 1 || F06 > 7)
                AddValidationError(0, 34, "F06", F06.ToString());
            
            if (string.IsNullOrWhiteSpace(C01))
                AddValidationError(0, 9, "C01", C01);

            if (string.IsNullOrWhiteSpace(C02))
                AddValidationError(0, 11, "C02", C02);

            // E04 must be set exactly when E02 is non-blank: a blank E02 with a date, or a plan
            // number without one, both add the E04 error. Eight zeros in E02 count as non-blank
            // for this check.
            if (string.IsNullOrWhiteSpace(E02))
            {
                if (E04 != DateTime.MinValue)
                    AddValidationError(0, 30, "E04", E04.ToQUATAVIODate());
            }
            else if (E04 == DateTime.MinValue)
            {
                AddValidationError(0, 30, "E04", E04.ToQUATAVIODate());
            }
        }

        private bool SecondaryCarrierAvailable()
        {
            if (string.IsNullOrWhiteSpace(E02) || E02 == "00000000")
                return false;
            return true;
        }

        /// <summary>
        /// Writes the wire form in the order and widths LoadMessage reads. A07 is first written as
        /// a four-character placeholder and replaced once the whole length is known, and that
        /// length counts the placeholder field itself. With three procedures the text is 355 + 3 ×
        /// 29 = 442 characters, so 442 goes at 31.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append(OutputAN(A01, 12));
            sb.Append(OutputN(A02, 6));
            sb.Append(OutputAN(A03, 2));
            sb.Append(OutputAN(A04, 2));
            sb.Append(OutputN(A05, 6));
            sb.Append(OutputAN(A06, 3));
            sb.Append(OutputTempMsgLength("****", 4));
            sb.Append(OutputAN(A08, 1));
            sb.Append(OutputAN(B01, 9));
            sb.Append(OutputAN(B02, 4));
            sb.Append(OutputAN(C01, 8));
            sb.Append(OutputAN(C11, 10));
            sb.Append(OutputAN(C02, 11));
            sb.Append(OutputN(C03, 1));
            sb.Append(OutputA(C04, 1));
            sb.Append(OutputQUATAVIODate(C05, 8, false));
            sb.Append(OutputA(C06, 25));
            sb.Append(OutputA(C07, 15));
            sb.Append(OutputA(C08, 1));
            sb.Append(OutputN(C09, 1));
            sb.Append(OutputAN(C10, 25));
            // D01 is written with width 8 here, like C05 and E04.
            sb.Append(OutputQUATAVIODate(D01, 8, false));
            sb.Append(OutputA(D02, 25));
            sb.Append(OutputA(D03, 15));
            sb.Append(OutputA(D04, 1));
            sb.Append(OutputAN(D05, 30));
            sb.Append(OutputAN(D06, 30));
            sb.Append(OutputAN(D07, 20));
            sb.Append(OutputA(D08, 2));
            sb.Append(OutputAN(D09, 6));
            sb.Append(OutputA(D10, 1));
            sb.Append(OutputN(E01, 6));
            sb.Append(OutputAN(E02, 8));
            sb.Append(OutputAN(E05, 10));
            sb.Append(OutputAN(E03, 11));
            sb.Append(OutputQUATAVIODate(E04, 8, false));
            sb.Append(OutputQUATAVIODate(F02, 8, false));
            sb.Append(OutputA(F15, 1));
            sb.Append(OutputQUATAVIODate(F04, 8, false));
            sb.Append(OutputA(F05, 1));
            sb.Append(OutputN(F06, 1));
            foreach (var procedure in _Procedures)
            {
                sb.Append(OutputN(procedure.F07, 1));
                sb.Append(OutputAN(procedure.F08, 5));
                sb.Append(OutputN(procedure.F10, 2));
                sb.Append(OutputA(procedure.F11, 5));
                sb.Append(OutputD(procedure.F12, 6, false));
                sb.Append(OutputD(procedure.F13, 6, false));
                sb.Append(OutputD(procedure.F14, 4, false));
            }
            var msgLength = sb.Length;
            // The replacement is limited to the four characters at 31, so "****" appearing inside
            // any field text is left alone.
            sb = sb.Replace("****", OutputN(msgLength, 4), 31, 4);
            return sb.ToString();
        }

        /// <summary>
        /// Produces a readable listing in which each value is preceded by the label CodeDictionary
        /// returns for its code in the requested language, optionally wrapped in a header and
        /// footer. A07 is output from its stored value, not recomputed, and dates and amounts pass
        /// true as the last argument of the output helpers.
        /// </summary>
        public override string GetParsedVersion(Language language, bool includeHeaderFooter = true)
        {
            var sb = new StringBuilder();
            if (includeHeaderFooter) sb.Append(CodeDictionary.GetParsedVersionHeader(language));
            sb.Append(CodeDictionary.GetParsingInfo("A01", language) + OutputAN(A01, 12));
            sb.Append(CodeDictionary.GetParsingInfo("A02", language) + OutputN(A02, 6));
            sb.Append(CodeDictionary.GetParsingInfo("A03", language) + OutputAN(A03, 2));
            sb.Append(CodeDictionary.GetParsingInfo("A04", language) + OutputAN(A04, 2));
            sb.Append(CodeDictionary.GetParsingInfo("A05", language) + OutputN(A05, 6));
            sb.Append(CodeDictionary.GetParsingInfo("A06", language) + OutputAN(A06, 3));
            sb.Append(CodeDictionary.GetParsingInfo("A07", language) + OutputN(A07, 4));
            sb.Append(CodeDictionary.GetParsingInfo("A08", language) + OutputAN(A08, 1));
            sb.Append(CodeDictionary.GetParsingInfo("B01", language) + OutputAN(B01, 9));
            sb.Append(CodeDictionary.GetParsingInfo("B02", language) + OutputAN(B02, 4));
            sb.Append(CodeDictionary.GetParsingInfo("C01", language) + OutputAN(C01, 8));
            sb.Append(CodeDictionary.GetParsingInfo("C11", language) + OutputAN(C11, 10));
            sb.Append(CodeDictionary.GetParsingInfo("C02", language) + OutputAN(C02, 11));
            sb.Append(CodeDictionary.GetParsingInfo("C03", language) + OutputN(C03, 1));
            sb.Append(CodeDictionary.GetParsingInfo("C04", language) + OutputA(C04, 1));
            sb.Append(CodeDictionary.GetParsingInfo("C05", language) + OutputQUATAVIODate(C05, 8, true));
            sb.Append(CodeDictionary.GetParsingInfo("C06", language) + OutputA(C06, 25));
            sb.Append(CodeDictionary.GetParsingInfo("C07", language) + OutputA(C07, 15));
            sb.Append(CodeDictionary.GetParsingInfo("C08", language) + OutputA(C08, 1));
            sb.Append(CodeDictionary.GetParsingInfo("C09", language) + OutputN(C09, 1));
            sb.Append(CodeDictionary.GetParsingInfo("C10", language) + OutputAN(C10, 25));
            sb.Append(CodeDictionary.GetParsingInfo("D01", language) + OutputQUATAVIODate(D01, 25, true));
            sb.Append(CodeDictionary.GetParsingInfo("D02", language) + OutputA(D02, 25));
            sb.Append(CodeDictionary.GetParsingInfo("D03", language) + OutputA(D03, 15));
            sb.Append(CodeDictionary.GetParsingInfo("D04", language) + OutputA(D04, 1));
            sb.Append(CodeDictionary.GetParsingInfo("D05", language) + OutputAN(D05, 30));
            sb.Append(CodeDictionary.GetParsingInfo("D06", language) + OutputAN(D06, 30));
            sb.Append(CodeDictionary.GetParsingInfo("D07", language) + OutputAN(D07, 20));
            sb.Append(CodeDictionary.GetParsingInfo("D08", language) + OutputA(D08, 2));
            sb.Append(CodeDictionary.GetParsingInfo("D09", language) + OutputAN(D09, 6));
            sb.Append(CodeDictionary.GetParsingInfo("D10", language) + OutputA(D10, 1));
            sb.Append(CodeDictionary.GetParsingInfo("E01", language) + OutputN(E01, 6));
            sb.Append(CodeDictionary.GetParsingInfo("E02", language) + OutputAN(E02, 8));
            sb.Append(CodeDictionary.GetParsingInfo("E05", language) + OutputAN(E05, 10));
            sb.Append(CodeDictionary.GetParsingInfo("E03", language) + OutputAN(E03, 11));
            sb.Append(CodeDictionary.GetParsingInfo("E04", language) + OutputQUATAVIODate(E04, 8, true));
            sb.Append(CodeDictionary.GetParsingInfo("F02", language) + OutputQUATAVIODate(F02, 8, true));
            sb.Append(CodeDictionary.GetParsingInfo("F15", language) + OutputA(F15, 1));
            sb.Append(CodeDictionary.GetParsingInfo("F04", language) + OutputQUATAVIODate(F04, 8, true));
            sb.Append(CodeDictionary.GetParsingInfo("F05", language) + OutputA(F05, 1));
            sb.Append(CodeDictionary.GetParsingInfo("F06", language) + OutputN(F06, 1));
            foreach (var procedure in _Procedures)
            {
                sb.Append(CodeDictionary.GetParsingInfo("F07", language) + OutputN(procedure.F07, 1));
                sb.Append(CodeDictionary.GetParsingInfo("F08", language) + OutputAN(procedure.F08, 5));
                sb.Append(CodeDictionary.GetParsingInfo("F10", language) + OutputN(procedure.F10, 2));
                sb.Append(CodeDictionary.GetParsingInfo("F11", language) + OutputA(procedure.F11, 5));
                sb.Append(CodeDictionary.GetParsingInfo("F12", language) + OutputD(procedure.F12, 6, true));
                sb.Append(CodeDictionary.GetParsingInfo("F13", language) + OutputD(procedure.F13, 6, true));
                sb.Append(CodeDictionary.GetParsingInfo("F14", language) + OutputD(procedure.F14, 4, true));
            }
            if (includeHeaderFooter) sb.Append(CodeDictionary.GetParsedVersionFooter(language));
            return sb.ToString();
        }

        /// <summary>
        /// Writes the same layout as ToString with personal data masked. Names, IDs, addresses and
        /// plan numbers become runs of X of the field's width, some codes become fixed values, and
        /// dates and the postal code go through the DeIdentify helpers. Carrier and office codes,
        /// D08, E01, E05, the flags and all procedure lines are kept.
        /// </summary>
        public override string GetDeIdentifiedVersion()
        {
            var sb = new StringBuilder();
            sb.Append(OutputAN(A01, 12));
            // A02 is replaced by a fixed value of the same six-character width.
            sb.Append("000001");
            sb.Append(OutputAN(A03, 2));
            sb.Append(OutputAN(A04, 2));
            sb.Append(OutputN(A05, 6));
            sb.Append(OutputAN(A06, 3));
            sb.Append(OutputTempMsgLength("****", 4));
            sb.Append(OutputAN(A08, 1));
            sb.Append(OutputAN(B01, 9));
            sb.Append(OutputAN(B02, 4));
            // C01 is masked with 8 X characters, its ToString width. C11, written next, is kept.
            sb.Append(new string('X', 8));

            sb.Append(OutputAN(C11, 10));

            // C02 is masked with 11 X characters. C03 is then written as a fixed "5" instead of
            // the relationship code.
            sb.Append(new string('X', 11));
            sb.Append("5");
            sb.Append(OutputA(C04, 1));
            // The patient's birthday goes through DeIdentifyDayAndMonth. The last name (25) and
            // first name (15) are masked.
            sb.Append(C05.DeIdentifyDayAndMonth());
            sb.Append(new string('X', 25));
            sb.Append(new string('X', 15));
            // C08 becomes "X" and C09 a fixed "1". The next run of 25 X replaces C10.
            sb.Append("X");
            sb.Append("1");
            sb.Append(new string('X', 25));
            sb.Append(D01.DeIdentifyDayAndMonth());
            sb.Append(new string('X', 25));
            sb.Append(new string('X', 15));
            sb.Append("X");
            sb.Append(new string('X', 30));
            sb.Append(new string('X', 30));
            sb.Append(new string('X', 20));
            sb.Append(OutputA(D08, 2));
            sb.Append(D09.DeIdentifyPostalCode(2));
            // D10 is written as a fixed "E" instead of the subscriber's language. D09 is passed 2
            // for its masking.
            sb.Append("E");
            sb.Append(OutputN(E01, 6));//Secondary Carrier Unique ID Number

            // E02 and E03 are masked on either side of the kept E05. E04 is replaced by a constant
            // eight-character value.
            sb.Append(new string('X', 8));
            sb.Append(OutputAN(E05, 10));//Secondary Carrier Division/Section Number
            sb.Append(new string('X', 11));
            sb.Append("19700101");
            sb.Append(F02.DeIdentifyDay());
            sb.Append(OutputA(F15, 1));
            sb.Append(F04.DeIdentifyDay());
            sb.Append(OutputA(F05, 1));
            sb.Append(OutputN(F06, 1));
            foreach (var procedure in _Procedures)
            {
                sb.Append(OutputN(procedure.F07, 1));
                sb.Append(OutputAN(procedure.F08, 5));
                sb.Append(OutputN(procedure.F10, 2));
                sb.Append(OutputA(procedure.F11, 5));
                sb.Append(OutputD(procedure.F12, 6, false));
                sb.Append(OutputD(procedure.F13, 6, false));
                sb.Append(OutputD(procedure.F14, 4, false));
            }
            var msgLength = sb.Length;
            // The length is measured on this masked text and patched into the same four characters
            // at 31 as in ToString.
            sb = sb.Replace("****", OutputN(msgLength, 4), 31, 4);
            return sb.ToString();
        }

        /// <summary>
        /// Grows the procedure list when a field code names a property of Procedures. Reflection
        /// looks for a public or non-public instance property with that exact name, and
        /// TransactionsPropertyExistIn must also accept it. fieldDataType becomes that property's
        /// type when a line is added and stays string otherwise.
        /// </summary>
        public override bool FieldCodeAdded(IndexedFieldDetail fieldDetail, out Type fieldDataType)
        {
            var result = false;
            fieldDataType = typeof(string);
            var procedureProperty = typeof(Procedures).GetProperties(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).FirstOrDefault(c => c.Name == fieldDetail.FieldCode);
            if (procedureProperty != null && TransactionsPropertyExistIn(procedureProperty))
            {
                if (fieldDetail.Index != -1)
                {
                    for (var p = _Procedures.Count; p <= fieldDetail.Index; p++)
                    {
                        fieldDataType = procedureProperty.PropertyType;
                        _Procedures.Add(new Procedures(A03, A04) { F07 = (_Procedures.Count + 1) });
                        result = true;
                    }
                }
                else
                {
                    // Without an index (-1), each call appends one line with no line number set.
                    fieldDataType = procedureProperty.PropertyType;
                    _Procedures.Add(new Procedures(A03, A04));
                    result = true;
                }
            }
            // F06 and A07 are assigned directly, without validators, even when no line was added.
            // A07 becomes the length of the current ToString output.
            F06 = _Procedures.Count;
            A07 = this.ToString().Length;
            return result;
        }

        /// <summary>
        /// The limit is checked before adding, so an eighth line throws
        /// MaximumLimitReachedException and leaves the list unchanged. After OrderProcedures, the
        /// count goes through the validated NumberofProcedures setter and the length is refreshed.
        /// The procedure's line number is read after ordering and returned.
        /// </summary>
        public int AddProcedure(Procedures procedure)
        {
            if (_Procedures.Count >= 7)
                throw new MaximumLimitReachedException("Cannot add more than 7 procedures");
            this._Procedures.Add(procedure);
            OrderProcedures(_Procedures);
            NumberofProcedures = this._Procedures.Count;
            SetMessageLength();
            return procedure.ProcedureLineNumber;
        }

        /// <summary>
        /// Removing a procedure that is not in the list changes nothing in it, but the list is
        /// still reordered and the count and length recomputed.
        /// </summary>
        public void RemoveProcedure(Procedures procedure)
        {
            this._Procedures.Remove(procedure);
            OrderProcedures(_Procedures);
            NumberofProcedures = this._Procedures.Count;
            SetMessageLength();
        }

        public void RemoveProcedure(int procedureLineNumber)
        {
            // Every line carrying this number is removed, so several lines sharing one number all
            // go at once.
            this._Procedures.RemoveAll(p => p.ProcedureLineNumber == procedureLineNumber);
            OrderProcedures(_Procedures);
            NumberofProcedures = this._Procedures.Count;
            SetMessageLength();
        }

        /// <summary>
        /// Takes the first line with this number and throws ArgumentOutOfRangeException when there
        /// is none. Each number-keyed setter below repeats this lookup before calling its overload
        /// that takes a Procedures.
        /// </summary>
        public void SetProcedureLineNumber(int procedureLineNumber, int value)
        {
            var procedure = _Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (procedure == null)
                throw new ArgumentOutOfRangeException($"Procedure does not exist for Line Number: {procedureLineNumber}");
            SetProcedureLineNumber(procedure, value);
        }

        public void SetProcedureLineNumber(Procedures procedure, int value)
        {
            // Validates with F07's rule and passes the current line number as the extra argument,
            // the way LoadMessage passes i. The list is not reordered, and F06 and the length are
            // unchanged.
            procedure.ProcedureLineNumber = ParseAndValidateN(value, FieldValidators.F07Validator, procedure.ProcedureLineNumber);
        }

        public void SetProcedureCode(int procedureLineNumber, string value)
        {
            var procedure = _Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (procedure == null)
                throw new ArgumentOutOfRangeException($"Procedure does not exist for Line Number: {procedureLineNumber}");
            SetProcedureCode(procedure, value);
        }

        public void SetProcedureCode(Procedures procedure, string value)
        {
            // Each per-procedure setter validates with the same rule LoadMessage uses for that
            // field and passes the line number as the extra argument. The message length is not
            // recomputed.
            procedure.ProcedureCode = ParseAndValidateAN(value, FieldValidators.F08V2Validator, procedure.ProcedureLineNumber);
        }

        public void SetInternationalTooth(int procedureLineNumber, int value)
        {
            var procedure = _Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (procedure == null)
                throw new ArgumentOutOfRangeException($"Procedure does not exist for Line Number: {procedureLineNumber}");
            SetInternationalTooth(procedure, value);
        }

        public void SetInternationalTooth(Procedures procedure, int value)
        {
            procedure.InternationalTooth = ParseAndValidateN(value, FieldValidators.F10Validator, procedure.ProcedureLineNumber);
        }

        public void SetToothSurface(int procedureLineNumber, string value)
        {
            var procedure = _Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (procedure == null)
                throw new ArgumentOutOfRangeException($"Procedure does not exist for Line Number: {procedureLineNumber}");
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
                throw new ArgumentOutOfRangeException($"Procedure does not exist for Line Number: {procedureLineNumber}");
            SetDentistsFeeClaimed(procedure, value);
        }

        public void SetDentistsFeeClaimed(Procedures procedure, double value)
        {
            // Amounts go through ParseAndValidateD, the same parser LoadMessage uses for F12 and
            // F13.
            procedure.DentistsFeeClaimed = ParseAndValidateD(value, FieldValidators.F12Validator, procedure.ProcedureLineNumber);
        }

        public void SetLabFee(int procedureLineNumber, double value)
        {
            var procedure = _Procedures.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (procedure == null)
                throw new ArgumentOutOfRangeException($"Procedure does not exist for Line Number: {procedureLineNumber}");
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
                throw new ArgumentOutOfRangeException($"Procedure does not exist for Line Number: {procedureLineNumber}");
            SetUnitofTime(procedure, value);
        }

        public void SetUnitofTime(Procedures procedure, TimeSpan value)
        {
            // The TimeSpan is converted to a double, validated with F14V2Validator and converted
            // back, so the stored value is what that round trip yields.
            procedure.UnitofTime = ParseAndValidateD(value.TimeSpanToDouble(), FieldValidators.F14V2Validator, procedure.ProcedureLineNumber).DoubleToTimeSpan();
        }
    }
}
