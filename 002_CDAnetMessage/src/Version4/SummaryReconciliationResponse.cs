/*
 * Models a fixed-width summary reconciliation response (A03 "04", A04 "15"): a header, a payment
 * summary, then repeating reconciliation detail records, note lines and error codes. LoadMessage
 * reads the payload at fixed offsets and uses the counts G37, G11 and G06 from the header to
 * decide how many repeating records follow and where each begins. ToString writes the same layout
 * back and puts in the total length once everything else is written. The Add/Remove methods keep
 * each count field equal to its list size and refresh the length. FieldCodeAdded grows the lists
 * by reflection, and GetDeIdentifiedVersion masks selected fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text;

namespace CDAnetMessage.Version4
{
    public class SummaryReconciliationResponse : CDAnetMessage
    {
        /// <summary>
        /// Private backing lists for the three repeating sections; callers see read-only views, so
        /// changes go through the Add/Remove methods that keep G37, G11 and G06 in step.
        /// </summary>
        private List<ReconciliationDetails> _ReconciliationDetails { get; set; } = new List<ReconciliationDetails>();
        private List<Notes> _Notes { get; set; } = new List<Notes>();
        private List<Errors> _Errors { get; set; } = new List<Errors>();

        public SummaryReconciliationResponse()
        {

        }

        /// <summary>
        /// The prefix defaults to "HD*"; all arguments go to the base constructor unchanged.
        /// </summary>
        public SummaryReconciliationResponse(string quatavioProviderNumber, string providerOfficeNumber, int carrierIdentificationNumber, int officeSequenceNumber, string prefix = "HD*") :
        base(quatavioProviderNumber, providerOfficeNumber, carrierIdentificationNumber, officeSequenceNumber, prefix)
        {
        }

        /// <summary>
        /// A03 and A04 are fixed for this type and are handed to every ReconciliationDetails and
        /// Notes record this class creates.
        /// </summary>
        public override string A03 { get { return "04"; } }
        public override string A04 { get { return "15"; } }
        public string A11 { get; private set; }

        [IgnoreSetDefault]
        public MailboxIndicator MailboxIndicator
        {
            // The enum is built from the first character of A11, so reading this before A11 is
            // loaded or set throws, because A11 is still null.
            get { return (MailboxIndicator)A11[0]; }
            // The enum value is cast to its char and checked as a one-character alphabetic string
            // by the same validator LoadMessage uses for A11.
            set { A11 = ParseAndValidateA(((char)value).ToString(), FieldValidators.A11Validator); }
        }
        public string G01 { get; private set; }

        [IgnoreSetDefault]
        public string TransactionReferenceNumber
        {
            get { return G01; }
            set { G01 = ParseAndValidateAN(value, FieldValidators.G01Validator); }
        }
        public string G05 { get; private set; }

        [IgnoreSetDefault]
        public ResponseStatus ResponseStatus
        {
            // Same char-backed enum pattern as MailboxIndicator; reading it needs G05 to be set
            // first.
            get { return (ResponseStatus)G05[0]; }
            set { G05 = ParseAndValidateA(((char)value).ToString(), FieldValidators.G05Validator); }
        }
        public int G06 { get; private set; }

        [IgnoreSetDefault]
        public int NumberofErrorCodes
        {
            get { return G06; }
            // This count is set by AddError/RemoveError and tells LoadMessage how many 3-character
            // error codes to read.
            set { G06 = ParseAndValidateN(value, FieldValidators.G06Validator); }
        }
        public int G11 { get; private set; }

        [IgnoreSetDefault]
        public int NumberofNoteLines
        {
            get { return G11; }
            // This count is set by AddNote/RemoveNote and tells LoadMessage how many 76-character
            // note lines to read.
            set { G11 = ParseAndValidateN(value, FieldValidators.G11V4Validator); }
        }
        public double G33 { get; private set; }

        [IgnoreSetDefault]
        public double PaymentAdjustmentAmount
        {
            get { return G33; }
            set { G33 = ParseAndValidateD(value, FieldValidators.G33Validator); }
        }
        public string G34 { get; private set; }

        [IgnoreSetDefault]
        public string PaymentReference
        {
            get { return G34; }
            set { G34 = ParseAndValidateAN(value, FieldValidators.G34Validator); }
        }
        public DateTime G35 { get; private set; }

        [IgnoreSetDefault]
        public DateTime PaymentDate
        {
            get { return G35; }
            // The date goes through the QUATAVIO date validator; ToString writes it 8 characters
            // wide.
            set { G35 = ParseAndValidateQUATAVIODate(value, FieldValidators.G35Validator); }
        }
        public double G36 { get; private set; }

        [IgnoreSetDefault]
        public double PaymentAmount
        {
            get { return G36; }
            set { G36 = ParseAndValidateD(value, FieldValidators.G36Validator); }
        }
        public int G37 { get; private set; }

        [IgnoreSetDefault]
        public int PaymentDetailCount
        {
            get { return G37; }
            // This count is set by Add/RemoveReconciliationDetail and tells LoadMessage how many
            // 42-character detail records to read.
            set { G37 = ParseAndValidateN(value, FieldValidators.G37Validator); }
        }

        [IgnoreSetDefault]
        public ReadOnlyCollection<ReconciliationDetails> ReconciliationDetails
        {
            // AsReadOnly wraps the live list, so the view shows later adds and removes but can't
            // change the list itself.
            get { return _ReconciliationDetails.AsReadOnly(); }
        }

        [IgnoreSetDefault]
        public ReadOnlyCollection<Notes> Notes
        {
            get { return _Notes.AsReadOnly(); }
        }

        [IgnoreSetDefault]
        public ReadOnlyCollection<Errors> Errors
        {
            get { return _Errors.AsReadOnly(); }
        }

        public override void LoadMessage(string payload)
        {
            // The lists are cleared first so that loading a second payload into the same instance
            // doesn't append to the records of the first.
            _ReconciliationDetails.Clear();
            _Notes.Clear();
            _Errors.Clear();
            base.LoadMessage(payload);
            int tempStartPosition = 0;

            // Offsets start at 22 because ToString fills the first 12+6+2+2 = 22 characters with
            // A01–A04. Each later offset is the previous one plus that field's width: A07 5, A11
            // 1, B02 4, G01 14, G05 1, G06 2, G11 2, G34 10, G35 8, G36 7, G37 3.
            A07 = ParseAndValidateN(payload, 22, FieldValidators.A07V4Validator);
            A11 = ParseAndValidateA(payload, 27, FieldValidators.A11Validator);
            B02 = ParseAndValidateAN(payload, 28, FieldValidators.B02Validator);
            G01 = ParseAndValidateAN(payload, 32, FieldValidators.G01Validator);
            G05 = ParseAndValidateA(payload, 46, FieldValidators.G05Validator);
            G06 = ParseAndValidateN(payload, 47, FieldValidators.G06Validator);
            G11 = ParseAndValidateN(payload, 49, FieldValidators.G11V4Validator);
            G34 = ParseAndValidateAN(payload, 51, FieldValidators.G34Validator);
            G35 = ParseAndValidateQUATAVIODate(payload, 61, FieldValidators.G35Validator);
            G36 = ParseAndValidateD(payload, 69, FieldValidators.G36Validator);
            G37 = ParseAndValidateN(payload, 76, FieldValidators.G37Validator);
            // G33 comes after G37 in the payload, even though it sits before G34 in the field
            // order, which is why its offset (79) is higher.
            G33 = ParseAndValidateD(payload, 79, FieldValidators.G33Validator);
            // The repeating section begins at 86, that is 79 plus the 7 characters of G33.
            tempStartPosition = 86;

            // Each detail record is 42 characters: B01 9, A05 6, A02 6, G01 14, G38 7, which gives
            // the relative offsets 0, 9, 15, 21 and 35. For example, the second record starts at
            // 86 + 42 = 128.
            for (int i = 1; i <= G37; i++)
            {
                _ReconciliationDetails.Add(new ReconciliationDetails(A03, A04)
                {
                    B01 = ParseAndValidateAN(payload, tempStartPosition, FieldValidators.B01Validator),
                    A05 = ParseAndValidateN(payload, (tempStartPosition + 9), FieldValidators.A05Validator),
                    A02 = ParseAndValidateN(payload, (tempStartPosition + 15), FieldValidators.A02Validator),
                    G01 = ParseAndValidateAN(payload, (tempStartPosition + 21), FieldValidators.G01Validator),
                    G38 = ParseAndValidateD(payload, (tempStartPosition + 35), FieldValidators.G38Validator)
                });
                tempStartPosition += 42;
            }
            // Note lines follow all detail records; each is a 1-character flag and 75 characters
            // of text, 76 in total.
            for (int i = 1; i <= G11; i++)
            {
                _Notes.Add(new Notes(A03, A04)
                {
                    G41 = ParseAndValidateN(payload, tempStartPosition, FieldValidators.G41Validator),
                    G26 = ParseAndValidateAN(payload, (tempStartPosition + 1), FieldValidators.G26Validator)
                });
                tempStartPosition += 76;
            }
            // Error codes come last, 3 characters each. With 2 details and 1 note they start at 86
            // + 84 + 76 = 246.
            for (int i = 1; i <= G06; i++)
            {
                _Errors.Add(new Errors
                {
                    G08 = ParseAndValidateN(payload, tempStartPosition, FieldValidators.G08Validator),
                });
                tempStartPosition += 3;
            }
        }

        public override void Validate()
        {
            // Adds no checks of its own; the list counts are not compared against the count fields
            // here.
            base.Validate();
        }

        public override string ToString()
        {
            StringBuilder outputString = new StringBuilder();
            // Field order and widths mirror the offsets LoadMessage reads, header first, then
            // details, notes and errors.
            outputString.Append(OutputAN(A01, 12));
            outputString.Append(OutputN(A02, 6));
            outputString.Append(OutputAN(A03, 2));
            outputString.Append(OutputAN(A04, 2));
            // A placeholder takes the 5 characters at position 22 where A07 belongs, since the
            // total length is known only after every section is appended.
            outputString.Append(OutputTempMsgLength("*****", 5));
            outputString.Append(OutputA(A11, 1));
            outputString.Append(OutputAN(B02, 4));
            outputString.Append(OutputAN(G01, 14));
            outputString.Append(OutputA(G05, 1));
            outputString.Append(OutputN(G06, 2));
            outputString.Append(OutputN(G11, 2));
            outputString.Append(OutputAN(G34, 10));
            outputString.Append(OutputQUATAVIODate(G35, 8));
            outputString.Append(OutputD(G36, 7));
            outputString.Append(OutputN(G37, 3));
            // G33 is written in signed form, unlike G36 and G38.
            outputString.Append(OutputDWithSign(G33, 7));
            foreach (var reconDetail in _ReconciliationDetails)
            {
                outputString.Append(OutputAN(reconDetail.B01, 9));
                outputString.Append(OutputN(reconDetail.A05, 6));
                outputString.Append(OutputN(reconDetail.A02, 6));
                outputString.Append(OutputAN(reconDetail.G01, 14));
                outputString.Append(OutputD(reconDetail.G38, 7));
            }
            foreach (var note in _Notes)
            {
                outputString.Append(OutputN(note.G41, 1));
                outputString.Append(OutputAN(note.G26, 75));
            }
            foreach (var error in _Errors)
            {
                outputString.Append(OutputN(error.G08, 3));
            }
            // The length counts the whole string, placeholder included. Replace with start 22 and
            // count 5 searches only that window, so "*****" inside note text is left alone. A
            // message with no records is 86 long.
            int tempMsgLength = outputString.Length;
            outputString = outputString.Replace("*****", OutputN(tempMsgLength, 5), 22, 5);
            return outputString.ToString();
        }

        public override string GetParsedVersion(Language language, bool includeHeaderFooter = true)
        {
            StringBuilder outputString = new StringBuilder();
            if (includeHeaderFooter)
            {
                outputString.Append(CodeDictionary.GetParsedVersionHeader(language));
            }
            outputString.Append(CodeDictionary.GetParsingInfo("A01", language) + OutputAN(A01, 12));
            outputString.Append(CodeDictionary.GetParsingInfo("A02", language) + OutputN(A02, 6));
            outputString.Append(CodeDictionary.GetParsingInfo("A03", language) + OutputAN(A03, 2));
            outputString.Append(CodeDictionary.GetParsingInfo("A04", language) + OutputAN(A04, 2));
            // The stored A07 is printed instead of a length computed from this output, which is
            // labelled and so has a different length.
            outputString.Append(CodeDictionary.GetParsingInfo("A07", language) + OutputN(A07, 5));
            outputString.Append(CodeDictionary.GetParsingInfo("A11", language) + OutputA(A11, 1));
            outputString.Append(CodeDictionary.GetParsingInfo("B02", language) + OutputAN(B02, 4));
            outputString.Append(CodeDictionary.GetParsingInfo("G01", language) + OutputAN(G01, 14));
            outputString.Append(CodeDictionary.GetParsingInfo("G05", language) + OutputA(G05, 1));
            outputString.Append(CodeDictionary.GetParsingInfo("G06", language) + OutputN(G06, 2));
            outputString.Append(CodeDictionary.GetParsingInfo("G11", language) + OutputN(G11, 2));
            outputString.Append(CodeDictionary.GetParsingInfo("G34", language) + OutputAN(G34, 10));
            outputString.Append(CodeDictionary.GetParsingInfo("G35", language) + OutputQUATAVIODate(G35, 8, true));
            outputString.Append(CodeDictionary.GetParsingInfo("G36", language) + OutputD(G36, 7, true));
            outputString.Append(CodeDictionary.GetParsingInfo("G37", language) + OutputN(G37, 3));
            outputString.Append(CodeDictionary.GetParsingInfo("G33", language) + OutputDWithSign(G33, 7, true));
            // Detail fields A02 and G01 share their codes with header fields, so each gets the
            // same label as its header counterpart.
            foreach (var reconDetail in _ReconciliationDetails)
            {
                outputString.Append(CodeDictionary.GetParsingInfo("B01", language) + OutputAN(reconDetail.B01, 9));
                outputString.Append(CodeDictionary.GetParsingInfo("A05", language) + OutputN(reconDetail.A05, 6));
                outputString.Append(CodeDictionary.GetParsingInfo("A02", language) + OutputN(reconDetail.A02, 6));
                outputString.Append(CodeDictionary.GetParsingInfo("G01", language) + OutputAN(reconDetail.G01, 14));
                outputString.Append(CodeDictionary.GetParsingInfo("G38", language) + OutputD(reconDetail.G38, 7, true));
            }
            foreach (var note in _Notes)
            {
                outputString.Append(CodeDictionary.GetParsingInfo("G41", language) + OutputN(note.G41, 1));
                outputString.Append(CodeDictionary.GetParsingInfo("G26", language) + OutputAN(note.G26, 75));
            }
            
            foreach (var error in _Errors)
            {
                outputString.Append(CodeDictionary.GetParsingInfo("G08", language) + OutputN(error.G08, 3));
            }
            if (includeHeaderFooter)
            {
                outputString.Append(CodeDictionary.GetParsedVersionFooter(language));
            }
            return outputString.ToString();
        }

        public override string GetDeIdentifiedVersion()
        {
            // Builds the same layout and widths as ToString with identifying values replaced. A02
            // becomes "000001", both G01 fields become 14 X characters and G35 goes through
            // DeIdentifyDay. B01 and the note text are written as they stand.
            StringBuilder outputString = new StringBuilder();
            outputString.Append(OutputAN(A01, 12));
            outputString.Append("000001");
            outputString.Append(OutputAN(A03, 2));
            outputString.Append(OutputAN(A04, 2));
            outputString.Append(OutputTempMsgLength("*****", 5));
            outputString.Append(OutputA(A11, 1));
            outputString.Append(OutputAN(B02, 4));
            outputString.Append(new string('X', 14));
            outputString.Append(OutputA(G05, 1));
            outputString.Append(OutputN(G06, 2));
            outputString.Append(OutputN(G11, 2));
            outputString.Append(OutputAN(G34, 10));
            outputString.Append(G35.DeIdentifyDay());
            outputString.Append(OutputD(G36, 7));
            outputString.Append(OutputN(G37, 3));
            outputString.Append(OutputDWithSign(G33, 7));
            foreach (var reconDetail in _ReconciliationDetails)
            {
                outputString.Append(OutputAN(reconDetail.B01, 9));
                outputString.Append(OutputN(reconDetail.A05, 6));
                outputString.Append(OutputN(reconDetail.A02, 6));
                outputString.Append(new string('X', 14));
                outputString.Append(OutputD(reconDetail.G38, 7));
            }
            foreach (var note in _Notes)
            {
                outputString.Append(OutputN(note.G41, 1));
                outputString.Append(OutputAN(note.G26, 75));
            }
            foreach (var error in _Errors)
            {
                outputString.Append(OutputN(error.G08, 3));
            }
            // The length is measured again on the masked string and written into the same
            // 5-character window as in ToString.
            int tempMsgLength = outputString.Length;
            outputString = outputString.Replace("*****", OutputN(tempMsgLength, 5), 22, 5);
            return outputString.ToString();
        }

        public override bool FieldCodeAdded(IndexedFieldDetail fieldDetail, out Type fieldDataType)
        {
            // added starts false and fieldDataType starts as string; both change only when the
            // field code matches a property of one of the child types.
            bool added = false;
            fieldDataType = typeof(string);

            // Looks up the field code among the public and non-public instance properties of each
            // child type in turn. Each list whose type has the property and passes
            // TransactionsPropertyExistIn is grown, so fieldDataType ends as the type of the last
            // match.
            var reconProp = typeof(ReconciliationDetails).GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(c => c.Name == fieldDetail.FieldCode);
            if (reconProp != null && TransactionsPropertyExistIn(reconProp))
            {
                // With an index, the list is padded up to and including it. For example, Index 2
                // on an empty list adds three records, at 0, 1 and 2. If the index already exists,
                // the loop doesn't run and nothing is added. With Index -1, one record is
                // appended.
                if (fieldDetail.Index != -1)
                {
                    for (int i = _ReconciliationDetails.Count; i <= fieldDetail.Index; i++)
                    {
                        fieldDataType = reconProp.PropertyType;
                        _ReconciliationDetails.Add(new ReconciliationDetails(A03, A04));
                        added = true;
                    }
                }
                else
                {
                    fieldDataType = reconProp.PropertyType;
                    _ReconciliationDetails.Add(new ReconciliationDetails(A03, A04));
                    added = true;
                }
            }
            
            var errProp = typeof(Errors).GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(c => c.Name == fieldDetail.FieldCode);
            if (errProp != null && TransactionsPropertyExistIn(errProp))
            {
                if (fieldDetail.Index != -1)
                {
                    for (int i = _Errors.Count; i <= fieldDetail.Index; i++)
                    {
                        fieldDataType = errProp.PropertyType;
                        // New error records get F07 set to their 1-based position; padded notes
                        // get G45 the same way, and detail records get no position.
                        _Errors.Add(new Errors { F07 = (i + 1) });
                        added = true;
                    }
                }
                else
                {
                    fieldDataType = errProp.PropertyType;
                    _Errors.Add(new Errors());
                    added = true;
                }
            }

            var notesProp = typeof(Notes).GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(c => c.Name == fieldDetail.FieldCode);
            if (notesProp != null && TransactionsPropertyExistIn(notesProp))
            {
                if (fieldDetail.Index != -1)
                {
                    for (int i = _Notes.Count; i <= fieldDetail.Index; i++)
                    {
                        fieldDataType = notesProp.PropertyType;
                        _Notes.Add(new Notes(A03, A04) { G45 = (i + 1) });
                        added = true;
                    }
                }
                else
                {
                    fieldDataType = notesProp.PropertyType;
                    _Notes.Add(new Notes(A03, A04));
                    added = true;
                }
            }
            
            // After any growth the count fields are set straight from the list sizes, bypassing
            // the validating setters.
            G37 = _ReconciliationDetails.Count;
            G06 = _Errors.Count;
            G11 = _Notes.Count;

            // A07 is refreshed by serialising the whole message, so this costs one full ToString
            // call.
            A07 = ToString().Length;

            return added;
        }

        #region Public Methods

        #region Reconciliation Detail methods

        public int AddReconciliationDetail(ReconciliationDetails reconciliationDetail)
        {
            // The limit is checked before adding, so the 51st add throws and leaves the list
            // unchanged.
            if (_ReconciliationDetails.Count >= 50)
            {
                throw new MaximumLimitReachedException("Cannot add more than 50 Payment Details");
            }
            _ReconciliationDetails.Add(reconciliationDetail);
            // The count goes through the validating property, then SetMessageLength refreshes the
            // length for the new size.
            PaymentDetailCount = _ReconciliationDetails.Count;
            SetMessageLength();
            // IndexOf returns the first match, so adding the same instance twice returns its
            // earlier index.
            return _ReconciliationDetails.IndexOf(reconciliationDetail);
        }

        public void RemoveReconciliationDetail(ReconciliationDetails reconciliationDetail)
        {
            // If the record isn't in the list, Remove changes nothing, but the count and length
            // are still recomputed.
            _ReconciliationDetails.Remove(reconciliationDetail);
            PaymentDetailCount = _ReconciliationDetails.Count;
            SetMessageLength();
        }

        public void SetQUATAVIOProviderNumber(int index, string value)
        {
            // Index overloads fetch the record with ReflectionHelper.GetAtIndex and throw when it
            // returns null, then delegate to the overload that takes the record.
            ReconciliationDetails reconDetail = ReflectionHelper.GetAtIndex(_ReconciliationDetails, index);
            if (reconDetail == null)
            {
                throw new ArgumentOutOfRangeException($"Reconciliation Detail does not exist for Index: {index}");
            }
            SetQUATAVIOProviderNumber(reconDetail, value);
        }

        public void SetQUATAVIOProviderNumber(ReconciliationDetails reconciliationDetail, string value)
        {
            // The value is checked with the B01 validator, the same one LoadMessage uses for the
            // first field of each detail record.
            reconciliationDetail.QUATAVIOProviderNumber = ParseAndValidateAN(value, FieldValidators.B01Validator);
        }

        public void SetCarrierIdentificationNumber(int index, int value)
        {
            ReconciliationDetails reconDetail = ReflectionHelper.GetAtIndex(_ReconciliationDetails, index);
            if (reconDetail == null)
            {
                throw new ArgumentOutOfRangeException($"Reconciliation Detail does not exist for Index: {index}");
            }
            SetCarrierIdentificationNumber(reconDetail, value);
        }

        public void SetCarrierIdentificationNumber(ReconciliationDetails reconciliationDetail, int value)
        {
            // Checked with the A05 validator; it is written 6 characters wide in each detail
            // record.
            reconciliationDetail.CarrierIdentificationNumber = ParseAndValidateN(value, FieldValidators.A05Validator);
        }

        public void SetOfficeSequenceNumber(int index, int value)
        {
            ReconciliationDetails reconDetail = ReflectionHelper.GetAtIndex(_ReconciliationDetails, index);
            if (reconDetail == null)
            {
                throw new ArgumentOutOfRangeException($"Reconciliation Detail does not exist for Index: {index}");
            }
            SetOfficeSequenceNumber(reconDetail, value);
        }

        public void SetOfficeSequenceNumber(ReconciliationDetails reconciliationDetail, int value)
        {
            // Checked with the A02 validator, which is also the detail record's 6-character A02
            // field.
            reconciliationDetail.OfficeSequenceNumber = ParseAndValidateN(value, FieldValidators.A02Validator);
        }

        public void SetTransactionReferenceNumber(int index, string value)
        {
            ReconciliationDetails reconDetail = ReflectionHelper.GetAtIndex(_ReconciliationDetails, index);
            if (reconDetail == null)
            {
                throw new ArgumentOutOfRangeException($"Reconciliation Detail does not exist for Index: {index}");
            }
            SetTransactionReferenceNumber(reconDetail, value);
        }

        public void SetTransactionReferenceNumber(ReconciliationDetails reconciliationDetail, string value)
        {
            // Uses the same G01 validator as the header's TransactionReferenceNumber.
            reconciliationDetail.TransactionReferenceNumber = ParseAndValidateAN(value, FieldValidators.G01Validator);
        }

        public void SetTransactionPayment(int index, double value)
        {
            ReconciliationDetails reconDetail = ReflectionHelper.GetAtIndex(_ReconciliationDetails, index);
            if (reconDetail == null)
            {
                throw new ArgumentOutOfRangeException($"Reconciliation Detail does not exist for Index: {index}");
            }
            SetTransactionPayment(reconDetail, value);
        }

        public void SetTransactionPayment(ReconciliationDetails reconciliationDetail, double value)
        {
            // Checked with the G38 validator; ToString writes it as a 7-character unsigned amount.
            reconciliationDetail.TransactionPayment = ParseAndValidateD(value, FieldValidators.G38Validator);
        }

        #endregion

        #region Error methods

        /// <returns>
        /// The index of error.
        /// </returns>
        public int AddError(int errorCode)
        {
            // At most 10 error codes are allowed; the check comes before the value is validated or
            // the list changes.
            if(_Errors.Count >= 10)
            {
                throw new MaximumLimitReachedException("Cannot add more than 10 errors");
            }
            // The code is validated before the Errors object is built and added.
            Errors error = new Errors { ErrorCode = ParseAndValidateN(errorCode, FieldValidators.G08Validator) };
            _Errors.Add(error);
            NumberofErrorCodes = _Errors.Count;
            SetMessageLength();
            return _Errors.IndexOf(error);
        }

        /// <returns>
        /// The index of error.
        /// </returns>
        public int AddError(Errors error)
        {
            // This overload adds the object as given, without validating its ErrorCode, but
            // applies the same 10-error limit.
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
            // A missing error leaves the list unchanged, but the count and length are still
            // refreshed.
            _Errors.Remove(error);
            NumberofErrorCodes = _Errors.Count;
            SetMessageLength();
        }

        public void SetErrorCode(Errors error, int value)
        {
            // Counts and length are left alone, since each code keeps a fixed 3-character width.
            error.ErrorCode = ParseAndValidateN(value, FieldValidators.G08Validator);
        }

        #endregion

        #region Notes methods

        /// <returns>
        /// The index of note.
        /// </returns>
        public int AddNote(Notes note)
        {
            // At most 32 note lines; the note object is added without validating its fields.
            if (_Notes.Count >= 32)
            {
                throw new MaximumLimitReachedException("Cannot add more than 32 notes");
            }
            _Notes.Add(note);
            NumberofNoteLines = _Notes.Count;
            SetMessageLength();
            return _Notes.IndexOf(note);
        }

        public void RemoveNote(Notes note)
        {
            _Notes.Remove(note);
            NumberofNoteLines = _Notes.Count;
            SetMessageLength();
        }

        public void SetMessageOutputFlag(int index, MessageOutputFlag value)
        {
            // Looks up the note by index and throws when GetAtIndex returns null.
            Notes note = ReflectionHelper.GetAtIndex(_Notes, index);
            if (note == null)
            {
                throw new ArgumentOutOfRangeException($"Note does not exist for Index: {index}");
            }
            SetMessageOutputFlag(note, value);
        }

        public void SetMessageOutputFlag(Notes note, MessageOutputFlag value)
        {
            note.MessageOutputFlag = value; //no need to validate with enum
        }

        public void SetNoteText(int index, string value)
        {
            // Same index lookup and error as SetMessageOutputFlag, then delegates to the overload
            // that takes the note.
            Notes note = ReflectionHelper.GetAtIndex(_Notes, index);
            if (note == null)
            {
                throw new ArgumentOutOfRangeException($"Note does not exist for Index: {index}");
            }
            SetNoteText(note, value);
        }

        public void SetNoteText(Notes note, string value)
        {
            // Checked with the G26 validator; ToString writes the text 75 characters wide after
            // the 1-character flag.
            note.NoteText = ParseAndValidateAN(value, FieldValidators.G26Validator);
        }

        #endregion

        #endregion Public Methods
    }
}
