using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CDAnetMessage.Version2
{
    /// <summary>
    /// Outstanding Transactions Acknowledgement. Provider to Pharmacy Benefit Manager (PBM) Switch Response (Online Actioned). Acknowledgement: No Messages/Errors.
    /// </summary>
    public class OutstandingTransactionsAck : CDAnetMessage
    {
        private List<Errors> _Errors { get; set; } = new List<Errors>();
        /// <summary>
        /// Outstanding Transactions Acknowledgement. Provider to Pharmacy Benefit Manager (PBM) Switch Response (Online Actioned). Acknowledgement: No Messages/Errors.
        /// </summary>
        public OutstandingTransactionsAck()
        {
            // The default for A01 is looked up with the "02" key.
            A01 = FieldValidators.GetDefaultValue("02", "A01").ToString();
            // These defaults make up the short form, so a new instance renders only the header
            // until the special fields change through LoadMessage.
            A02Special = "NO MOR";
            A03Special = "E ";
            A04Special = "IT";
            A05Special = "EMS";
        }

        public string A02Special { get; private set; }
        public string A03Special { get; private set; }
        public string A04Special { get; private set; }
        public string A05Special { get; private set; }

        /// <summary>Transaction Reference Number (TRN)</summary>
        /// <remarks>Unique Transaction Number - Sequential, positional or as assigned by provider system.</remarks>
        public string G01 { get; private set; }

        /// <summary>Transaction Reference Number (TRN)</summary>
        /// <remarks>Unique Transaction Number - Sequential, positional or as assigned by provider system.</remarks>
        /// <exception cref="System.ArgumentOutOfRangeException">The value assigned to this property is outside of accepted range.</exception>
        [IgnoreSetDefault]
        public string TransactionReferenceNumber
        {
            get { return G01; }
            set { G01 = ParseAndValidateAN(value, FieldValidators.G01Validator, 0, false); }
        }

        /// <summary>Provider Certified Flag</summary>
        /// <remarks>Provider confirm he/she has completed everything as required. "T" Yes Completed "F" No - not completed.</remarks>
        public string G02 { get; private set; }

        /// <summary>Provider Certified Flag</summary>
        /// <remarks>Provider confirm he/she has completed everything as required. "T" Yes Completed "F" No - not completed.</remarks>
        /// <exception cref="System.ArgumentOutOfRangeException">The value assigned to this property is outside of accepted range.</exception>
        [IgnoreSetDefault]
        public string EmployerCertifiedFlag
        {
            get { return G02; }
            set { G02 = ParseAndValidateA(value, FieldValidators.G02V2Validator, 0, false); }
        }

        /// <summary>Total Amount of Service including all taxes</summary>
        public double G04 { get; private set; }

        /// <summary>Total Amount of Service including all taxes</summary>
        /// <exception cref="System.ArgumentOutOfRangeException">The value assigned to this property is outside of accepted range.</exception>
        [IgnoreSetDefault]
        public double TotalAmountofService
        {
            get { return G04; }
            set { G04 = ParseAndValidateD(value, FieldValidators.G04Validator, 0, false); }
        }

        /// <summary>Response Status for Transaction</summary>
        /// <remarks>Response Status for Transaction Allowed values: 'A' = Approved 'R' = Rejected Required for Approved/Reject Transactions: Not Used for Point-of-Sale Transaction.</remarks>
        public string G05 { get; private set; }

        /// <summary>Response Status for Transaction</summary>
        /// <remarks>Response Status for Transaction Allowed values: 'A' = Approved 'R' = Rejected Required for Approved/Reject Transactions: Not Used for Point-of-Sale Transaction.</remarks>
        /// <exception cref="System.ArgumentOutOfRangeException">The value assigned to this property is outside of accepted range.</exception>
        [IgnoreSetDefault]
        public ResponseStatus ResponseStatus
        {
            // This reads the first character of G05, so G05 must be set before the getter is used.
            get { return (ResponseStatus)G05[0]; }
            // The enum value is written as its single character code and validated as one
            // alphabetic character.
            set { G05 = ParseAndValidateA(((char)value).ToString(), FieldValidators.G05Validator, 0, false); }
        }

        /// <summary>Number of Error Codes included, if more than 10 errors, use 90.</summary>
        /// <remarks>ALWAYS USED. Number of Error Codes included; 01-09; or ten or more, use '90'. Required for approved (0 value) and rejected messages. Use '00' for approved messages.</remarks>
        public int G06 { get; private set; }

        /// <summary>Number of Error Codes included, if more than 10 errors, use 90.</summary>
        /// <remarks>ALWAYS USED. Number of Error Codes included; 01-09; or ten or more, use '90'. Required for approved (0 value) and rejected messages. Use '00' for approved messages.</remarks>
        /// <exception cref="System.ArgumentOutOfRangeException">The value assigned to this property is outside of accepted range.</exception>
        [IgnoreSetDefault]
        public int NumberofErrorCodes
        {
            get { return G06; }
            set { G06 = ParseAndValidateN(value, FieldValidators.G06Validator, 0, false); }
        }

        /// <summary>Disposition Message; Max 75</summary>
        /// <remarks>If more than 75 characters, use physical continuation of electronic record. Required for rejects. Required for approved. Required for approved and informational only.</remarks>
        public string G07 { get; private set; }

        /// <summary>Disposition Message; Max 75</summary>
        /// <remarks>If more than 75 characters, use physical continuation of electronic record. Required for rejects. Required for approved. Required for approved and informational only.</remarks>
        /// <exception cref="System.ArgumentOutOfRangeException">The value assigned to this property is outside of accepted range.</exception>
        [IgnoreSetDefault]
        public string DispositionMessage
        {
            get { return G07; }
            set { G07 = ParseAndValidateAEN(value, FieldValidators.G07Validator, 0, false); }
        }

        /// <summary>Language of the Insured</summary>
        /// <remarks>'E' = English 'F' = French.</remarks>
        public string G27 { get; private set; }

        /// <summary>Language of the Insured</summary>
        /// <remarks>'E' = English 'F' = French.</remarks>
        /// <exception cref="System.ArgumentOutOfRangeException">The value assigned to this property is outside of accepted range.</exception>
        [IgnoreSetDefault]
        public Language LanguageoftheInsured
        {
            // Same rule as ResponseStatus: G27 needs at least one character before this getter is
            // read.
            get { return (Language)G27[0]; }
            set { G27 = ParseAndValidateA(((char)value).ToString(), FieldValidators.G27V2Validator, 0, false); }
        }

        /// <summary>segment of error</summary>
        [IgnoreSetDefault]
        public System.Collections.ObjectModel.ReadOnlyCollection<Errors> Errors { get { return _Errors.AsReadOnly(); } }



        /// <summary>See base class for method details.</summary>
        public override void LoadMessage(string payload)
        {
            // Errors are cleared first so that loading a second payload into the same instance
            // does not add to the old list.
            _Errors.Clear();
            A01 = ParseAndValidateAny("A01", payload, 0, 12, 0, 1);
            A02Special = ParseAndValidateAny("A02", payload, 12, 6, 0, 2);
            A03Special = ParseAndValidateAny("A03", payload, 18, 2, 0, 3);
            A04Special = ParseAndValidateAny("A04", payload, 20, 2, 0, 4);
            A05Special = ParseAndValidateAny("A05", payload, 22, 3, 0, 5);

            // When the four special header pieces match the values the constructor sets
            // (case-insensitive, prefix only), the message is the short form: parsing stops after
            // the first 25 characters and every later field keeps its prior value.
            if (A02Special.ToLower().StartsWith("no") && A03Special.ToLower().StartsWith("e") && A04Special.ToLower().StartsWith("it") && A05Special.ToLower().StartsWith("e"))
                return;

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

            // Error pairs start right after G27, which is one character at offset 145.
            var startindx = 146;
            // G06 gives the pair count, but reading stops when the payload has no full 4-character
            // pair left, so a value of 90 reads only the pairs actually present.
            for (int i = 1; i <= G06 && startindx + 4 <= payload.Length; i++)
            {
                _Errors.Add(new Errors
                {
                    F07 = ParseAndValidateN(payload, startindx, FieldValidators.F07Validator),
                    G08 = ParseAndValidateN(payload, startindx + 1, FieldValidators.G08Validator)
                });
                // Each pair is 4 characters: F07 takes 1 and G08 takes 3, so pair n starts at 146
                // + 4 * (n - 1). For example, the third pair starts at 154.
                startindx += 4;
            }
        }

        /// <summary>See base class for method details.</summary>
        public override void Validate()
        {
        }

        /// <summary>See base class for method details.</summary>
        /// <inheritdoc cref="GetPayload"/>
        public override string ToString()
        {
            StringBuilder str = new StringBuilder();
            str.Append(OutputAN(A01, 12));
            str.Append(OutputAN(A02Special, 6));
            str.Append(OutputAN(A03Special, 2));
            str.Append(OutputAN(A04Special, 2));
            str.Append(OutputAN(A05Special, 3));

            // The same short-form test as in LoadMessage; in that case only the header pieces are
            // written and no length placeholder is added, so the output stays at 25 characters.
            if (A02Special.ToLower().StartsWith("no") && A03Special.ToLower().StartsWith("e") && A04Special.ToLower().StartsWith("it") && A05Special.ToLower().StartsWith("e"))
                return str.ToString();

            // This placeholder holds the length slot until the whole message is built; the real
            // length is only known once all error pairs have been appended.
            str.Append(new string(' ', 3));
            string tempMsgLength = "****";
            str.Append(OutputTempMsgLength(tempMsgLength, 4));
            str.Append(OutputAN(B01, 9));
            str.Append(OutputAN(B02, 4));
            str.Append(OutputAN(G01, 14));
            str.Append(OutputA(G05, 1));
            str.Append(OutputN(G06, 2));
            str.Append(OutputAN(G07, 75));
            str.Append(OutputA(G02, 1));
            str.Append(OutputD(G04, 7, false));
            str.Append(OutputA(G27, 1));
            foreach (var error in _Errors)
            {
                str.Append(OutputN(error.F07, 1));
                str.Append(OutputN(error.G08, 3));
            }
            // The length has to be read after the error loop because it counts every appended
            // character, including 4 per error pair.
            var msgLength = str.Length;
            str = str.Replace(tempMsgLength, OutputN(msgLength, 4), 28, 4);

            return str.ToString();
        }

        #region Error Add Remove Set

        /// <summary>
        /// Adds an Error with a specific Error Code
        /// </summary> 
        /// <param name="errorCode"></param>
        /// <returns>index</returns>
        public int AddError(int errorCode)
        {
            // The error list is capped at 10; an eleventh add throws, and the list and G06 stay as
            // they were.
            if (_Errors.Count >= 10)
                throw new MaximumLimitReachedException("Cannot add more than 10 errors");

            var error = new Errors
            {
                ErrorCode = ParseAndValidateN(errorCode, FieldValidators.G08Validator, 0, false)
            };
            _Errors.Add(error);
            // G06 is kept equal to the list count after every change, so ToString and LoadMessage
            // agree on how many pairs follow.
            NumberofErrorCodes = _Errors.Count;
            // The length is refreshed because each added pair makes the payload 4 characters
            // longer.
            SetMessageLength();
            return _Errors.IndexOf(error);
        }

        /// <summary>
        /// Adds an Error
        /// </summary>
        /// <param name="error">An Error</param>
        /// <returns>index</returns>
        public int AddError(Errors error)
        {
            // Same cap of 10 as the other overload. The given object is added as is and its code
            // is not checked here.
            if (_Errors.Count >= 10)
                throw new MaximumLimitReachedException("Cannot add more than 10 errors");

            _Errors.Add(error);
            NumberofErrorCodes = _Errors.Count;
            SetMessageLength();
            return _Errors.IndexOf(error);
        }

        /// <summary>
        /// Removes an Error
        /// </summary>
        /// <param name="error">An Error</param>
        public void RemoveError(Errors error)
        {
            // Removing an error that is not in the list changes nothing, but G06 and the length
            // are still recomputed.
            _Errors.Remove(error);
            NumberofErrorCodes = _Errors.Count;
            SetMessageLength();
        }

        public void SetErrorCode(int index, int value)
        {
            // A missing index is expected to come back as null and is turned into
            // ArgumentOutOfRangeException here.
            Errors error = _Errors.GetAtIndex(index);
            if (error == null)
                throw new ArgumentOutOfRangeException(string.Format("Error does not exist for Index: {0}", index));

            SetErrorCode(error, value);
        }

        public void SetErrorCode(Errors error, int value)
        {
            // This only changes the code; G06 and the length stay the same because the pair count
            // does not change.
            error.ErrorCode = ParseAndValidateN(value, FieldValidators.G08Validator, 0, false);
        }

        #endregion

        #region Get Parsed/De-Identified Messages
        /// <inheritdoc cref="GetDeIdentifiedVersion"/>
        /// <inheritdoc cref="GetPayload"/>
        public override string GetParsedVersion(Language language, bool includeHeaderFooter = true)
        {
            StringBuilder str = new StringBuilder();
            if (includeHeaderFooter)
                str.Append(CodeDictionary.GetParsedVersionHeader(language));
            str.Append(CodeDictionary.GetParsingInfo("A01", language) + OutputAN(A01, 12));
            str.Append(CodeDictionary.GetParsingInfo("A02", language) + OutputAN(A02Special, 6));
            str.Append(CodeDictionary.GetParsingInfo("A03", language) + OutputAN(A03Special, 2));
            str.Append(CodeDictionary.GetParsingInfo("A04", language) + OutputAN(A04Special, 2));
            str.Append(CodeDictionary.GetParsingInfo("A05", language) + OutputAN(A05Special, 3));

            // Matches the short-form test in LoadMessage and ToString, so the parsed view shows
            // the same fields the payload carries; the footer is still added before the early
            // return.
            if (A02Special.ToLower().StartsWith("no") && A03Special.ToLower().StartsWith("e") && A04Special.ToLower().StartsWith("it") && A05Special.ToLower().StartsWith("e"))
            {
                if (includeHeaderFooter)
                    str.Append(CodeDictionary.GetParsedVersionFooter(language));
                return str.ToString();
            }

            str.Append(CodeDictionary.GetParsingInfo("A07", language) + OutputN(A07, 4));
            str.Append(CodeDictionary.GetParsingInfo("B01", language) + OutputAN(B01, 9));
            str.Append(CodeDictionary.GetParsingInfo("B02", language) + OutputAN(B02, 4));
            str.Append(CodeDictionary.GetParsingInfo("G01", language) + OutputAN(G01, 14));
            str.Append(CodeDictionary.GetParsingInfo("G05", language) + OutputA(G05, 1));
            str.Append(CodeDictionary.GetParsingInfo("G06", language) + OutputN(G06, 2));
            str.Append(CodeDictionary.GetParsingInfo("G07", language) + OutputAN(G07, 75));
            // G02 uses its version-2 code table for its label.
            str.Append(CodeDictionary.GetParsingInfo("G02", language, "G02V2") + OutputA(G02, 1));
            // The parsed view formats G04 with the flag set to true, while the payload and the
            // masked version pass false.
            str.Append(CodeDictionary.GetParsingInfo("G04", language) + OutputD(G04, 7, true));
            str.Append(CodeDictionary.GetParsingInfo("G27", language) + OutputA(G27, 1));
            foreach (var error in _Errors)
            {
                str.Append(CodeDictionary.GetParsingInfo("F07", language) + OutputN(error.F07, 1));
                str.Append(CodeDictionary.GetParsingInfo("G08", language) + OutputN(error.G08, 3));
            }
            if (includeHeaderFooter)
                str.Append(CodeDictionary.GetParsedVersionFooter(language));
            return str.ToString();
        }

        /// <inheritdoc cref="GetParsedVersion(Language, bool)"/>
        /// <inheritdoc cref="GetPayload"/>
        public override string GetDeIdentifiedVersion()
        {
            StringBuilder str = new StringBuilder();
            str.Append(OutputAN(A01, 12));
            str.Append(OutputAN(A02Special, 6));
            str.Append(OutputAN(A03Special, 2));
            str.Append(OutputAN(A04Special, 2));
            str.Append(OutputAN(A05Special, 3));

            // Same short-form test as ToString, so both outputs stop at the same point.
            if (A02Special.ToLower().StartsWith("no") && A03Special.ToLower().StartsWith("e") && A04Special.ToLower().StartsWith("it") && A05Special.ToLower().StartsWith("e"))
                return str.ToString();

            str.Append(new string(' ', 3));
            string tempMsgLength = "****";
            str.Append(OutputTempMsgLength(tempMsgLength, 4));
            str.Append(OutputAN(B01, 9));
            str.Append(OutputAN(B02, 4));
            // The transaction reference number is masked with 14 X characters, the same width as
            // G01, so the later fields keep their positions.
            str.Append(new string('X', 14));
            str.Append(OutputA(G05, 1));
            str.Append(OutputN(G06, 2));
            str.Append(OutputAN(G07, 75));
            str.Append(OutputA(G02, 1));
            str.Append(OutputD(G04, 7, false));
            // Language is always written as E here, whatever G27 holds.
            str.Append("E");
            foreach (var error in _Errors)
            {
                str.Append(OutputN(error.F07, 1));
                str.Append(OutputN(error.G08, 3));
            }
            // Read after the loop for the same reason as in ToString, so the masked version
            // reports the length of its own text.
            var msgLength = str.Length;
            str = str.Replace(tempMsgLength, OutputN(msgLength, 4), 28, 4);

            return str.ToString();
        }
        #endregion

        public override bool FieldCodeAdded(IndexedFieldDetail fieldDetail, out Type fieldDataType)
        {
            bool codeAdded = false;
            fieldDataType = typeof(string);

            // The field code is matched against the property names of Errors, including non-public
            // ones, so only codes that belong to an error pair are handled here.
            PropertyInfo errorsPropInfo = typeof(Errors).GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .FirstOrDefault(x => x.Name == fieldDetail.FieldCode);
            if (errorsPropInfo != null && TransactionsPropertyExistIn(errorsPropInfo))
            {
                if (fieldDetail.Index != -1)
                {
                    // The list is padded up to the requested index, and each new pair gets F07
                    // numbered from 1 by its position. For example, index 2 on an empty list adds
                    // pairs with F07 1, 2 and 3.
                    for (int i = _Errors.Count; i <= fieldDetail.Index; i++)
                    {
                        fieldDataType = errorsPropInfo.PropertyType;
                        _Errors.Add(new Errors { F07 = i + 1 });
                        codeAdded = true;
                    }
                }
                else
                {
                    fieldDataType = errorsPropInfo.PropertyType;
                    // An index of -1 always adds exactly one empty pair.
                    _Errors.Add(new Errors());
                    codeAdded = true;
                }
            }
            // G06 and A07 are resynced even when nothing was added, so they reflect the current
            // list.
            G06 = _Errors.Count;
            // A07 is taken from the full rendered text, so it must come after G06 is updated.
            A07 = ToString().Length;
            return codeAdded;
        }
    }
}
