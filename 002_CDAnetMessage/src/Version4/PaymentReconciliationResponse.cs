using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

namespace CDAnetMessage.Version4
{
    /// <summary>
    /// A Payment Reconcilation message sent a response to a <see cref="PaymentReconciliationRequest"/>.  A certificate from the <see cref="ICDACertificateProvider"/> is required to send this message type.
    /// </summary>
    public class PaymentReconciliationResponse : CDAnetMessage
    {
        #region Private Properties
        /// <summary>
        /// Field Used by the class when getting and extracting information
        /// </summary>
        private List<ReconciliationDetails> _ReconciliationDetails { get; set; } = new List<ReconciliationDetails>();

        /// <summary>
        /// Field Used by the class when getting and extracting information
        /// </summary>
        private List<Notes> _Notes { get; set; } = new List<Notes>();

        /// <summary>
        /// Field Used by the class when getting and extracting information
        /// </summary>
        private List<Errors> _Errors { get; set; } = new List<Errors>();
        #endregion

        #region Constructors and Initializers
        /// <summary>
        /// Create a new PaymentReconciliationResponse and sets the Transaction Type as 04 and Transaction Code as 16. Used to create inbound message for parsing
        /// </summary>
        public PaymentReconciliationResponse() : base()
        { }

        /// <summary>
        /// Create a new PaymentReconciliationResponse and sets the Transaction Type as 04 and Transaction Code as 16
        /// </summary>
        /// <param name="quatavioProviderNumber">Sets the <see cref="CDAnetMessage.QUATAVIOProviderNumber"/>.  The <see cref="CDAnetMessage.QUATAVIOProviderNumber"/> in the header must match number from the cllient certificate. </param>
        /// <param name="providerOfficeNumber">Sets the <see cref="CDAnetMessage.ProviderOfficeNumber"/></param>
        /// <param name="carrierIdentificationNumber">Sets the <see cref="CDAnetMessage.CarrierIdentificationNumber"/></param>
        /// <param name="officeSequenceNumber">Sets the <see cref="CDAnetMessage.OfficeSequenceNumber"/></param>
        /// <param name="prefix">Prefix to place before the message when transmitting received Transaction. RFC 1042 = "HD*", ISO 3309 = "" </param>
        public PaymentReconciliationResponse(string quatavioProviderNumber, string providerOfficeNumber, int carrierIdentificationNumber, int officeSequenceNumber, string prefix = "HD*") : base(quatavioProviderNumber, providerOfficeNumber, carrierIdentificationNumber, officeSequenceNumber, prefix)
        {
            // The billing office starts out equal to the provider office number. Callers whose
            // billing office differs must set BillingOfficeNumber afterwards.
            BillingOfficeNumber = providerOfficeNumber;
        }
        #endregion

        #region Methods

        #region Overrides

        #region A
        /// <summary>
        /// Transaction type 04 is fixed for this class. ToString writes it at offset 18 and each
        /// reconciliation detail is built with it.
        /// </summary>
        public override string A03
        {
            get { return "04"; }
        }

        /// <summary>
        /// Transaction code 16 is fixed for this class and is written at offset 20, right after
        /// A03.
        /// </summary>
        public override string A04
        {
            get { return "16"; }
        }
        #endregion

        #region A
        string _A11;
        public string A11 { get { return _A11; } private set { _A11 = value; ; } }

        /// <summary>
        /// Description: The mail box indicator indicates what type of communications the sender and receiver wish the carrier to conduct with them through the QUATAVIO interface. 
        /// Valid Values: <see cref="CDAnetMessage.MailboxIndicator"/>
        /// </summary>
        [IgnoreSetDefault]
        public MailboxIndicator MailboxIndicator
        {
            // Only the first character of _A11 is read. Until a message is loaded or the property
            // is set, _A11 is null and this getter throws.
            get { return (MailboxIndicator)_A11[0]; }
            set
            {
                // The enum value is stored as its single character code, so a mailbox value must
                // map to one character that A11Validator accepts.
                _A11 = ParseAndValidateA(((char)value).ToString(), FieldValidators.A11Validator);
            }
        }
        #endregion

        #region B
        string _B04;
        public string B04 { get { return _B04; } private set { _B04 = value; ; } }

        /// <summary>
        /// Synonym: Billing Office Number
        /// Description: The office number of the billing provider.
        /// </summary>
        [IgnoreSetDefault]
        public string BillingOfficeNumber
        {
            get { return _B04; }
            set
            {
                // B04 is four characters wide in the output, so the validator decides what length
                // is allowed here.
                _B04 = ParseAndValidateAN(value, FieldValidators.B04Validator);
            }
        }
        #endregion

        #region F
        int _F38;
        public int F38 { get { return _F38; } private set { _F38 = value; ; } }

        /// <summary>
        /// Synonym: Current Reconciliation Page Number
        /// Description: This element is used by the carrier to indicate the page number in a multiple-page-set which this particular response begins with.
        /// Valid Values: 0-9
        /// 0 indicates that the data begins with the first Reconciliation Detail in the response for the particular response sequence requested.
        /// </summary>
        [IgnoreSetDefault]
        public int CurrentReconciliationPageNumber
        {
            get { return _F38; }
            set
            {
                // This is a single digit in the output, so only 0 to 9 fit.
                _F38 = ParseAndValidateN(value, FieldValidators.F38Validator);
            }
        }
        #endregion

        #region G
        string _G01;
        public string G01 { get { return _G01; } private set { _G01 = value; ; } }

        /// <summary>
        /// Synonym: REN
        /// Description: This is the carrier reference number assigned to a provider's request or some other financial transaction which is echoed back in a response and payment issue.
        /// Valid Values: Alpha/numeric value that does not allow blanks or lower case letters. It must be repeated in all responses.
        /// </summary>
        [IgnoreSetDefault]
        public string TransactionReferenceNumber
        {
            get { return _G01; }
            set
            {
                _G01 = ParseAndValidateAN(value, FieldValidators.G01Validator);
            }
        }

        string _G05;
        public string G05 { get { return _G05; } private set { _G05 = value; ; } }

        /// <summary>
        /// Synonym:  Transaction Status IC
        /// Description: Contains a code indicating the result of CDAnet processing of the REN. 
        /// Valid Values: <see cref="CDAnetMessage.ResponseStatus"/>
        /// </summary>
        [IgnoreSetDefault]
        public ResponseStatus ResponseStatus
        {
            // As with MailboxIndicator, this reads the first character of _G05 and throws while
            // _G05 is still null.
            get { return (ResponseStatus)_G05[0]; }
            set
            {
                _G05 = ParseAndValidateA(((char)value).ToString(), FieldValidators.G05Validator);
            }
        }

        int _G06;
        public int G06 { get { return _G06; } private set { _G06 = value; ; } }

        /// <summary>
        /// Synonym: Error Code Count
        /// Description: Used to indicate the number of error codes provide in this particular response.
        /// </summary>
        [IgnoreSetDefault]
        public int NumberofErrorCodes
        {
            get { return _G06; }
            set
            {
                // G06 is two digits wide and drives how many three-character error codes
                // LoadMessage reads at the end of the payload.
                _G06 = ParseAndValidateN(value, FieldValidators.G06Validator);
            }
        }

        int _G11;
        public int G11 { get { return _G11; } private set { _G11 = value; ; } }

        /// <summary>
        /// Synonym: Explanation of Payment / Response Message Count
        /// Description: Identifies the number of message text lines in this particular response. 
        /// </summary>
        [IgnoreSetDefault]
        public int NumberofNoteLines
        {
            get { return _G11; }
            set
            {
                // G11 is two digits wide and drives how many 76-character note lines LoadMessage
                // reads after the details.
                _G11 = ParseAndValidateN(value, FieldValidators.G11V4Validator);
            }
        }

        double _G33;
        public double G33 { get { return _G33; } private set { _G33 = value; ; } }

        /// <summary>
        /// Synonym: Reconciliation Payment Adjustment Amount
        /// Description: Section 3. Report: Amount field in the Payment Reconciliation. 
        /// Valid Values: If the Payment Adjustment Amount is less than $0.00 a minus sign will precede this field.
        /// </summary>
        [IgnoreSetDefault]
        public double PaymentAdjustmentAmount
        {
            get { return _G33; }
            set
            {
                // This value is written with OutputDWithSign, so unlike G36 it can carry a leading
                // minus sign within its 7 characters.
                _G33 = ParseAndValidateD(value, FieldValidators.G33Validator);
            }
        }

        string _G34;
        public string G34 { get { return _G34; } private set { _G34 = value; ; } }

        /// <summary>
        /// Synonym: Reconciliation Payment Reference Number
        /// Description: Section 1. Billing Provider Information: Ref# field in the Payment Reconciliation.
        /// </summary>
        [IgnoreSetDefault]
        public string PaymentReference
        {
            get { return _G34; }
            set
            {
                _G34 = ParseAndValidateAN(value, FieldValidators.G34Validator);
            }
        }

        DateTime _G35;
        public DateTime G35 { get { return _G35; } private set { _G35 = value; ; } }

        /// <summary>
        /// Synonym: Reconciliation Payment Date
        /// Description: Section 1. Billing Provider Information: Date field in the Payment Reconciliation. “EFT-CCYYMMDD” means no physical check, automatic funds transfer.
        /// </summary>
        [IgnoreSetDefault]
        public DateTime PaymentDate
        {
            get { return _G35; }
            set
            {
                // The date is written as 8 characters, and GetDeIdentifiedVersion replaces its
                // day.
                _G35 = ParseAndValidateQUATAVIODate(value, FieldValidators.G35Validator);
            }
        }

        double _G36;
        public double G36 { get { return _G36; } private set { _G36 = value; ; } }

        /// <summary>
        /// Synonym: Reconciliation Payment Amount
        /// Description: Section 1. Billing Provider Information: Amount field in the Payment Reconciliation. Based upon total amount paid to billing provider, after adjustments.
        /// </summary>
        [IgnoreSetDefault]
        public double PaymentAmount
        {
            get { return _G36; }
            set
            {
                // This is written unsigned in 7 characters.
                _G36 = ParseAndValidateD(value, FieldValidators.G36Validator);
            }
        }

        int _G37;
        public int G37 { get { return _G37; } private set { _G37 = value; ; } }

        /// <summary>
        /// Synonym: Reconciliation Payment Detail/Transaction in Payment Count
        /// Description: This element is used to define the number of occurrences in this response. This field will be viewed by the provider and will be used to determine whether or not they have received a complete response. 
        /// </summary>
        [IgnoreSetDefault]
        public int PaymentDetailCount
        {
            get { return _G37; }
            set
            {
                // G37 is three digits wide and tells LoadMessage how many 55-character
                // reconciliation details to read. AddReconciliationDetail keeps it at no more than
                // 250.
                _G37 = ParseAndValidateN(value, FieldValidators.G37Validator);
            }
        }

        int _G62;
        public int G62 { get { return _G62; } private set { _G62 = value; ; } }

        /// <summary>
        /// Synonym: Last Reconciliation Page Number
        /// Description: This element is used by the carrier to indicate the last page number in a multiple-page-set which this particular response begins with.
        /// Valid Values: 0-9
        /// 0 indicates that the data begins with the first Reconciliation Detail in the response for the particular response sequence requested.
        /// </summary>
        [IgnoreSetDefault]
        public int LastReconciliationPageNumber
        {
            get { return _G62; }
            set
            {
                // This is a single digit in the output, so only 0 to 9 fit.
                _G62 = ParseAndValidateN(value, FieldValidators.G62Validator);
            }
        }
        #endregion

        #region Reconciliation Detail
        /// <summary>
        /// Get the Payment Details in this Payment
        /// </summary>
        [IgnoreSetDefault]
        public ReadOnlyCollection<ReconciliationDetails> ReconciliationDetails { get { return _ReconciliationDetails.AsReadOnly(); } }
        #endregion
      
        #region Notes
        /// <summary>
        /// Get the Notes that have been added to this transaction
        /// </summary>
        [IgnoreSetDefault]
        public ReadOnlyCollection<Notes> Notes { get { return _Notes.AsReadOnly(); } }
        #endregion

        #region Errors
        /// <summary>
        /// Get the Errors that have been added to this transaction
        /// </summary>
        [IgnoreSetDefault]
        public ReadOnlyCollection<Errors> Errors { get { return _Errors.AsReadOnly(); } }
        #endregion
      
        /// <summary>
        /// Clear then Load the message sent in as a payload
        /// </summary>
        /// <param name="payload">A string in CDAnet format</param>
        public override void LoadMessage(string payload)
        {
            // The lists are cleared before parsing so that loading a second payload into the same
            // object replaces the earlier details, notes and errors instead of adding to them.
            _ReconciliationDetails.Clear();
            _Notes.Clear();
            _Errors.Clear();

            // The base class reads the common header first. The fields below start at offset 22,
            // right after A04.
            base.LoadMessage(payload);

            // Header layout, as a 0-based offset and width: A07 22/5, A11 27/1, B04 28/4, G01
            // 32/14, G05 46/1, G06 47/2, G11 49/2, G34 51/10, G35 61/8, G36 69/7, G37 76/3, G33
            // 79/7, F38 86/1, G62 87/1. This adds up to 88, and the repeating sections begin
            // there. These offsets must stay in step with the widths used in ToString.
            A07 = ParseAndValidateN(payload, 22, FieldValidators.A07V4Validator);
            A11 = ParseAndValidateA(payload, 27, FieldValidators.A11Validator);
            B04 = ParseAndValidateAN(payload, 28, FieldValidators.B04Validator);
            G01 = ParseAndValidateAN(payload, 32, FieldValidators.G01Validator);
            G05 = ParseAndValidateA(payload, 46, FieldValidators.G05Validator);
            G06 = ParseAndValidateN(payload, 47, FieldValidators.G06Validator);
            G11 = ParseAndValidateN(payload, 49, FieldValidators.G11V4Validator);
            G34 = ParseAndValidateAN(payload, 51, FieldValidators.G34Validator);
            G35 = ParseAndValidateQUATAVIODate(payload, 61, FieldValidators.G35Validator);
            G36 = ParseAndValidateD(payload, 69, FieldValidators.G36Validator);
            G37 = ParseAndValidateN(payload, 76, FieldValidators.G37Validator);
            G33 = ParseAndValidateD(payload, 79, FieldValidators.G33Validator);
            F38 = ParseAndValidateN(payload, 86, FieldValidators.F38Validator);
            G62 = ParseAndValidateN(payload, 87, FieldValidators.G62Validator);
            // The repeating sections follow the fixed 88-character header. They are read in this
            // order: details, then notes, then errors. That is the order ToString writes them in,
            // and each section starts where the one before it ended.
            int index = 88;

            // The loop count comes from G37 in the payload, not from the data's length. If the
            // count is wrong, every later field is read from the wrong offset.
            for (int loop = 1; loop <= G37; loop++)
            {
                ReconciliationDetails pd = new ReconciliationDetails(A03, A04);
                // Detail layout, relative to index: B01 +0/9, B02 +9/4, B03 +13/9, A05 +22/6, A02
                // +28/6, G01 +34/14, G38 +48/7. That totals 55 characters per detail.
                pd.B01 = ParseAndValidateAN(payload, index, FieldValidators.B01Validator);
                pd.B02 = ParseAndValidateAN(payload, index + 9, FieldValidators.B02Validator);
                pd.B03 = ParseAndValidateAN(payload, index + 13, FieldValidators.B03Validator);
                pd.A05 = ParseAndValidateN(payload, index + 22, FieldValidators.A05Validator);
                pd.A02 = ParseAndValidateN(payload, index + 28, FieldValidators.A02Validator);
                pd.G01 = ParseAndValidateAN(payload, index + 34, FieldValidators.G01Validator);
                pd.G38 = ParseAndValidateD(payload, index + 48, FieldValidators.G38Validator);

                _ReconciliationDetails.Add(pd);
                // The step is 55 characters, matching the detail widths. For example, 2 details
                // move index from 88 to 198.
                index = index + 55;
            }

            // Notes start directly after the last detail. With no details, that is still offset
            // 88.
            for (int loop = 1; loop <= G11; loop++)
            {
                Notes n = new Notes(A03, A04);
                n.G41 = ParseAndValidateN(payload, index, FieldValidators.G41Validator);
                n.G26 = ParseAndValidateAN(payload, index + 1, FieldValidators.G26Validator);
                _Notes.Add(n);
                // Each note is a 1-digit output flag plus 75 characters of text, 76 in all.
                index = index + 76;
            }

            // Error codes come last, 3 digits each. A message with 2 details, 1 note and 1 error
            // is 88 + 110 + 76 + 3 = 277 characters long.
            for (int loop = 1; loop <= G06; loop++)
            {
                Errors error = new Errors();
                error.G08 = ParseAndValidateN(payload, index, FieldValidators.G08Validator);
                _Errors.Add(error);
                index = index + 3;
            }
        }

        /// <summary>
        /// Validates the fields and the message of the loaded receiver message
        /// </summary>
        public override void Validate()
        {
            // No fields specific to this message are checked here beyond what the base class
            // validates.
            base.Validate();
        }

        /// <summary>
        /// Output the message in CDAnet format
        /// </summary>
        /// <returns>The message in QUATAVIO format</returns>
        public override string ToString()
        {
            System.Text.StringBuilder output = new System.Text.StringBuilder();

            // The output widths must match the offsets that LoadMessage reads, so that a loaded
            // message written back out parses the same way.
            output.Append(OutputAN(A01, 12));
            output.Append(OutputN(A02, 6));
            output.Append(OutputAN(A03, 2));
            output.Append(OutputAN(A04, 2));
            // The length is not known until everything has been appended. Five asterisks hold its
            // place at offset 22 and are replaced at the end.
            output.Append(OutputTempMsgLength("*****", 5));
            output.Append(OutputA(A11, 1));
            output.Append(OutputAN(B04, 4));
            output.Append(OutputAN(G01, 14));
            output.Append(OutputA(G05, 1));
            output.Append(OutputN(G06, 2));
            output.Append(OutputN(G11, 2));
            output.Append(OutputAN(G34, 10));
            output.Append(OutputQUATAVIODate(G35, 8, false));
            output.Append(OutputD(G36, 7, false));
            output.Append(OutputN(G37, 3));
            // The adjustment amount is the only signed amount in the header. It is still 7
            // characters wide, the same as the other amounts.
            output.Append(OutputDWithSign(G33, 7, false));
            output.Append(OutputN(F38, 1));
            output.Append(OutputN(G62, 1));

            // Details, notes and errors are appended in the same order LoadMessage reads them in.
            // Changing this order breaks round-tripping.
            foreach (ReconciliationDetails pd in _ReconciliationDetails)
            {
                output.Append(OutputAN(pd.B01, 9));
                output.Append(OutputAN(pd.B02, 4));
                output.Append(OutputAN(pd.B03, 9));
                output.Append(OutputN(pd.A05, 6));
                output.Append(OutputN(pd.A02, 6));
                output.Append(OutputAN(pd.G01, 14));
                output.Append(OutputD(pd.G38, 7, false));
            }

            foreach (Notes n in _Notes)
            {
                output.Append(OutputN(n.G41, 1));
                output.Append(OutputAN(n.G26, 75));
            }

            foreach (Errors error in _Errors)
            {
                output.Append(OutputN(error.G08, 3));
            }

            // The length counts the whole message, the placeholder included, because the
            // placeholder has the same width as the final number.
            int messageLength = output.Length;
            // The replacement is limited to the five characters starting at offset 22, so
            // asterisks anywhere else in the text, such as inside a note, stay as they are.
            output = output.Replace("*****", OutputN(messageLength, 5), 22, 5);

            return output.ToString();
        }

        /// <summary>
        /// De-abbreviated version in CDAnet format
        /// </summary>
        /// <param name="language">The langauge of the parsed version</param>
        /// <param name="includeHeaderFooter">If true a header and footer signifiying where the start and end of the message is included</param>
        /// <returns>The message in de-abbreviated  format</returns>
        public override string GetParsedVersion(Language language, bool includeHeaderFooter = true)
        {
            // This labelled version writes the parsed A07 value instead of a placeholder, so it
            // shows the length as it was loaded or last set.
            System.Text.StringBuilder output = new System.Text.StringBuilder();

            //Header information
            if (includeHeaderFooter)
                output.Append(CodeDictionary.GetParsedVersionHeader(language));
            // Each value is preceded by the label that CodeDictionary returns for its field code
            // in the chosen language. The widths are the same as in ToString.
            output.Append(CodeDictionary.GetParsingInfo("A01", language) + OutputAN(A01, 12));
            output.Append(CodeDictionary.GetParsingInfo("A02", language) + OutputN(A02, 6));
            output.Append(CodeDictionary.GetParsingInfo("A03", language) + OutputAN(A03, 2));
            output.Append(CodeDictionary.GetParsingInfo("A04", language) + OutputAN(A04, 2));
            output.Append(CodeDictionary.GetParsingInfo("A07", language) + OutputN(A07, 5));
            output.Append(CodeDictionary.GetParsingInfo("A11", language) + OutputA(A11, 1));
            output.Append(CodeDictionary.GetParsingInfo("B04", language) + OutputAN(B04, 4));
            output.Append(CodeDictionary.GetParsingInfo("G01", language) + OutputAN(G01, 14));
            output.Append(CodeDictionary.GetParsingInfo("G05", language) + OutputA(G05, 1));
            output.Append(CodeDictionary.GetParsingInfo("G06", language) + OutputN(G06, 2));
            output.Append(CodeDictionary.GetParsingInfo("G11", language) + OutputN(G11, 2));
            output.Append(CodeDictionary.GetParsingInfo("G34", language) + OutputAN(G34, 10));
            // Passing true to the date and amount writers selects their display form for this
            // readable version, where ToString passes false.
            output.Append(CodeDictionary.GetParsingInfo("G35", language) + OutputQUATAVIODate(G35, 8, true));
            output.Append(CodeDictionary.GetParsingInfo("G36", language) + OutputD(G36, 7, true));
            output.Append(CodeDictionary.GetParsingInfo("G37", language) + OutputN(G37, 3));
            output.Append(CodeDictionary.GetParsingInfo("G33", language) + OutputDWithSign(G33, 7, true));
            output.Append(CodeDictionary.GetParsingInfo("G38", language) + OutputN(F38, 1));
            output.Append(CodeDictionary.GetParsingInfo("G62", language) + OutputN(G62, 1));

            foreach (ReconciliationDetails pd in _ReconciliationDetails)
            {
                output.Append(CodeDictionary.GetParsingInfo("B01", language) + OutputAN(pd.B01, 9));
                output.Append(CodeDictionary.GetParsingInfo("B02", language) + OutputAN(pd.B02, 4));
                output.Append(CodeDictionary.GetParsingInfo("B03", language) + OutputAN(pd.B03, 9));
                output.Append(CodeDictionary.GetParsingInfo("A05", language) + OutputN(pd.A05, 6));
                output.Append(CodeDictionary.GetParsingInfo("A02", language) + OutputN(pd.A02, 6));
                output.Append(CodeDictionary.GetParsingInfo("G01", language) + OutputAN(pd.G01, 14));
                output.Append(CodeDictionary.GetParsingInfo("G38", language) + OutputD(pd.G38, 7, true));
            }

            foreach (Notes n in _Notes)
            {
                output.Append(CodeDictionary.GetParsingInfo("G41", language) + OutputN(n.G41, 1));
                output.Append(CodeDictionary.GetParsingInfo("G26", language) + OutputAN(n.G26, 75));
            }
            foreach (Errors error in _Errors)
            {
                output.Append(CodeDictionary.GetParsingInfo("G08", language) + OutputN(error.G08, 3));
            }

            //Footer information
            if (includeHeaderFooter)
                output.Append(CodeDictionary.GetParsedVersionFooter(language));

            return output.ToString();
        }

        /// <summary>
        /// Resets identifying fields back to 000001 or XXXX
        /// </summary>
        /// <returns></returns>
        public override string GetDeIdentifiedVersion()
        {
            // This keeps the exact layout and widths of ToString, but replaces the office sequence
            // number, the reference numbers and the day of the payment date.
            System.Text.StringBuilder output = new System.Text.StringBuilder();

            output.Append(OutputAN(A01, 12));
            // The office sequence number is always written as 000001, which keeps its 6-digit
            // width.
            output.Append("000001");
            output.Append(OutputAN(A03, 2));
            output.Append(OutputAN(A04, 2));
            output.Append(OutputTempMsgLength("*****", 5));
            output.Append(OutputA(A11, 1));
            output.Append(OutputAN(B04, 4));
            // The header transaction reference number becomes 14 X characters, the same width as
            // G01.
            output.Append(new string('X', 14));
            output.Append(OutputA(G05, 1));
            output.Append(OutputN(G06, 2));
            output.Append(OutputN(G11, 2));
            output.Append(OutputAN(G34, 10));
            // The day of the payment date is replaced, and the date is written through
            // DeIdentifyDay instead of OutputQUATAVIODate.
            output.Append(G35.DeIdentifyDay());
            output.Append(OutputD(G36, 7, false));
            output.Append(OutputN(G37, 3));
            output.Append(OutputDWithSign(G33, 7, false));
            output.Append(OutputN(F38, 1));
            output.Append(OutputN(G62, 1));

            foreach (ReconciliationDetails pd in _ReconciliationDetails)
            {
                output.Append(OutputAN(pd.B01, 9));
                output.Append(OutputAN(pd.B02, 4));
                output.Append(OutputAN(pd.B03, 9));
                output.Append(OutputN(pd.A05, 6));
                output.Append(OutputN(pd.A02, 6));
                // Each detail's transaction reference number is masked to 14 X characters in the
                // same way.
                output.Append(new string('X', 14));
                output.Append(OutputD(pd.G38, 7, false));
            }

            foreach (Notes n in _Notes)
            {
                output.Append(OutputN(n.G41, 1));
                output.Append(OutputAN(n.G26, 75));
            }

            foreach (Errors error in _Errors)
            {
                output.Append(OutputN(error.G08, 3));
            }

            // The length is computed after masking and replaces the placeholder at offset 22, as
            // in ToString.
            int messageLength = output.Length;
            output = output.Replace("*****", OutputN(messageLength, 5), 22, 5);

            return output.ToString();
        }

        /// <summary>
        /// Checks transactional classes and gets appropriate property info, sets Index if grouping, else -1, if items was added to the lists due to index value being greater then the `Count of the list, then return true. False if item already existed in list.
        /// </summary>
        /// <param name="fieldDetail">The field detail from the CDAnet indexed codes Excel file</param>
        /// <param name="fieldDataType">The System.Type of the data type for the field</param>
        /// <returns>Returns true if attempting to get an item from a collection outside the index (ie added if index is 0 and there are no items in the collection or if the index is 1 and the collection only contains 1 item). False if found or adding a single item</returns>
        public override bool FieldCodeAdded(IndexedFieldDetail fieldDetail, out Type fieldDataType)
        {
            // The result stays false unless one of the three collections below had to grow for
            // this field code.
            bool attemptedToGetNonExistingItem = false;
            fieldDataType = typeof(string);

            // The field code is matched against the property names of ReconciliationDetails,
            // including non-public ones. Only a property that TransactionsPropertyExistIn accepts
            // causes items to be added.
            PropertyInfo pi = typeof(ReconciliationDetails).GetProperties(BindingFlags.Public |
                                       BindingFlags.NonPublic |
                                       BindingFlags.Instance)
                                .FirstOrDefault(p => p.Name == fieldDetail.FieldCode);
            if (pi != null && TransactionsPropertyExistIn(pi))
            {
                // With an index, items are added until the list can hold that index. For example,
                // a Count of 0 and an Index of 2 adds three items. If the index already exists,
                // nothing is added.
                if (fieldDetail.Index != -1)
                {
                    for (int a = _ReconciliationDetails.Count; a <= fieldDetail.Index; a++)
                    {
                        fieldDataType = pi.PropertyType;
                        _ReconciliationDetails.Add(new ReconciliationDetails(A03, A04));
                        attemptedToGetNonExistingItem = true;
                    }
                }
                else
                {
                    // With an index of -1, one new item is always added, even when the list
                    // already has items.
                    fieldDataType = pi.PropertyType;
                    _ReconciliationDetails.Add(new ReconciliationDetails(A03, A04));
                    attemptedToGetNonExistingItem = true;
                }
            }

            // The same field code is checked against all three item types. A code that exists on
            // more than one type can grow more than one list in a single call.
            pi = typeof(Errors).GetProperties(BindingFlags.Public |
                                       BindingFlags.NonPublic |
                                       BindingFlags.Instance)
                                .FirstOrDefault(p => p.Name == fieldDetail.FieldCode);
            if (pi != null && TransactionsPropertyExistIn(pi))
            {
                if (fieldDetail.Index != -1)
                {
                    for (int a = _Errors.Count; a <= fieldDetail.Index; a++)
                    {
                        fieldDataType = pi.PropertyType;
                        _Errors.Add(new Errors());
                        attemptedToGetNonExistingItem = true;
                    }
                }
                else
                {
                    fieldDataType = pi.PropertyType;
                    _Errors.Add(new Errors());
                    attemptedToGetNonExistingItem = true;
                }
            }

            pi = typeof(Notes).GetProperties(BindingFlags.Public |
                                       BindingFlags.NonPublic |
                                       BindingFlags.Instance)
                                .FirstOrDefault(p => p.Name == fieldDetail.FieldCode);
            if (pi != null && TransactionsPropertyExistIn(pi))
            {
                if (fieldDetail.Index != -1)
                {
                    for (int a = _Notes.Count; a <= fieldDetail.Index; a++)
                    {
                        fieldDataType = pi.PropertyType;
                        // Notes added here are numbered one-based by their position, so the item
                        // at index 0 gets G45 = 1.
                        _Notes.Add(new Notes(A03, A04) { G45 = a + 1 });
                        attemptedToGetNonExistingItem = true;
                    }
                }
                else
                {
                    fieldDataType = pi.PropertyType;
                    _Notes.Add(new Notes(A03, A04));
                    attemptedToGetNonExistingItem = true;
                }
            }

            //Update counters
            G37 = _ReconciliationDetails.Count;
            // The count fields are refreshed after any additions so that ToString and LoadMessage
            // agree on how many items follow the header.
            G06 = _Errors.Count;
            G11 = _Notes.Count;

            // A07 is set from a full serialization, so it counts any items just added.
            A07 = this.ToString().Length;

            return attemptedToGetNonExistingItem;
        }

        /// <summary>
        /// Add a reconciliation detail to the collection with a maximum of 250 allowable
        /// </summary>
        /// <param name="reconciliationDetail">The <see cref="ReconciliationDetails"/> to add to the collection</param>
        /// <returns>Returns the index of the item added</returns>
        /// <exception cref="MaximumLimitReachedException"></exception>
        public int AddReconciliationDetail(ReconciliationDetails reconciliationDetail)
        {
            // The check runs before the add, so the 251st detail throws and the list is left
            // unchanged.
            if (_ReconciliationDetails.Count >= 250)
                throw new MaximumLimitReachedException("Cannot add more than 250 Payment Details");
            _ReconciliationDetails.Add(reconciliationDetail);

            // PaymentDetailCount and the message length are updated after every add or remove so
            // that the output stays consistent with the list.
            PaymentDetailCount = _ReconciliationDetails.Count;
            SetMessageLength();

            // IndexOf returns the first match. If the same instance was added twice, this returns
            // the earlier index.
            return _ReconciliationDetails.IndexOf(reconciliationDetail);
        }

        /// <summary>
        /// Remove a Reconciliation Detail from the collection
        /// </summary>
        /// <param name="reconciliationDetail">The <see cref="ReconciliationDetails"/> to remove from the collection</param>
        public void RemoveReconciliationDetail(ReconciliationDetails reconciliationDetail)
        {
            // Removing an item that is not in the list changes nothing, but the count and length
            // are still recomputed.
            _ReconciliationDetails.Remove(reconciliationDetail);

            PaymentDetailCount = _ReconciliationDetails.Count;
            SetMessageLength();
        }

        /// <summary>
        /// Sets the value for the QUATAVIO provider number
        /// </summary>
        /// <param name="index">The index of the Reconciliation Detail to set the value for</param>
        /// <param name="value">The value to set for the QUATAVIO provider number</param>
        public void SetQUATAVIOProviderNumber(int index, string value)
        {
            // A missing index comes back as null here and is turned into
            // ArgumentOutOfRangeException. The same pattern is used by each index-based setter
            // below.
            ReconciliationDetails pd = ReflectionHelper.GetAtIndex(_ReconciliationDetails, index);
            if (pd == null)
                throw new ArgumentOutOfRangeException(string.Format("Reconciliation Detail does not exist for Index: {0}", index));

            SetQUATAVIOProviderNumber(pd, value);
        }

        /// <summary>
        /// Sets the value for the QUATAVIO provider number
        /// </summary>
        /// <param name="reconciliationDetail">The <see cref="ReconciliationDetails"/> to set the QUATAVIO provider number</param>
        /// <param name="value">The value to set for the QUATAVIO provider number</param>
        public void SetQUATAVIOProviderNumber(ReconciliationDetails reconciliationDetail, string value)
        {
            // The value goes through the same B01 validator that LoadMessage uses for this field,
            // so a value accepted here also fits the 9-character output.
            reconciliationDetail.QUATAVIOProviderNumber = ParseAndValidateAN(value, FieldValidators.B01Validator);
        }

        /// <summary>
        /// Sets the value for the Provider Office Number
        /// </summary>
        /// <param name="index">The index of the Reconciliation Detail to set the value for</param>
        /// <param name="value">The value to set for the Provider Office Number</param>
        public void SetProviderOfficeNumber(int index, string value)
        {
            ReconciliationDetails pd = ReflectionHelper.GetAtIndex(_ReconciliationDetails, index);
            if (pd == null)
                throw new ArgumentOutOfRangeException(string.Format("Reconciliation Detail does not exist for Index: {0}", index));

            SetProviderOfficeNumber(pd, value);
        }

        /// <summary>
        /// Sets the value for the Provider Office Number
        /// </summary>
        /// <param name="reconciliationDetail">The <see cref="ReconciliationDetails"/> to set the Provider Office Number</param>
        /// <param name="value">The value to set for the Provider Office Number</param>
        public void SetProviderOfficeNumber(ReconciliationDetails reconciliationDetail, string value)
        {
            reconciliationDetail.ProviderOfficeNumber = ParseAndValidateAN(value, FieldValidators.B02Validator);
        }

        /// <summary>
        /// Sets the value for the Billing Provider Number
        /// </summary>
        /// <param name="index">The index of the Reconciliation Detail to set the value for</param>
        /// <param name="value">The value to set for the Billing Provider Number</param>
        public void SetBillingProviderNumber(int index, string value)
        {
            ReconciliationDetails pd = ReflectionHelper.GetAtIndex(_ReconciliationDetails, index);
            if (pd == null)
                throw new ArgumentOutOfRangeException(string.Format("Reconciliation Detail does not exist for Index: {0}", index));

            SetBillingProviderNumber(pd, value);
        }

        /// <summary>
        /// Sets the value for the Billing Provider Number
        /// </summary>
        /// <param name="reconciliationDetail">The <see cref="ReconciliationDetails"/> to set the Billing Provider Number</param>
        /// <param name="value">The value to set for the Billing Provider Number</param>
        public void SetBillingProviderNumber(ReconciliationDetails reconciliationDetail, string value)
        {
            reconciliationDetail.BillingProviderNumber = ParseAndValidateAN(value, FieldValidators.B03Validator);
        }

        /// <summary>
        /// Sets the value for the Carrier Identification Number
        /// </summary>
        /// <param name="index">The index of the Reconciliation Detail to set the value for</param>
        /// <param name="value">The value to set for the Carrier Identification Number</param>
        public void SetCarrierIdentificationNumber(int index, int value)
        {
            ReconciliationDetails pd = ReflectionHelper.GetAtIndex(_ReconciliationDetails, index);
            if (pd == null)
                throw new ArgumentOutOfRangeException(string.Format("Reconciliation Detail does not exist for Index: {0}", index));

            SetCarrierIdentificationNumber(pd, value);
        }

        /// <summary>
        /// Sets the value for the Carrier Identification Number
        /// </summary>
        /// <param name="reconciliationDetail">The <see cref="ReconciliationDetails"/> to set the Carrier Identification Number</param>
        /// <param name="value">The value to set for the Carrier Identification Number</param>
        public void SetCarrierIdentificationNumber(ReconciliationDetails reconciliationDetail, int value)
        {
            // Carrier identification goes through the A05 validator and is written as 6 digits.
            reconciliationDetail.CarrierIdentificationNumber = ParseAndValidateN(value, FieldValidators.A05Validator);
        }

        /// <summary>
        /// Sets the value for the Office Sequence Number
        /// </summary>
        /// <param name="index">The index of the Reconciliation Detail to set the value for</param>
        /// <param name="value">The value to set for the Office Sequence Number</param>
        public void SetOfficeSequenceNumber(int index, int value)
        {
            ReconciliationDetails pd = ReflectionHelper.GetAtIndex(_ReconciliationDetails, index);
            if (pd == null)
                throw new ArgumentOutOfRangeException(string.Format("Reconciliation Detail does not exist for Index: {0}", index));

            SetOfficeSequenceNumber(pd, value);
        }

        /// <summary>
        /// Sets the value for the Office Sequence Number
        /// </summary>
        /// <param name="reconciliationDetail">The <see cref="ReconciliationDetails"/> to set the Office Sequence Number</param>
        /// <param name="value">The value to set for the Office Sequence Number</param>
        public void SetOfficeSequenceNumber(ReconciliationDetails reconciliationDetail, int value)
        {
            // Office sequence goes through the A02 validator and is written as 6 digits.
            reconciliationDetail.OfficeSequenceNumber = ParseAndValidateN(value, FieldValidators.A02Validator);
        }

        /// <summary>
        /// Sets the value for the Transaction Reference Number
        /// </summary>
        /// <param name="index">The index of the Reconciliation Detail to set the value for</param>
        /// <param name="value">The value to set for the Transaction Reference Number</param>
        public void SetTransactionReferenceNumber(int index, string value)
        {
            ReconciliationDetails pd = ReflectionHelper.GetAtIndex(_ReconciliationDetails, index);
            if (pd == null)
                throw new ArgumentOutOfRangeException(string.Format("Reconciliation Detail does not exist for Index: {0}", index));

            SetTransactionReferenceNumber(pd, value);
        }

        /// <summary>
        /// Sets the value for the Transaction Reference Number
        /// </summary>
        /// <param name="reconciliationDetail">The <see cref="ReconciliationDetails"/> to set the Transaction Reference Number</param>
        /// <param name="value">The value to set for the Transaction Reference Number</param>
        public void SetTransactionReferenceNumber(ReconciliationDetails reconciliationDetail, string value)
        {
            reconciliationDetail.TransactionReferenceNumber = ParseAndValidateAN(value, FieldValidators.G01Validator);
        }

        /// <summary>
        /// Sets the value for the Transaction Payment Amount
        /// </summary>
        /// <param name="index">The index of the Reconciliation Detail to set the value for</param>
        /// <param name="value">The value to set for the Transaction Payment Amount</param>
        public void SetTransactionPayment(int index, double value)
        {
            ReconciliationDetails pd = ReflectionHelper.GetAtIndex(_ReconciliationDetails, index);
            if (pd == null)
                throw new ArgumentOutOfRangeException(string.Format("Reconciliation Detail does not exist for Index: {0}", index));

            SetTransactionPayment(pd, value);
        }

        /// <summary>
        /// Sets the value for the Transaction Payment Amount
        /// </summary>
        /// <param name="reconciliationDetail">The <see cref="ReconciliationDetails"/> to set the Transaction Payment Amount</param>
        /// <param name="value">The value to set for the Transaction Payment Amount</param>
        public void SetTransactionPayment(ReconciliationDetails reconciliationDetail, double value)
        {
            // The payment amount goes through the G38 validator and is written unsigned in 7
            // characters.
            reconciliationDetail.TransactionPayment = ParseAndValidateD(value, FieldValidators.G38Validator);
        }

        /// <summary>
        /// Add an Error Code to the list of errors, note you can only add a maximum of 10.
        /// </summary>
        /// <param name="errorCode">The error code to add</param>
        /// <returns>Returns the index of the error code</returns>
        /// <exception cref="MaximumLimitReachedException"></exception>
        public int AddError(int errorCode)
        {
            // The cap is checked before validating the code, so an eleventh call throws
            // MaximumLimitReachedException even when the code itself is valid.
            if (_Errors.Count >= 10)
                throw new MaximumLimitReachedException("Cannot add more than 10 errors");

            // The code is validated before it is stored, so an invalid code leaves the list and
            // counts unchanged.
            Errors newError = new Errors() { ErrorCode = ParseAndValidateN(errorCode, FieldValidators.G08Validator) };
            _Errors.Add(newError);
            NumberofErrorCodes = _Errors.Count;

            SetMessageLength();

            return _Errors.IndexOf(newError);
        }

        /// <summary>
        /// Add an Error to the list of errors, note you can only add a maximum of 10.
        /// </summary>
        /// <param name="error">The <see cref="CDAnetMessage.Errors"/> to add to the errors collection</param>
        /// <returns>Returns the index of the error</returns>
        /// <exception cref="MaximumLimitReachedException"></exception>
        public int AddError(Errors error)
        {
            // The Errors object passed in is added as given, without running G08Validator on its
            // code.
            if (_Errors.Count >= 10)
                throw new MaximumLimitReachedException("Cannot add more than 10 errors");

            _Errors.Add(error);
            // NumberofErrorCodes follows the list so that LoadMessage reads back exactly this many
            // 3-digit codes.
            NumberofErrorCodes = _Errors.Count;

            SetMessageLength();

            return _Errors.IndexOf(error);
        }

        /// <summary>
        /// Remove an error from the list
        /// </summary>
        /// <param name="error">The <see cref="CDAnetMessage.Errors"/> to remove from the list</param>
        public void RemoveError(Errors error)
        {
            _Errors.Remove(error);
            NumberofErrorCodes = _Errors.Count;

            SetMessageLength();
        }

        /// <summary>
        /// Sets the error code for an <see cref="CDAnetMessage.Errors"/>
        /// </summary>
        /// <param name="error">The error to set the code on</param>
        /// <param name="value">The error code</param>
        public void SetErrorCode(Errors error, int value)
        {
            error.ErrorCode = ParseAndValidateN(value, FieldValidators.G08Validator);
        }

        /// <summary>
        /// Add a <see cref="CDAnetMessage.Notes"/> to the Notes collection with a maximum of 32 allowable
        /// </summary>
        /// <param name="note">The <see cref="CDAnetMessage.Notes"/> to add to the collection</param>
        /// <returns>Returns the index of the item added</returns>
        /// <exception cref="MaximumLimitReachedException"></exception>
        public int AddNote(Notes note)
        {
            // Notes are capped at 32. The check runs before the add, so the list never goes past
            // the cap.
            if (_Notes.Count >= 32)
                throw new MaximumLimitReachedException("Cannot add more than 32 notes");

            // The note is added as given. Its text is not validated here, so use SetNoteText for
            // checked text.
            _Notes.Add(note);
            NumberofNoteLines = _Notes.Count;

            SetMessageLength();

            return _Notes.IndexOf(note);
        }

        /// <summary>
        /// Removes a Note from the collection
        /// </summary>
        /// <param name="note">The Note to be removed from collection</param>
        public void RemoveNote(Notes note)
        {
            _Notes.Remove(note);
            NumberofNoteLines = _Notes.Count;

            SetMessageLength();
        }

        /// <summary>
        /// Sets the value for the <see cref="MessageOutputFlag"/> of a  <see cref="CDAnetMessage.Notes"/> object in the collection
        /// </summary>
        /// <param name="index">The index of the Note in the collection</param>
        /// <param name="value">The value to be set for the <see cref="MessageOutputFlag"/></param>
        public void SetMessageOutputFlag(int index, MessageOutputFlag value)
        {
            Notes n = ReflectionHelper.GetAtIndex(_Notes, index);
            if (n == null)
                throw new ArgumentOutOfRangeException(string.Format("Note does not exist for Index: {0}", index));

            SetMessageOutputFlag(n, value);
        }

        /// <summary>
        /// Sets the value for the <see cref="MessageOutputFlag"/> of a  <see cref="CDAnetMessage.Notes"/> object
        /// </summary>
        /// <param name="note">The <see cref="CDAnetMessage.Notes"/> object to set the message flag on</param>
        /// <param name="value">The value to be set for the <see cref="MessageOutputFlag"/></param>
        public void SetMessageOutputFlag(Notes note, MessageOutputFlag value)
        {
            // The flag is assigned directly, without a validator, unlike the other setters.
            note.MessageOutputFlag = value;
        }

        /// <summary>
        /// Sets the value for the text of a  <see cref="CDAnetMessage.Notes"/> object in the collection
        /// </summary>
        /// <param name="index">The index of the Note in the collection</param>
        /// <param name="value">The text to be set for the Note</param>
        public void SetNoteText(int index, string value)
        {
            Notes n = ReflectionHelper.GetAtIndex(_Notes, index);
            if (n == null)
                throw new ArgumentOutOfRangeException(string.Format("Note does not exist for Index: {0}", index));

            SetNoteText(n, value);
        }

        /// <summary>
        /// Sets the value for the text of a  <see cref="CDAnetMessage.Notes"/> object
        /// </summary>
        /// <param name="note">The <see cref="CDAnetMessage.Notes"/> to set the text on</param>
        /// <param name="value">The value for the text of the <see cref="CDAnetMessage.Notes"/></param>
        public void SetNoteText(Notes note, string value)
        {
            // The text is validated with G26Validator, the same rule LoadMessage applies to the
            // 75-character note field.
            note.NoteText = ParseAndValidateAN(value, FieldValidators.G26Validator);
        }
        #endregion
        #endregion
    }
}
