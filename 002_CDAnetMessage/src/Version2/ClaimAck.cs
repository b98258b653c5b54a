/*
 * Builds, parses and prints a fixed-width version 2 claim acknowledgement: a header, the response
 * fields and up to 10 four-character error records. Instances are built from raw values, from a
 * Claim, or by LoadMessage reading a payload at fixed offsets. ToString, GetParsedVersion and
 * GetDeIdentifiedVersion write the same field order back out. The error list `_Errors` is shared
 * state, and every add or remove resyncs G06 (the error count) and the message length. That keeps
 * the count written at offset 60 equal to the number of records that follow.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text;

namespace CDAnetMessage.Version2
{
    public class ClaimAck : CDAnetMessage
    {
        /// <summary>
        /// Backing list for the error records; it is only exposed outside as a read-only view, so
        /// callers must use AddError or RemoveError, which keep G06 and the length in step.
        /// </summary>
        List<Errors> _Errors { get; set; } = new List<Errors>();

        public ClaimAck() { }

        /// <summary>
        /// Each value goes through its property setter, so it is validated into its G field.
        /// SetMessageLength runs last so the stored length covers every field set above.
        /// </summary>
        public ClaimAck(string quatavioProviderNumber, string providerOfficeNumber
            , int carrierIdentificationNumber, int officeSequenceNumber, double totalAmountOfService, string transactionReferenceNumber
            , ResponseStatus responseStatus = ResponseStatus.ReceivedByCarrier_HeldForFurtherProcessing_ResponseMayBeSentBackElectronically, string dispositionMessage = ""
            , string employerCertifiedFlag = "N", Language languageoftheInsured = Language.English, string prefix = "HD*")
            : base(quatavioProviderNumber,providerOfficeNumber,carrierIdentificationNumber, officeSequenceNumber, prefix)
        {
            _Errors.Clear();
            NumberofErrorCodes = 0;
            TransactionReferenceNumber = transactionReferenceNumber;
            EmployerCertifiedFlag = employerCertifiedFlag;
            TotalAmountofService = totalAmountOfService;
            ResponseStatus = responseStatus;
            DispositionMessage = dispositionMessage;
            LanguageoftheInsured = languageoftheInsured;
            SetMessageLength();
        }

        /// <summary>
        /// Copies the header identity from the claim instead of passing it to a base constructor.
        /// The total is summed from the claim's procedures: fees of 100.00 and 50.00 with lab fees
        /// of 20.00 give 170.00, and a claim with no procedures gives 0.
        /// </summary>
        public ClaimAck(Claim claim, string transactionReferenceNumber
            , ResponseStatus responseStatus = ResponseStatus.ReceivedByCarrier_HeldForFurtherProcessing_ResponseMayBeSentBackElectronically
            , string dispositionMessage = "", string employerCertifiedFlag = "N")
        {
            _Errors.Clear();
            NumberofErrorCodes = 0;
            TransactionPrefix = claim.TransactionPrefix;
            ProvidersSequenceNumber = claim.ProvidersSequenceNumber;
            CarrierIdentificationNumber = claim.CarrierIdentificationNumber;
            QUATAVIOProviderNumber = claim.QUATAVIOProviderNumber;
            ProviderOfficeNumber = claim.ProviderOfficeNumber;
            TransactionReferenceNumber = transactionReferenceNumber;
            EmployerCertifiedFlag = employerCertifiedFlag;

            var dentistsFeeTotal = claim.Procedures.Select(p => p.DentistsFeeClaimed).DefaultIfEmpty(0).Sum();
            var labFeeTotal = claim.Procedures.Select(p => p.LabFee).DefaultIfEmpty(0).Sum();

            TotalAmountofService = dentistsFeeTotal + labFeeTotal;
            ResponseStatus = responseStatus;
            DispositionMessage = dispositionMessage;
            LanguageoftheInsured = claim.SubscribersLanguage;
            SetMessageLength();
        }

        /// <summary>
        /// Constant header codes written at offsets 18 and 20 by every output method.
        /// </summary>
        public override string A03 { get => "02"; }
        public override string A04 { get => "11"; }

        public string G01 { get; private set; }
        [IgnoreSetDefault]
        public string TransactionReferenceNumber
        {
            get
            {
                return G01;
            }
            set
            {
                G01 = ParseAndValidateAN(value, FieldValidators.G01Validator);
            }
        }

        public string G02 { get; private set; }
        [IgnoreSetDefault]
        public string EmployerCertifiedFlag
        {
            get
            {
                return G02;
            }
            set
            {
                G02 = ParseAndValidateA(value, FieldValidators.G02V2Validator);
            }
        }

        public double G04 { get; private set; }
        [IgnoreSetDefault]
        public double TotalAmountofService
        {
            get
            {
                return G04;
            }
            set
            {
                G04 = ParseAndValidateD(value, FieldValidators.G04Validator);
            }
        }

        /// <summary>
        /// Stored as a one-character string; the enum is converted through its char value in both
        /// directions.
        /// </summary>
        public string G05 { get; private set; }
        [IgnoreSetDefault]
        public ResponseStatus ResponseStatus
        {
            get
            {
                // Reads only the first character, so G05 must already hold a value before this
                // getter is used.
                return (ResponseStatus)G05[0];
            }
            set
            {
                G05 = ParseAndValidateA(((char)value).ToString(), FieldValidators.G05Validator);
            }
        }

        /// <summary>
        /// Count of error records. LoadMessage uses it to decide how many four-character records to
        /// read after offset 146.
        /// </summary>
        public int G06 { get; private set; }
        [IgnoreSetDefault]
        public int NumberofErrorCodes
        {
            get
            {
                return G06;
            }
            set
            {
                G06 = ParseAndValidateN(value, FieldValidators.G06Validator);
            }
        }

        public string G07 { get; private set; }
        [IgnoreSetDefault]
        public string DispositionMessage
        {
            get
            {
                return G07;
            }
            set
            {
                G07 = ParseAndValidateAEN(value, FieldValidators.G07Validator);
            }
        }

        public string G27 { get; private set; }
        [IgnoreSetDefault]
        public Language LanguageoftheInsured
        {
            get
            {
                return (Language)G27[0];
            }
            set
            {
                G27 = ParseAndValidateA(((char)value).ToString(), FieldValidators.G27V2Validator);
            }
        }

        [IgnoreSetDefault]
        public ReadOnlyCollection<Errors> Errors
        {
            get
            {
                return _Errors.AsReadOnly();
            }
        }

        /// <summary>
        /// Offsets match the widths ToString writes: A07 at 28 (4), B01 at 32 (9), B02 at 41 (4),
        /// G01 at 45 (14), G05 at 59, G06 at 60 (2), G07 at 62 (75), G02 at 137, G04 at 138 (7),
        /// G27 at 145. That makes the fixed part 146 characters. Clearing first stops records from
        /// an earlier load from mixing with this one.
        /// </summary>
        public override void LoadMessage(string payload)
        {
            _Errors.Clear();
            base.LoadMessage(payload);
            A07 = ParseAndValidateN(payload, 28, FieldValidators.A07V2Validator);
            B01 = ParseAndValidateAN(payload, 32, FieldValidators.B01Validator);
            B02 = ParseAndValidateAN(payload, 41, FieldValidators.B02Validator);
            G01 = ParseAndValidateAN(payload, 45, FieldValidators.G01Validator);
            G05 = ParseAndValidateA(payload, 59, FieldValidators.G05Validator);
            G06 = ParseAndValidateN(payload, 60, FieldValidators.G06Validator);
            G07 = ParseAndValidateAEN(payload, 62, FieldValidators.G07Validator);
            G02 = ParseAndValidateA(payload, 137, FieldValidators.G02V2Validator);
            G04 = ParseAndValidateD(payload, 138, FieldValidators.G04Validator);
            G27 = ParseAndValidateA(payload, 145, FieldValidators.G27V2Validator);
            // Error records start right after G27. Each is a one-digit F07 and a three-digit G08,
            // so with G06 = 2 the records are read at 146 and 150.
            int start = 146;
            for (int i = 1; i <= G06; i++)
            {
                Errors error = new Errors
                {
                    F07 = ParseAndValidateN(payload, start, FieldValidators.F07Validator),
                    G08 = ParseAndValidateN(payload, start + 1, FieldValidators.G08Validator),
                };
                _Errors.Add(error);
                start += 4;
            }
        }

        public override void Validate()
        {
            base.Validate();
        }

        /// <summary>
        /// The total length is only known once every field is appended. A four-character
        /// placeholder therefore holds the length slot at offset 28 until the end.
        /// </summary>
        public override string ToString()
        {
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append(OutputAN(A01, 12));
            strBuilder.Append(OutputN(A02, 6));
            strBuilder.Append(OutputAN(A03, 2));
            strBuilder.Append(OutputAN(A04, 2));
            strBuilder.Append(OutputN(A05, 6));
            strBuilder.Append(OutputTempMsgLength("****", 4));
            strBuilder.Append(OutputAN(B01, 9));
            strBuilder.Append(OutputAN(B02, 4));
            strBuilder.Append(OutputAN(G01, 14));
            strBuilder.Append(OutputA(G05, 1));
            strBuilder.Append(OutputN(G06, 2));
            strBuilder.Append(OutputAN(G07, 75));
            strBuilder.Append(OutputA(G02, 1));
            strBuilder.Append(OutputD(G04, 7));
            strBuilder.Append(OutputA(G27, 1));
            foreach (var error in _Errors)
            {
                strBuilder.Append(OutputN(error.F07, 1));
                strBuilder.Append(OutputN(error.G08, 3));
            }
            // With no errors the length is 146, and with two errors it is 154. The Replace
            // overload limited to index 28, count 4 only touches the length slot, so the same
            // characters inside G07 are left alone.
            var length = strBuilder.Length;
            strBuilder = strBuilder.Replace("****", OutputN(length, 4), 28, 4);
            return strBuilder.ToString();
        }

        /// <summary>
        /// Labels each field with text from CodeDictionary in the requested language. Unlike
        /// ToString, it prints the stored A07 directly instead of a computed length. G02 asks for
        /// the version 2 entry and G04 is passed an extra formatting flag.
        /// </summary>
        public override string GetParsedVersion(Language language, bool includeHeaderFooter = true)
        {
            StringBuilder strBuilder = new StringBuilder();
            if (includeHeaderFooter)
            {
                strBuilder.Append(CodeDictionary.GetParsedVersionHeader(language));
            }
            strBuilder.Append(CodeDictionary.GetParsingInfo("A01", language) + OutputAN(A01, 12));
            strBuilder.Append(CodeDictionary.GetParsingInfo("A02", language) + OutputN(A02, 6));
            strBuilder.Append(CodeDictionary.GetParsingInfo("A03", language) + OutputAN(A03, 2));
            strBuilder.Append(CodeDictionary.GetParsingInfo("A04", language) + OutputAN(A04, 2));
            strBuilder.Append(CodeDictionary.GetParsingInfo("A05", language) + OutputN(A05, 6));
            strBuilder.Append(CodeDictionary.GetParsingInfo("A07", language) + OutputN(A07, 4));
            strBuilder.Append(CodeDictionary.GetParsingInfo("B01", language) + OutputAN(B01, 9));
            strBuilder.Append(CodeDictionary.GetParsingInfo("B02", language) + OutputAN(B02, 4));
            strBuilder.Append(CodeDictionary.GetParsingInfo("G01", language) + OutputAN(G01, 14));
            strBuilder.Append(CodeDictionary.GetParsingInfo("G05", language) + OutputA(G05, 1));
            strBuilder.Append(CodeDictionary.GetParsingInfo("G06", language) + OutputN(G06, 2));
            strBuilder.Append(CodeDictionary.GetParsingInfo("G07", language) + OutputAN(G07, 75));
            strBuilder.Append(CodeDictionary.GetParsingInfo("G02", language, "G02V2") + OutputA(G02, 1));
            strBuilder.Append(CodeDictionary.GetParsingInfo("G04", language) + OutputD(G04, 7, true));
            strBuilder.Append(CodeDictionary.GetParsingInfo("G27", language) + OutputA(G27, 1));
            foreach (var error in _Errors)
            {
                strBuilder.Append(CodeDictionary.GetParsingInfo("F07", language) + OutputN(error.F07, 1));
                strBuilder.Append(CodeDictionary.GetParsingInfo("G08", language) + OutputN(error.G08, 3));
            }
            if (includeHeaderFooter)
            {
                strBuilder.Append(CodeDictionary.GetParsedVersionFooter(language));
            }
            return strBuilder.ToString();
        }

        /// <summary>
        /// Same layout and widths as ToString, so the length slot stays at offset 28. A02 is
        /// replaced with a fixed number, G01 with 14 X characters and G27 with E; all other fields
        /// are copied.
        /// </summary>
        public override string GetDeIdentifiedVersion()
        {
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append(OutputAN(A01, 12));
            strBuilder.Append("000001");//any number as N is required
            strBuilder.Append(OutputAN(A03, 2));
            strBuilder.Append(OutputAN(A04, 2));
            strBuilder.Append(OutputN(A05, 6));
            strBuilder.Append(OutputTempMsgLength("****", 4));
            strBuilder.Append(OutputAN(B01, 9));
            strBuilder.Append(OutputAN(B02, 4));
            strBuilder.Append(new string('X', 14));//reference number
            strBuilder.Append(OutputA(G05, 1));
            strBuilder.Append(OutputN(G06, 2));
            strBuilder.Append(OutputAN(G07, 75));
            strBuilder.Append(OutputA(G02, 1));
            strBuilder.Append(OutputD(G04, 7));
            strBuilder.Append("E");//english language
            foreach (var error in _Errors)
            {
                strBuilder.Append(OutputN(error.F07, 1));
                strBuilder.Append(OutputN(error.G08, 3));
            }
            var length = strBuilder.Length;
            strBuilder = strBuilder.Replace("****", OutputN(length, 4), 28, 4);
            return strBuilder.ToString();
        }

        /// <summary>
        /// Looks up a property on Errors whose name equals the field code. It grows the list only
        /// when that property passes TransactionsPropertyExistIn. fieldDataType stays string and
        /// false is returned when nothing is added, including when Index is already below the list
        /// count.
        /// </summary>
        public override bool FieldCodeAdded(IndexedFieldDetail fieldDetail, out Type fieldDataType)
        {
            bool bFieldAdded = false;
            fieldDataType = typeof(string);
            PropertyInfo errorProperty = typeof(Errors).GetProperties((BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)).Where(p => p.Name == fieldDetail.FieldCode).FirstOrDefault();
            if (errorProperty != null && TransactionsPropertyExistIn(errorProperty))
            {
                if (fieldDetail.Index != -1)
                {
                    // Pads the list up to the requested index with 1-based F07 values. With one
                    // existing record and Index 3, records with F07 2, 3 and 4 are added.
                    for (int i = _Errors.Count; i <= fieldDetail.Index; i++)
                    {
                        fieldDataType = errorProperty.PropertyType;
                        _Errors.Add(new Errors
                        {
                            F07 = i + 1
                        });
                        bFieldAdded = true;
                    }
                }
                else
                {
                    fieldDataType = errorProperty.PropertyType;
                    _Errors.Add(new Errors());
                    bFieldAdded = true;
                }
            }
            //set count
            G06 = _Errors.Count;
            A07 = ToString().Length;
            return bFieldAdded;
        }

        /// <summary>
        /// Both values are validated as F07 and G08 before the record is stored. The result is the
        /// record's position in the list, found through IndexOf.
        /// </summary>
        public int AddError(int procedureLineNumber, int errorCode)
        {
            // Ten is the cap; the eleventh add throws before anything changes.
            if(_Errors.Count >= 10)
            {
                throw new MaximumLimitReachedException("Cannot add more than 10 errors");
            }
            var error = new Errors
            {
                ProcedureLineNumber = ParseAndValidateN(procedureLineNumber, FieldValidators.F07Validator),
                ErrorCode = ParseAndValidateN(errorCode, FieldValidators.G08Validator)
            };
            _Errors.Add(error);
            NumberofErrorCodes = _Errors.Count;
            SetMessageLength();
            return _Errors.IndexOf(error);
        }
        /// <summary>
        /// Stores the record as given, without the F07 and G08 validation the other overload
        /// applies.
        /// </summary>
        public int AddError(Errors error)
        {
            if (_Errors.Count >= 10)
            {
                throw new MaximumLimitReachedException("Cannot add more than 10 errors");
            }

            _Errors.Add(error);
            NumberofErrorCodes = _Errors.Count;
            SetMessageLength();
            return _Errors.IndexOf(error);
        }
        public void RemoveError(Errors error)
        {
            _Errors.Remove(error);
            NumberofErrorCodes = _Errors.Count;
            SetMessageLength();
        }
        /// <summary>
        /// Removes every record with that line number, not just the first.
        /// </summary>
        public void RemoveError(int procedureLineNumber)
        {
            _Errors.RemoveAll(p => p.ProcedureLineNumber == procedureLineNumber);
            NumberofErrorCodes = _Errors.Count;
            SetMessageLength();
        }
        /// <summary>
        /// Changes only the first record whose line number matches. It throws when none matches, so
        /// callers must look up by the line number currently stored.
        /// </summary>
        public void SetProcedureLineNumber(int procedureLineNumber, int value)
        {
            Errors errorFound = _Errors.FirstOrDefault(e => e.ProcedureLineNumber == procedureLineNumber);
            if(errorFound == null)
            {
                throw new ArgumentOutOfRangeException(string.Format("Procedure does not exist for Line Number: {0}", procedureLineNumber));
            }

            SetProcedureLineNumber(errorFound, value);
        }
        /// <summary>
        /// Edits the record in place. The count is unchanged, so the message length is not
        /// recomputed here.
        /// </summary>
        public void SetProcedureLineNumber(Errors error, int value)
        {
            error.ProcedureLineNumber = ParseAndValidateN(value, FieldValidators.F07Validator);
        }
        /// <summary>
        /// Same first-match lookup and throw as SetProcedureLineNumber. It matches on the procedure
        /// line number, not on the current error code.
        /// </summary>
        public void SetErrorCode(int procedureLineNumber, int value)
        {
            Errors errorFound = _Errors.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (errorFound == null)
            {
                throw new ArgumentOutOfRangeException(string.Format("Error does not exist for Line Number: {0}", procedureLineNumber));
            }

            SetErrorCode(errorFound, value);
        }
        public void SetErrorCode(Errors error, int value)
        {
            error.ErrorCode = ParseAndValidateN(value, FieldValidators.G08Validator);
        }
    }
}
