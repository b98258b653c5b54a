using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text;

namespace CDAnetMessage.Version4
{
    /// <summary>
    /// The insurer's reply to a pre-approval request, transaction code 04, version 23. It holds a
    /// fixed 104-character head, then explanation, added-procedure and note tables, then an
    /// optional embedded reply whose length is given by G39.
    /// </summary>
    public class PredeterminationEOB : CDAnetMessage
    {
        #region Members

        /// <summary>
        /// These lists are the row tables of the message. Their sizes must equal F06, G10 and G11,
        /// because ToString writes those counts separately from the rows.
        /// </summary>
        List<ProcedureExplanations> _Explanations { get; set; } = new List<ProcedureExplanations>();
        List<AddedProcedures> _AddedProcedures { get; set; } = new List<AddedProcedures>();
        List<Notes> _Notes { get; set; } = new List<Notes>();

        #endregion //Members

        #region Constructors

        public PredeterminationEOB()
            : base()
        {
        }

        public PredeterminationEOB(string quatavioProviderNumber, string providerOfficeNumber, int carrierIdentificationNumber, int officeSequenceNumber, string prefix = "HD*")
            : base(quatavioProviderNumber, providerOfficeNumber, carrierIdentificationNumber, officeSequenceNumber, prefix)
        {
        }

        #endregion //Constructors

        #region CDAnet Interface

        // A03 - Transaction Code
        /// <summary>
        /// Transaction Code - fixed as 04. 
        /// </summary>
        public override string A03
        {
            get
            {
                return "04";
            }
        }

        // A04 - Transaction Version
        /// <summary>
        /// Transaction Version - fixed as 23.
        /// </summary>
        public override string A04
        {
            get
            {
                return "23";
            }
        }

        // A11 - Mailbox Indicator
        /// <summary>
        /// Mailbox Indicator - flag indicating the message is targeting the QUATAVIO mailbox or the subscriber's 
        /// physical addresses.
        /// </summary> 
        public string A11 { get; private set; }
        [IgnoreSetDefault]
        public MailboxIndicator MailboxIndicator
        {
            get
            {
                // The mailbox flag is stored as its one-character code in A11, and the enum is
                // cast from that character.
                return (MailboxIndicator)this.A11[0];
            }

            set
            {
                // The enum value is stored as its character code and validated like a parsed
                // field. Row 0 means no procedure line.
                this.A11 = this.ParseAndValidateA(((char)value).ToString(), FieldValidators.A11Validator, 0);
            }
        }

        // F06 - Number of Procedures Performed
        /// <summary>
        /// Number of Procedures Performed - this is a count of the number of procedures performed associated with 
        /// the dental services.
        /// </summary> 
        public int F06 { get; private set; }
        [IgnoreSetDefault]
        public int NumberofProceduresPerformed
        {
            get
            {
                return this.F06;
            }

            set
            {
                this.F06 = this.ParseAndValidateN(value, FieldValidators.F06OptionalValidator, 0);
            }
        }

        // G01 - Payee Transaction ID
        /// <summary>
        /// Payee Transaction ID - this number is assigned by the provider's practice management system, and is used by 
        /// the provider to track the claim/predetermination (normally as part of their financial transaction control).
        /// </summary> 
        public string G01 { get; private set; }
        [IgnoreSetDefault]
        public string TransactionReferenceNumber
        {
            get
            {
                return this.G01;
            }

            set
            {
                this.G01 = this.ParseAndValidateAN(value, FieldValidators.G01Validator, 0);
            }
        }
        
        // G04 - Total Amount of Service
        /// <summary>
        /// Total Amount of Service - this field is populated from the A33 field of the transaction being processed.
        /// </summary> 
        public double G04 { get; private set; }
        [IgnoreSetDefault]
        public double TotalAmountofService
        {
            get
            {
                return this.G04;
            }

            set
            {
                this.G04 = this.ParseAndValidateD(value, FieldValidators.G04Validator, 0);
            }
        }

        // G10 - Number of Carrier Issued Procedure Codes
        /// <summary>
        /// Number of Carrier Issued Procedure Codes - this is a count of the number of procedure quantities and 
        /// procedure codes to follow.
        /// </summary> 
        public int G10 { get; private set; }
        [IgnoreSetDefault]
        public int NumberofCarrierIssuedProcedureCodes
        {
            get
            {
                return this.G10;
            }

            set
            {
                this.G10 = this.ParseAndValidateN(value, FieldValidators.G10Validator, 0);
            }
        }

        // G11 - Number of Note Lines
        /// <summary>
        /// Number of Note Lines - is a count of the notes returned with the claim adjudication.
        /// </summary> 
        public int G11 { get; private set; }
        [IgnoreSetDefault]
        public int NumberofNoteLines
        {
            get
            {
                return this.G11;
            }

            set
            {
                this.G11 = this.ParseAndValidateN(value, FieldValidators.G11V4Validator, 0);
            }
        }

        // G27 - Language of the Plan Subscriber
        /// <summary>
        /// Language of the Plan Subscriber - flag indicating the translation language required as indicated by 
        /// the provider.
        /// </summary> 
        public string G27 { get; private set; }
        [IgnoreSetDefault]
        public Language LanguageoftheInsured
        {
            get
            {
                // The language flag uses the same single-character enum mapping as the mailbox
                // flag.
                return (Language)this.G27[0];
            }

            set
            {
                this.G27 = this.ParseAndValidateA(((char)value).ToString(), FieldValidators.G27V4Validator, 0);
            }
        }

        // G28 - Total Benefit Amount
        /// <summary>
        /// Total Benefit Amount - the total benefit amount allowed by the plan.
        /// </summary> 
        public double G28 { get; private set; }
        [IgnoreSetDefault]
        public double TotalBenefitAmount
        {
            get
            {
                return this.G28;
            }

            set
            {
                this.G28 = this.ParseAndValidateD(value, FieldValidators.G28Validator, 0);
            }
        }

        // G29 - Deductible amount unallocated
        /// <summary>
        /// Deductible amount unallocated - outlines the remaining deductible applied to the 
        /// predetermination/limitation response.
        /// </summary> 
        public double G29 { get; private set; }
        [IgnoreSetDefault]
        public double Deductibleamountunallocated
        {
            get
            {
                return this.G29;
            }

            set
            {
                this.G29 = this.ParseAndValidateD(value, FieldValidators.G29Validator, 0);
            }
        }

        // G30 - Transaction Validation Code (HPB)
        /// <summary>
        /// Transaction Validation Code (HPB) - a validation/authenticity code assigned by the carrier. 
        /// This validation may be stored with the patient eligibility file within the provider's practice
        /// management system and used to ensure that patient eligibility and benefit information was directly 
        /// returned from the carrier.
        /// </summary> 
        public string G30 { get; private set; }
        [IgnoreSetDefault]
        public string TransactionValidationCode
        {
            get
            {
                return this.G30;
            }

            set
            {
                this.G30 = this.ParseAndValidateAN(value, FieldValidators.G30Validator, 0);
            }
        }

        // G39 - Embedded Transaction Length
        /// <summary>
        /// The length of the returning embedded transaction marked with the field G40
        /// </summary>
        public int G39 { get; private set; }
        [IgnoreSetDefault]
        public int EmbeddedTransactionLength
        {
            get
            {
                return this.G39;
            }

            set
            {
                this.G39 = this.ParseAndValidateN(value, FieldValidators.G39PredeterminationEOBValidator, 0);
            }
        }

        // G40 - Embedded Transaction
        /// <summary>
        /// The returning embedded transaction
        /// </summary>
        [IgnoreSetDefault]
        public CDAnetMessage G40 { get; private set; }
        [IgnoreSetDefault]
        public CDAnetMessage EmbeddedTransaction
        {
            get
            {
                return this.G40;
            }

            // The setter is internal, so callers outside the assembly attach an embedded reply
            // through AddEmbeddedTransaction. That method also sets G39 and the message length.
            internal set
            {
                this.G40 = value;
            }
        }

        // G42 - Form ID
        /// <summary>
        /// Form ID - identifies the form ID if printing within a supplier.
        /// </summary> 
        public int G42 { get; private set; }
        [IgnoreSetDefault]
        public FormId FormID
        {
            get
            {
                // The form ID is held as a number in G42 and cast to the enum. It is written as
                // two digits.
                return (FormId)this.G42;
            }

            set
            {
                this.G42 = this.ParseAndValidateN((int)value, FieldValidators.G42Validator, 0);
            }
        }

        // G46 - Current Predetermination Page Number
        /// <summary>
        /// Current Predetermination Page Number - this is the current page to be printed.
        /// </summary>
        public int G46 { get; private set; }
        [IgnoreSetDefault]
        public int CurrentPredeterminationPageNumber
        {
            get
            {
                return this.G46;
            }

            set
            {
                this.G46 = this.ParseAndValidateN(value, FieldValidators.G46Validator, 0);
            }
        }

        // G47 - Last Predetermination Page Number
        /// <summary>
        /// Last Predetermination Page Number - this is the total number of pages to be printed.
        /// </summary>
        public int G47 { get; private set; }
        [IgnoreSetDefault]
        public int LastPredeterminationPageNumber
        {
            get
            {
                return this.G47;
            }

            set
            {
                this.G47 = this.ParseAndValidateN(value, FieldValidators.G47Validator, 0);
            }
        }

        /// <summary>
        /// Contains a list of ProcedureExplanations objects.
        /// </summary>
        [IgnoreSetDefault]
        public ReadOnlyCollection<ProcedureExplanations> Explanations
        {
            get
            {
                // Read-only views stop callers from adding rows directly. Direct adds would bypass
                // the caps and the count and length updates done by the Add and Remove methods.
                return this._Explanations.AsReadOnly();
            }
        }

        /// <summary>
        /// Contains a list of AddedProcedures objects.
        /// </summary>
        [IgnoreSetDefault]
        public ReadOnlyCollection<AddedProcedures> AddedProcedures
        {
            get
            {
                return this._AddedProcedures.AsReadOnly();
            }
        }

        /// <summary>
        /// Contains a list of Notes objects.
        /// </summary>
        [IgnoreSetDefault]
        public ReadOnlyCollection<Notes> Notes
        {
            get
            {
                return this._Notes.AsReadOnly();
            }
        }


        /// <summary>
        /// Replaces this reply's contents from a fixed-width payload. Every offset below is
        /// absolute, so the field widths must match the ones written by ToString exactly.
        /// </summary>
        public override void LoadMessage(string payload)
        {
            // Reset lists before loading payload
            _Explanations.Clear();
            _AddedProcedures.Clear();
            _Notes.Clear();

            // The base call reads the common leading fields. The fields below start after
            // A01+A02+A03+A04+A05 = 12+6+2+2+6 = 28 characters.
            base.LoadMessage(payload);

            // Header Message Fields
            this.A07 = this.ParseAndValidateN(payload, 28, FieldValidators.A07V4Validator);
            this.A11 = this.ParseAndValidateA(payload, 33, FieldValidators.A11Validator);
            this.B01 = this.ParseAndValidateAN(payload, 34, FieldValidators.B01Validator);
            this.B02 = this.ParseAndValidateAN(payload, 43, FieldValidators.B02Validator);

            // Claim Field
            this.G01 = this.ParseAndValidateAN(payload, 47, FieldValidators.G01Validator);
            this.G04 = this.ParseAndValidateD(payload, 61, FieldValidators.G04Validator);
            this.G27 = this.ParseAndValidateA(payload, 68, FieldValidators.G27V4Validator);

            // Footer Message Fields
            this.F06 = this.ParseAndValidateN(payload, 69, FieldValidators.F06OptionalValidator);
            this.G10 = this.ParseAndValidateN(payload, 70, FieldValidators.G10Validator);
            this.G11 = this.ParseAndValidateN(payload, 71, FieldValidators.G11V4Validator);
            // G28 (7) at 73 and G29 (6) at 80 bring the offset to 86. G30 (10) then ends at 96,
            // G39 (4) at 100, G42 (2) at 102, G46 at 103 and G47 at 104.
            this.G28 = this.ParseAndValidateD(payload, 73, FieldValidators.G28Validator);
            this.G29 = this.ParseAndValidateD(payload, 80, FieldValidators.G29Validator);
            this.G30 = this.ParseAndValidateAN(payload, 86, FieldValidators.G30Validator);
            this.G39 = this.ParseAndValidateN(payload, 96, FieldValidators.G39PredeterminationEOBValidator);
            this.G42 = this.ParseAndValidateN(payload, 100, FieldValidators.G42Validator);
            this.G46 = this.ParseAndValidateN(payload, 102, FieldValidators.G46Validator);
            this.G47 = this.ParseAndValidateN(payload, 103, FieldValidators.G47Validator);

            // Table Fields
            int index = 104;
            // Each explanation row is 65 characters: 1+6+5+3+6+6+5+3+6+6+5+3+6+2+2. The relative
            // offsets inside the initializer are the running sums of those widths.
            for (int i = 1; i <= F06; i++)
            {
                // The row number i is passed to each parse call so that a validation error is tied
                // to its procedure line. The added-procedure and note rows below pass no row
                // number.
                ProcedureExplanations lineitem = new ProcedureExplanations(this.A03, this.A04)
                {
                    F07 = this.ParseAndValidateN(payload, index, FieldValidators.F07Validator, i),
                    G12 = this.ParseAndValidateD(payload, index + 1, FieldValidators.G12Validator, i),
                    G13 = this.ParseAndValidateD(payload, index + 7, FieldValidators.G13Validator, i),
                    G14 = this.ParseAndValidateN(payload, index + 12, FieldValidators.G14Validator, i),
                    G15 = this.ParseAndValidateD(payload, index + 15, FieldValidators.G15Validator, i),
                    G43 = this.ParseAndValidateD(payload, index + 21, FieldValidators.G43Validator, i),
                    G56 = this.ParseAndValidateD(payload, index + 27, FieldValidators.G56Validator, i),
                    G57 = this.ParseAndValidateN(payload, index + 32, FieldValidators.G57Validator, i),
                    G58 = this.ParseAndValidateD(payload, index + 35, FieldValidators.G58Validator, i),
                    G02 = this.ParseAndValidateD(payload, index + 41, FieldValidators.G02V4Validator, i),
                    G59 = this.ParseAndValidateD(payload, index + 47, FieldValidators.G59Validator, i),
                    G60 = this.ParseAndValidateN(payload, index + 52, FieldValidators.G60Validator, i),
                    G61 = this.ParseAndValidateD(payload, index + 55, FieldValidators.G61Validator, i),
                    G16 = this.ParseAndValidateN(payload, index + 61, FieldValidators.G16Validator, i),
                    G17 = this.ParseAndValidateN(payload, index + 63, FieldValidators.G17Validator, i),
                };
                _Explanations.Add(lineitem);
                // Example: with F06 = 2 the added-procedure table starts at 104 + 2*65 = 234.
                index += 65;
            }

            // Each added-procedure row is 42 characters: 7+5+6+6+5+3+6+2+2.
            for (int i = 1; i <= G10; i++)
            {
                AddedProcedures lineitem = new AddedProcedures(this.A03, this.A04)
                {
                    G18 = ParseAndValidateAN(payload, index, FieldValidators.G18Validator),
                    G19 = ParseAndValidateAN(payload, index + 7, FieldValidators.G19V4Validator),
                    G20 = ParseAndValidateD(payload, index + 12, FieldValidators.G20Validator),
                    G44 = ParseAndValidateD(payload, index + 18, FieldValidators.G44Validator),
                    G21 = ParseAndValidateD(payload, index + 24, FieldValidators.G21Validator),
                    G22 = ParseAndValidateN(payload, index + 29, FieldValidators.G22Validator),
                    G23 = ParseAndValidateD(payload, index + 32, FieldValidators.G23Validator),
                    G24 = ParseAndValidateN(payload, index + 38, FieldValidators.G24Validator),
                    G25 = ParseAndValidateN(payload, index + 40, FieldValidators.G25Validator),
                };
                _AddedProcedures.Add(lineitem);
                index += 42;
            }
            
            // Each note row is 79 characters: 1+3+75. Example: 2 explanations, 1 added procedure
            // and 3 notes put the embedded reply at 104 + 130 + 42 + 237 = 513.
            for (int i = 1; i <= G11; i++)
            {
                Notes lineitem = new Notes(this.A03, this.A04)
                {
                    G41 = ParseAndValidateN(payload, index, FieldValidators.G41Validator),
                    G45 = ParseAndValidateN(payload, index + 1, FieldValidators.G45Validator),
                    G26 = ParseAndValidateAN(payload, index + 4, FieldValidators.G26Validator),
                };
                _Notes.Add(lineitem);
                index += 79;
            }

            // Try parsing the embedded transaction if embedded transaction length is specified
            if (this.G39 != 0)
            {
                try
                {
                    // Substring throws if the payload is shorter than index + G39. That exception,
                    // and any exception while parsing the embedded message, is caught below. The
                    // outer reply still loads, and G40 is not set by this call.
                    string embeddedTransactionPayload = payload.Substring(index, this.G39);
                    this.G40 = CDAnetMessage.GetCDAnetMessageFromPayload(embeddedTransactionPayload);
                }
                catch (Exception)
                {
                }
            }


        }

        /// <summary>
        /// The base checks run first. This method then adds the rule for this message: a note
        /// number on a procedure line must not be higher than the number of notes present.
        /// </summary>
        public override void Validate()
        {
            base.Validate();

            //Predetermination EOB specific validations
            foreach(ProcedureExplanations lineitem in this._Explanations)
            {
                //Check for missing notes
                if(_Notes.Count < lineitem.ExplanationNoteNumber1 )
                    this.AddValidationError(lineitem.ProcedureLineNumber, 997, "G16", lineitem.ExplanationNoteNumber1.ToString());

                //Check for missing notes
                if (_Notes.Count < lineitem.ExplanationNoteNumber2)
                    this.AddValidationError(lineitem.ProcedureLineNumber, 997, "G17", lineitem.ExplanationNoteNumber2.ToString());              
            }
            
            // Added-procedure rows have no procedure line number of their own, so their errors are
            // recorded against line 0.
            foreach (AddedProcedures lineitem in this._AddedProcedures)
            {
                // Check for missing notes
                if (_Notes.Count < lineitem.ExplanationNoteNumber1fortheAdditionalProcedure)
                    this.AddValidationError(0, 997, "G24", lineitem.ExplanationNoteNumber1fortheAdditionalProcedure.ToString());

                // Check for missing notes
                if (_Notes.Count < lineitem.ExplanationNoteNumber2fortheAdditionalProcedure)
                    this.AddValidationError(0, 997, "G25", lineitem.ExplanationNoteNumber2fortheAdditionalProcedure.ToString());
            }
        }

        /// <summary>
        /// Builds the wire form in the same field order and widths that LoadMessage reads. The
        /// message length can only be known once everything has been appended.
        /// </summary>
        public override string ToString()
        {
            var returnstring = new StringBuilder();

            // Output payload fields
            // Output Header Segment
            returnstring.Append(this.OutputAN(this.A01, 12));
            returnstring.Append(this.OutputN(this.A02, 6));
            returnstring.Append(this.OutputAN(this.A03, 2));
            returnstring.Append(this.OutputAN(this.A04, 2));
            returnstring.Append(this.OutputN(this.A05, 6));
            // A five-character placeholder reserves the A07 slot at 28..32. It is replaced after
            // the whole message is built.
            returnstring.Append(this.OutputTempMsgLength("*****", 5));
            returnstring.Append(this.OutputA(this.A11, 1));
            returnstring.Append(this.OutputAN(this.B01, 9));
            returnstring.Append(this.OutputAN(this.B02, 4));

            // Claim Segment
            returnstring.Append(this.OutputAN(this.G01, 14));
            returnstring.Append(this.OutputD(this.G04, 7));
            returnstring.Append(this.OutputA(this.G27, 1));

            // Footer Segment
            returnstring.Append(this.OutputN(this.F06, 1));
            returnstring.Append(this.OutputN(this.G10, 1));
            returnstring.Append(this.OutputN(this.G11, 2));
            returnstring.Append(this.OutputD(this.G28, 7));
            returnstring.Append(this.OutputD(this.G29, 6));
            returnstring.Append(this.OutputAN(this.G30, 10));
            returnstring.Append(this.OutputN(this.G39, 4));
            returnstring.Append(this.OutputN(this.G42, 2));
            returnstring.Append(this.OutputN(this.G46, 1));
            returnstring.Append(this.OutputN(this.G47, 1));

            // Explanation Table
            foreach (ProcedureExplanations lineitem in this._Explanations)
            {
                returnstring.Append(this.OutputN(lineitem.F07, 1));
                returnstring.Append(this.OutputD(lineitem.G12, 6));
                returnstring.Append(this.OutputD(lineitem.G13, 5));
                returnstring.Append(this.OutputN(lineitem.G14, 3));
                returnstring.Append(this.OutputD(lineitem.G15, 6));
                returnstring.Append(this.OutputD(lineitem.G43, 6));
                returnstring.Append(this.OutputD(lineitem.G56, 5));
                returnstring.Append(this.OutputN(lineitem.G57, 3));
                returnstring.Append(this.OutputD(lineitem.G58, 6));
                returnstring.Append(this.OutputD(lineitem.G02, 6));
                returnstring.Append(this.OutputD(lineitem.G59, 5));
                returnstring.Append(this.OutputN(lineitem.G60, 3));
                returnstring.Append(this.OutputD(lineitem.G61, 6));
                returnstring.Append(this.OutputN(lineitem.G16, 2));
                returnstring.Append(this.OutputN(lineitem.G17, 2));
            }

            // Added Procedure Table
            foreach (AddedProcedures lineitem in this._AddedProcedures)
            {
                returnstring.Append(this.OutputAN(lineitem.G18, 7));
                returnstring.Append(this.OutputAN(lineitem.G19, 5));
                returnstring.Append(this.OutputD(lineitem.G20, 6));
                returnstring.Append(this.OutputD(lineitem.G44, 6));
                returnstring.Append(this.OutputD(lineitem.G21, 5));
                returnstring.Append(this.OutputN(lineitem.G22, 3));
                returnstring.Append(this.OutputD(lineitem.G23, 6));
                returnstring.Append(this.OutputN(lineitem.G24, 2));
                returnstring.Append(this.OutputN(lineitem.G25, 2));
            }
            
            // Comment Table
            foreach (Notes lineitem in this._Notes)
            {
                returnstring.Append(this.OutputN(lineitem.G41, 1));
                returnstring.Append(this.OutputN(lineitem.G45, 3));
                returnstring.Append(this.OutputAN(lineitem.G26, 75));
            }

            //Embedded Transaction
            if (this.G39 != 0 && this.G40 != null)
            {
                returnstring.Append(this.G40.ToString());
            }
                        
            // The length counts every character, including the placeholder and the embedded reply.
            // Example: a reply with no tables and no embedded message is 104 characters, so 00104
            // is written.
            int outputLength = returnstring.Length;
            // This Replace overload searches only the five characters starting at 28. Note text
            // that happens to contain the same asterisks is left untouched.
            returnstring = returnstring.Replace("*****", this.OutputN(outputLength, 5), 28, 5); // Message Length always occurs at 28th position(previous segment A01 + A02 + A03 + A04 + A05 = 28)
            return returnstring.ToString();
        }

        /// <summary>
        /// Produces a labelled listing in the given language, in the same order as the wire fields.
        /// Labels come from CodeDictionary.
        /// </summary>
        public override string GetParsedVersion(Language language, bool includeHeaderFooter = true)
        {
            StringBuilder parsedMessage = new StringBuilder();

            // Output parsed fields
            if (includeHeaderFooter)
                parsedMessage.Append(CodeDictionary.GetParsedVersionHeader(language));

            // Output Header Segment
            parsedMessage.Append(CodeDictionary.GetParsingInfo("A01", language) + this.OutputAN(this.A01, 12));
            parsedMessage.Append(CodeDictionary.GetParsingInfo("A02", language) + this.OutputN(this.A02, 6));
            parsedMessage.Append(CodeDictionary.GetParsingInfo("A03", language) + this.OutputAN(this.A03, 2));
            parsedMessage.Append(CodeDictionary.GetParsingInfo("A04", language) + this.OutputAN(this.A04, 2));
            parsedMessage.Append(CodeDictionary.GetParsingInfo("A05", language) + this.OutputN(this.A05, 6));
            // The parsed view shows the stored A07 value, not a recomputed length. It matches the
            // wire text only if A07 was kept in step.
            parsedMessage.Append(CodeDictionary.GetParsingInfo("A07", language) + this.OutputN(this.A07, 5));
            parsedMessage.Append(CodeDictionary.GetParsingInfo("A11", language) + this.OutputA(this.A11, 1));
            parsedMessage.Append(CodeDictionary.GetParsingInfo("B01", language) + this.OutputAN(this.B01, 9));
            parsedMessage.Append(CodeDictionary.GetParsingInfo("B02", language) + this.OutputAN(this.B02, 4));

            // Claim Segment
            parsedMessage.Append(CodeDictionary.GetParsingInfo("G01", language) + this.OutputAN(this.G01, 14));
            // The true argument asks OutputD for the display form of the amount, not the wire
            // form.
            parsedMessage.Append(CodeDictionary.GetParsingInfo("G04", language) + this.OutputD(this.G04, 7, true));
            parsedMessage.Append(CodeDictionary.GetParsingInfo("G27", language) + this.OutputA(this.G27, 1));

            // Footer Segment
            parsedMessage.Append(CodeDictionary.GetParsingInfo("F06", language) + this.OutputN(this.F06, 1));
            parsedMessage.Append(CodeDictionary.GetParsingInfo("G10", language) + this.OutputN(this.G10, 1));
            parsedMessage.Append(CodeDictionary.GetParsingInfo("G11", language) + this.OutputN(this.G11, 2));
            parsedMessage.Append(CodeDictionary.GetParsingInfo("G28", language) + this.OutputD(this.G28, 7, true));
            parsedMessage.Append(CodeDictionary.GetParsingInfo("G29", language) + this.OutputD(this.G29, 6, true));
            parsedMessage.Append(CodeDictionary.GetParsingInfo("G30", language) + this.OutputAN(this.G30, 10));
            parsedMessage.Append(CodeDictionary.GetParsingInfo("G39", language) + this.OutputN(this.G39, 4));
            parsedMessage.Append(CodeDictionary.GetParsingInfo("G42", language) + this.OutputN(this.G42, 2));
            parsedMessage.Append(CodeDictionary.GetParsingInfo("G46", language) + this.OutputN(this.G46, 1));
            parsedMessage.Append(CodeDictionary.GetParsingInfo("G47", language) + this.OutputN(this.G47, 1));

            // Explanation Table
            foreach (ProcedureExplanations lineitem in this._Explanations)
            {
                parsedMessage.Append(CodeDictionary.GetParsingInfo("F07", language) + this.OutputN(lineitem.F07, 1));
                parsedMessage.Append(CodeDictionary.GetParsingInfo("G12", language) + this.OutputD(lineitem.G12, 6, true));
                parsedMessage.Append(CodeDictionary.GetParsingInfo("G13", language) + this.OutputD(lineitem.G13, 5, true));
                parsedMessage.Append(CodeDictionary.GetParsingInfo("G14", language) + this.OutputN(lineitem.G14, 3));
                parsedMessage.Append(CodeDictionary.GetParsingInfo("G15", language) + this.OutputD(lineitem.G15, 6, true));
                parsedMessage.Append(CodeDictionary.GetParsingInfo("G43", language) + this.OutputD(lineitem.G43, 6, true));
                parsedMessage.Append(CodeDictionary.GetParsingInfo("G56", language) + this.OutputD(lineitem.G56, 5, true));
                parsedMessage.Append(CodeDictionary.GetParsingInfo("G57", language) + this.OutputN(lineitem.G57, 3));
                parsedMessage.Append(CodeDictionary.GetParsingInfo("G58", language) + this.OutputD(lineitem.G58, 6, true));
                // G02 is looked up under a separate "G02V4" key, so this message gets the label
                // for this transaction version.
                parsedMessage.Append(CodeDictionary.GetParsingInfo("G02", language, "G02V4") + this.OutputD(lineitem.G02, 6, true));
                parsedMessage.Append(CodeDictionary.GetParsingInfo("G59", language) + this.OutputD(lineitem.G59, 5, true));
                parsedMessage.Append(CodeDictionary.GetParsingInfo("G60", language) + this.OutputN(lineitem.G60, 3));
                parsedMessage.Append(CodeDictionary.GetParsingInfo("G61", language) + this.OutputD(lineitem.G61, 6, true));
                parsedMessage.Append(CodeDictionary.GetParsingInfo("G16", language) + this.OutputN(lineitem.G16, 2));
                parsedMessage.Append(CodeDictionary.GetParsingInfo("G17", language) + this.OutputN(lineitem.G17, 2));
            }

            // Added Procedure Table
            foreach (AddedProcedures lineitem in this._AddedProcedures)
            {
                parsedMessage.Append(CodeDictionary.GetParsingInfo("G18", language) + this.OutputAN(lineitem.G18, 7));
                parsedMessage.Append(CodeDictionary.GetParsingInfo("G19", language) + this.OutputAN(lineitem.G19, 5));
                parsedMessage.Append(CodeDictionary.GetParsingInfo("G20", language) + this.OutputD(lineitem.G20, 6, true));
                parsedMessage.Append(CodeDictionary.GetParsingInfo("G44", language) + this.OutputD(lineitem.G44, 6, true));
                parsedMessage.Append(CodeDictionary.GetParsingInfo("G21", language) + this.OutputD(lineitem.G21, 5, true));
                parsedMessage.Append(CodeDictionary.GetParsingInfo("G22", language) + this.OutputN(lineitem.G22, 3));
                parsedMessage.Append(CodeDictionary.GetParsingInfo("G23", language) + this.OutputD(lineitem.G23, 6, true));
                parsedMessage.Append(CodeDictionary.GetParsingInfo("G24", language) + this.OutputN(lineitem.G24, 2));
                parsedMessage.Append(CodeDictionary.GetParsingInfo("G25", language) + this.OutputN(lineitem.G25, 2));
            }

            // Comment Table
            foreach (Notes lineitem in this._Notes)
            {
                parsedMessage.Append(CodeDictionary.GetParsingInfo("G41", language) + this.OutputN(lineitem.G41, 1));
                parsedMessage.Append(CodeDictionary.GetParsingInfo("G45", language) + this.OutputN(lineitem.G45, 3));
                parsedMessage.Append(CodeDictionary.GetParsingInfo("G26", language) + this.OutputAN(lineitem.G26, 75));
            }

            //Embedded Transaction
            if (this.G39 != 0 && this.G40 != null)
            {
                // The embedded reply is framed by its own header and footer text. Its fields are
                // listed with their own labels, recursively.
                parsedMessage.Append(CodeDictionary.GetEmbeddedEobHeader(language));
                parsedMessage.Append(this.G40.GetParsedVersion(language, false));
                parsedMessage.Append(CodeDictionary.GetEmbeddedEobFooter(language));
            }

            if (includeHeaderFooter)
                parsedMessage.Append(CodeDictionary.GetParsedVersionFooter(language));

            return parsedMessage.ToString();
        }

        /// <summary>
        /// Same layout as ToString, but with fixed values written in place of some identifying
        /// fields. The field widths are kept, so the offsets used by LoadMessage still hold.
        /// </summary>
        public override string GetDeIdentifiedVersion()
        {
            var returnstring = new StringBuilder();

            // Output Header Segment
            returnstring.Append(this.OutputAN(this.A01, 12));
            // A02 is written as the fixed six characters 000001, not the stored value.
            returnstring.Append("000001");
            returnstring.Append(this.OutputAN(this.A03, 2));
            returnstring.Append(this.OutputAN(this.A04, 2));
            returnstring.Append(this.OutputN(this.A05, 6));
            returnstring.Append(this.OutputTempMsgLength("*****", 5));
            returnstring.Append(this.OutputA(this.A11, 1));
            returnstring.Append(this.OutputAN(this.B01, 9));
            returnstring.Append(this.OutputAN(this.B02, 4));

            // Claim Segment
            returnstring.Append(new string('X',14));
            returnstring.Append(this.OutputD(this.G04, 7));
            returnstring.Append("E");

            // Footer Segment
            returnstring.Append(this.OutputN(this.F06, 1));
            returnstring.Append(this.OutputN(this.G10, 1));
            returnstring.Append(this.OutputN(this.G11, 2));
            returnstring.Append(this.OutputD(this.G28, 7));
            returnstring.Append(this.OutputD(this.G29, 6));
            returnstring.Append(this.OutputAN(this.G30, 10));
            returnstring.Append(this.OutputN(this.G39, 4));
            returnstring.Append(this.OutputN(this.G42, 2));
            returnstring.Append(this.OutputN(this.G46, 1));
            returnstring.Append(this.OutputN(this.G47, 1));

            // Explanation Table
            foreach (ProcedureExplanations lineitem in this._Explanations)
            {
                returnstring.Append(this.OutputN(lineitem.F07, 1));
                returnstring.Append(this.OutputD(lineitem.G12, 6));
                returnstring.Append(this.OutputD(lineitem.G13, 5));
                returnstring.Append(this.OutputN(lineitem.G14, 3));
                returnstring.Append(this.OutputD(lineitem.G15, 6));
                returnstring.Append(this.OutputD(lineitem.G43, 6));
                returnstring.Append(this.OutputD(lineitem.G56, 5));
                returnstring.Append(this.OutputN(lineitem.G57, 3));
                returnstring.Append(this.OutputD(lineitem.G58, 6));
                returnstring.Append(this.OutputD(lineitem.G02, 6));
                returnstring.Append(this.OutputD(lineitem.G59, 5));
                returnstring.Append(this.OutputN(lineitem.G60, 3));
                returnstring.Append(this.OutputD(lineitem.G61, 6));
                returnstring.Append(this.OutputN(lineitem.G16, 2));
                returnstring.Append(this.OutputN(lineitem.G17, 2));
            }

            // Added Procedure Table
            foreach (AddedProcedures lineitem in this._AddedProcedures)
            {
                returnstring.Append(this.OutputAN(lineitem.G18, 7));
                returnstring.Append(this.OutputAN(lineitem.G19, 5));
                returnstring.Append(this.OutputD(lineitem.G20, 6));
                returnstring.Append(this.OutputD(lineitem.G44, 6));
                returnstring.Append(this.OutputD(lineitem.G21, 5));
                returnstring.Append(this.OutputN(lineitem.G22, 3));
                returnstring.Append(this.OutputD(lineitem.G23, 6));
                returnstring.Append(this.OutputN(lineitem.G24, 2));
                returnstring.Append(this.OutputN(lineitem.G25, 2));
            }

            // Comment Table
            foreach (Notes lineitem in this._Notes)
            {
                returnstring.Append(this.OutputN(lineitem.G41, 1));
                returnstring.Append(this.OutputN(lineitem.G45, 3));
                returnstring.Append(this.OutputAN(lineitem.G26, 75));
            }
            
            //Embedded Transaction
            if (this.G39 != 0 && this.G40 != null)
            {
                // The embedded reply is appended in its own de-identified form.
                returnstring.Append(this.G40.GetDeIdentifiedVersion());
            }
            
            int outputLength = returnstring.Length;
            // The length is recomputed for this text. Here the A02, G01 and G27 replacements keep
            // their widths, so the value matches ToString unless the embedded part differs.
            returnstring = returnstring.Replace("*****", this.OutputN(outputLength, 5), 28, 5); // Message Length always occurs at 28th position(previous segment A01 + A02 + A03 + A04 + A05 = 28)
            return returnstring.ToString();
        }

        /// <summary>
        /// Informs the CDAnet message that a field/code has been added that was not parsed as part of the original version 
        /// of the payload when loaded
        /// </summary>
        /// <param name="fieldDetail"></param>
        /// <returns></returns>
        public override bool FieldCodeAdded(IndexedFieldDetail fieldDetail, out Type fieldDataType)
        {
            bool instancesCreated = false;
            fieldDataType = typeof(string);

            // The property name is matched exactly against the field code, including non-public
            // properties. TransactionsPropertyExistIn then limits the match to properties valid
            // for this transaction.
            var explanationProperty = typeof(ProcedureExplanations).GetProperties(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).FirstOrDefault(p => p.Name == fieldDetail.FieldCode);
            if (explanationProperty != null && TransactionsPropertyExistIn(explanationProperty))
            {
                if (fieldDetail.Index != -1)
                {
                    // Rows are added from the current count up to and including fieldDetail.Index,
                    // so the index is zero-based. Example: 1 row and Index 3 add rows numbered F07
                    // = 2, 3 and 4.
                    for (int i = this._Explanations.Count; i <= fieldDetail.Index; i++)
                    {
                        fieldDataType = explanationProperty.PropertyType;
                        // F07 is set to i + 1 so that padding rows get sequential one-based line
                        // numbers.
                        this._Explanations.Add(new ProcedureExplanations(this.A03, this.A04) { F07 = i + 1 });
                        instancesCreated = true;
                    }
                }
                else
                {
                    fieldDataType = explanationProperty.PropertyType;
                    this._Explanations.Add(new ProcedureExplanations(this.A03, this.A04));
                    instancesCreated = true;
                }
            }

            var addedProcedureProperty = typeof(AddedProcedures).GetProperties(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).FirstOrDefault(p => p.Name == fieldDetail.FieldCode);
            if (addedProcedureProperty != null && TransactionsPropertyExistIn(addedProcedureProperty))
            {
                if (fieldDetail.Index != -1)
                {
                    for (int i = this._AddedProcedures.Count; i <= fieldDetail.Index; i++)
                    {
                        fieldDataType = addedProcedureProperty.PropertyType;
                        // Added-procedure rows have no number field, so padding rows are created
                        // empty.
                        this._AddedProcedures.Add(new AddedProcedures(this.A03, this.A04));
                        instancesCreated = true;
                    }
                }
                else
                {
                    fieldDataType = addedProcedureProperty.PropertyType;
                    this._AddedProcedures.Add(new AddedProcedures(this.A03, this.A04));
                    instancesCreated = true;
                }
            }

            var noteProperty = typeof(Notes).GetProperties(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).FirstOrDefault(p => p.Name == fieldDetail.FieldCode);
            if (noteProperty != null && TransactionsPropertyExistIn(noteProperty))
            {
                if (fieldDetail.Index != -1)
                {
                    for (int i = this._Notes.Count; i <= fieldDetail.Index; i++)
                    {
                        fieldDataType = noteProperty.PropertyType;
                        // Padding notes get G45 = i + 1, the same one-based numbering used for
                        // explanation lines.
                        this._Notes.Add(new Notes(this.A03, this.A04) { G45 = i + 1 });
                        instancesCreated = true;
                    }
                }
                else
                {
                    fieldDataType = noteProperty.PropertyType;
                    this._Notes.Add(new Notes(this.A03, this.A04));
                    instancesCreated = true;
                }
            }

            // The counts and A07 are resynced after any growth, so that ToString writes counts
            // equal to the rows present. A07 is taken from the full rendered length, including the
            // embedded reply.
            this.F06 = this._Explanations.Count;
            this.G10 = this._AddedProcedures.Count;
            this.G11 = this._Notes.Count;            
            this.A07 = this.ToString().Length;
       
            // Returns true if any row was added in any table. A code matching properties in more
            // than one table adds rows to each of them.
            return instancesCreated;
        }

        /// <summary>
        /// Gets the parsed value of a parsed field in the payload
        /// </summary>
        /// <param name="fieldCode"></param>
        /// <returns></returns>
        public override object GetProperty(string fieldCode)
        {
            // Field codes flagged as belonging to the embedded reply are read from G40 by
            // reflection. When no embedded reply is attached the result is null, not an error.
            if (IndexedFieldDetail.GetIndexedFieldDetails(fieldCode).IsEmbeddedEobField)
            {
                if (this.G40 == null)
                    return null;
                else
                    return ReflectionHelper.GetProperty(this.G40, fieldCode);
            }

            return base.GetProperty(fieldCode);
        }        

        /// <summary>
        /// Sets the value of a parsed field in the payload and revalidates the field
        /// </summary>
        /// <param name="fieldCode"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override bool SetProperty(string fieldCode, object value)
        {
            // The same routing as GetProperty. Setting an embedded-reply field with no reply
            // attached returns false and changes nothing.
            if (IndexedFieldDetail.GetIndexedFieldDetails(fieldCode).IsEmbeddedEobField)
            {
                if (this.G40 == null)
                    return false;
                else
                    return ReflectionHelper.SetProperty(this.G40, fieldCode, value);
            }

            return base.SetProperty(fieldCode, value);
        }

        #region Explanation Methods

        /// <summary>
        /// Adds a new explanation to the Predetermination EOB transaction.
        /// </summary>
        /// <param name="procedureExplanation">The explanation to be added.</param>
        /// <returns>The procedure line number that the explanation is associated to in the table.</returns>
        public int AddExplanation(ProcedureExplanations procedureExplanation)
        {
            // F06 is written as a single digit. Seven is the cap enforced here, and it is checked
            // before adding so the list never exceeds it.
            if (this._Explanations.Count >= 7)
                throw new MaximumLimitReachedException("Cannot add more than 7 procedure explanations");

            this._Explanations.Add(procedureExplanation);
            // Rows are reordered after each add. The returned line number is read after the
            // reordering, so it reflects the row's final position.
            this.OrderProcedureExplanations(this._Explanations);
            // Going through the public setter revalidates the count. SetMessageLength then updates
            // A07 for the new size.
            this.NumberofProceduresPerformed = this._Explanations.Count;
            this.SetMessageLength();
            return procedureExplanation.ProcedureLineNumber;
        }

        /// <summary>
        /// Removes the explanation from the Predetermination EOB transaction.
        /// </summary>
        /// <param name="procedureExplanation">The explanation to be removed.</param>
        public void RemoveExplanation(ProcedureExplanations procedureExplanation)
        {
            this._Explanations.Remove(procedureExplanation);
            this.OrderProcedureExplanations(this._Explanations);
            this.NumberofProceduresPerformed = this._Explanations.Count;
            this.SetMessageLength();
        }

        /// <summary>
        /// Removes the explanation(s) with the specified procedure line number.
        /// </summary>
        /// <param name="procedureLineNumber">The procedure line number to match.</param>
        public void RemoveExplanation(int procedureLineNumber)
        {
            // Every row with this line number is removed, not just the first. A missing number
            // removes nothing but still reorders and recounts.
            this._Explanations.RemoveAll(p => p.ProcedureLineNumber == procedureLineNumber);
            this.OrderProcedureExplanations(this._Explanations);
            this.NumberofProceduresPerformed = this._Explanations.Count;
            this.SetMessageLength();
        }

        /// <summary>
        /// Sets the procedure line number for the specified explanation.
        /// </summary>
        /// <param name="procedureLineNumber">The procedure line number of the explanation to be modified.</param>
        /// <param name="value">The new procedure line number for the explanation.</param>
        public void SetProcedureLineNumber(int procedureLineNumber, int value)
        {
            // The lookup returns the first row with this line number. Duplicate line numbers leave
            // later rows reachable only through the object overload.
            var procedureExplanation = this._Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (procedureExplanation == null)
                throw new ArgumentOutOfRangeException(string.Format("Procedure Explanation does not exist for Line Number: {0}", procedureLineNumber));
            this.SetProcedureLineNumber(procedureExplanation, value);
        }

        /// <summary>
        /// Sets the procedure line number for the specified explanation.
        /// </summary>
        /// <param name="procedureExplanation">The explanation to be modified.</param>
        /// <param name="value">The new procedure line number for the explanation.</param>
        public void SetProcedureLineNumber(ProcedureExplanations procedureExplanation, int value)
        {
            // The old line number is passed as the row reference, so a validation failure is
            // reported against the line as it was before the change.
            procedureExplanation.ProcedureLineNumber = this.ParseAndValidateN(value, FieldValidators.F07Validator, procedureExplanation.ProcedureLineNumber);
        }

        /// <summary>
        /// Sets the eligible amount for the specified explanation.
        /// </summary>
        /// <param name="procedureLineNumber">The procedure line number of the explanation to be modified.</param>
        /// <param name="value">The new eligible amount for the explanation.</param>
        public void SetEligibleAmount(int procedureLineNumber, double value)
        {
            var procedureExplanation = this._Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (procedureExplanation == null)
                throw new ArgumentOutOfRangeException(string.Format("Procedure Explanation does not exist for Line Number: {0}", procedureLineNumber));
            this.SetEligibleAmount(procedureExplanation, value);
        }

        /// <summary>
        /// Sets the eligible amount for the specified explanation.
        /// </summary>
        /// <param name="procedureExplanation">The explanation to be modified.</param>
        /// <param name="value">The new eligible amount for the explanation.</param>
        public void SetEligibleAmount(ProcedureExplanations procedureExplanation, double value)
        {
            procedureExplanation.EligibleAmount = this.ParseAndValidateD(value, FieldValidators.G12Validator, procedureExplanation.ProcedureLineNumber);
        }

        /// <summary>
        /// Sets the deductible amount for the specified explanation.
        /// </summary>
        /// <param name="procedureLineNumber">The procedure line number of the explanation to be modified.</param>
        /// <param name="value">The new deductible amount for the explanation.</param>
        public void SetDeductibleAmount(int procedureLineNumber, double value)
        {
            var procedureExplanation = this._Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (procedureExplanation == null)
                throw new ArgumentOutOfRangeException(string.Format("Procedure Explanation does not exist for Line Number: {0}", procedureLineNumber));
            this.SetDeductibleAmount(procedureExplanation, value);
        }

        /// <summary>
        /// Sets the deductible amount for the specified explanation.
        /// </summary>
        /// <param name="procedureExplanation">The explanation to be modified.</param>
        /// <param name="value">The new deductible amount for the explanation.</param>
        public void SetDeductibleAmount(ProcedureExplanations procedureExplanation, double value)
        {
            procedureExplanation.DeductibleAmount = this.ParseAndValidateD(value, FieldValidators.G13Validator, procedureExplanation.ProcedureLineNumber);
        }

        /// <summary>
        /// Sets the eligible percentage for the specified explanation.
        /// </summary>
        /// <param name="procedureLineNumber">The procedure line number of the explanation to be modified.</param>
        /// <param name="value">The new eligible percentage for the explanation.</param>
        public void SetEligiblePercentage(int procedureLineNumber, int value)
        {
            var procedureExplanation = this._Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (procedureExplanation == null)
                throw new ArgumentOutOfRangeException(string.Format("Procedure Explanation does not exist for Line Number: {0}", procedureLineNumber));
            this.SetEligiblePercentage(procedureExplanation, value);
        }

        /// <summary>
        /// Sets the eligible percentage for the specified explanation.
        /// </summary>
        /// <param name="procedureExplanation">The explanation to be modified.</param>
        /// <param name="value">The new eligible percentage for the explanation.</param>
        public void SetEligiblePercentage(ProcedureExplanations procedureExplanation, int value)
        {
            procedureExplanation.EligiblePercentage = this.ParseAndValidateN(value, FieldValidators.G14Validator, procedureExplanation.ProcedureLineNumber);
        }

        /// <summary>
        /// Sets the benefit amount for the procedure for the specified explanation.
        /// </summary>
        /// <param name="procedureLineNumber">The procedure line number of the explanation to be modified.</param>
        /// <param name="value">The new benefit amount for the procedure for the explanation.</param>
        public void SetBenefitAmountfortheProcedure(int procedureLineNumber, double value)
        {
            var procedureExplanation = this._Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (procedureExplanation == null)
                throw new ArgumentOutOfRangeException(string.Format("Procedure Explanation does not exist for Line Number: {0}", procedureLineNumber));
            this.SetBenefitAmountfortheProcedure(procedureExplanation, value);
        }

        /// <summary>
        /// Sets the benefit amount for the procedure for the specified explanation.
        /// </summary>
        /// <param name="procedureExplanation">The explanation to be modified.</param>
        /// <param name="value">The new benefit amount for the procedure for the explanation.</param>
        public void SetBenefitAmountfortheProcedure(ProcedureExplanations procedureExplanation, double value)
        {
            procedureExplanation.BenefitAmountfortheProcedure = this.ParseAndValidateD(value, FieldValidators.G15Validator, procedureExplanation.ProcedureLineNumber);
        }

        /// <summary>
        /// Sets the eligible amount for the lab procedure code 1 for the specified explanation.
        /// </summary>
        /// <param name="procedureLineNumber">The procedure line number of the explanation to be modified.</param>
        /// <param name="value">The new eligible amount for the lab procedure code 1 for the explanation.</param>
        public void SetEligibleAmountforLabProcedureCode1(int procedureLineNumber, double value)
        {
            var procedureExplanation = this._Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (procedureExplanation == null)
                throw new ArgumentOutOfRangeException(string.Format("Procedure Explanation does not exist for Line Number: {0}", procedureLineNumber));
            this.SetEligibleAmountforLabProcedureCode1(procedureExplanation, value);
        }

        /// <summary>
        /// Sets the eligible amount for the lab procedure code 1 for the specified explanation.
        /// </summary>
        /// <param name="procedureExplanation">The explanation to be modified.</param>
        /// <param name="value">The new eligible amount for the lab procedure code 1 for the explanation.</param>
        public void SetEligibleAmountforLabProcedureCode1(ProcedureExplanations procedureExplanation, double value)
        {
            procedureExplanation.EligibleAmountforLabProcedureCode1 = this.ParseAndValidateD(value, FieldValidators.G43Validator, procedureExplanation.ProcedureLineNumber);
        }

        /// <summary>
        /// Sets the deductible amount for the lab procedure code 1 for the specified explanation.
        /// </summary>
        /// <param name="procedureLineNumber">The procedure line number of the explanation to be modified.</param>
        /// <param name="value">The new deductible amount for the lab procedure code 1 for the explanation.</param>
        public void SetDeductibleAmountforLabProcedureCode1(int procedureLineNumber, double value)
        {
            var procedureExplanation = this._Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (procedureExplanation == null)
                throw new ArgumentOutOfRangeException(string.Format("Procedure Explanation does not exist for Line Number: {0}", procedureLineNumber));
            this.SetDeductibleAmountforLabProcedureCode1(procedureExplanation, value);
        }

        /// <summary>
        /// Sets the deductible amount for the lab procedure code 1 for the specified explanation.
        /// </summary>
        /// <param name="procedureExplanation">The explanation to be modified.</param>
        /// <param name="value">The new deductible amount for the lab procedure code 1 for the explanation.</param>
        public void SetDeductibleAmountforLabProcedureCode1(ProcedureExplanations procedureExplanation, double value)
        {
            procedureExplanation.DeductibleAmountforLabProcedureCode1 = this.ParseAndValidateD(value, FieldValidators.G56Validator, procedureExplanation.ProcedureLineNumber);

        }

        /// <summary>
        /// Sets the eligible percentage for the lab procedure code 1 for the specified explanation.
        /// </summary>
        /// <param name="procedureLineNumber">The procedure line number of the explanation to be modified.</param>
        /// <param name="value">The new eligible percentage for the lab procedure code 1 for the explanation.</param>
        public void SetEligiblePercentageforLabProcedure1(int procedureLineNumber, int value)
        {
            var procedureExplanation = this._Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (procedureExplanation == null)
                throw new ArgumentOutOfRangeException(string.Format("Procedure Explanation does not exist for Line Number: {0}", procedureLineNumber));
            this.SetEligiblePercentageforLabProcedure1(procedureExplanation, value);
        }

        /// <summary>
        /// Sets the eligible percentage for the lab procedure code 1 for the specified explanation.
        /// </summary>
        /// <param name="procedureExplanation">The explanation to be modified.</param>
        /// <param name="value">The new eligible percentage for the lab procedure code 1 for the explanation.</param>
        public void SetEligiblePercentageforLabProcedure1(ProcedureExplanations procedureExplanation, int value)
        {
            procedureExplanation.EligiblePercentageforLabProcedure1 = this.ParseAndValidateN(value, FieldValidators.G57Validator, procedureExplanation.ProcedureLineNumber);
        }

        /// <summary>
        /// Sets the benefit amount for the lab procedure code 1 for the specified explanation.
        /// </summary>
        /// <param name="procedureLineNumber">The procedure line number of the explanation to be modified.</param>
        /// <param name="value">The new benefit amount for the lab procedure code 1 for the explanation.</param>
        public void SetBenefitAmountforLabProcedureCode1(int procedureLineNumber, double value)
        {
            var procedureExplanation = this._Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (procedureExplanation == null)
                throw new ArgumentOutOfRangeException(string.Format("Procedure Explanation does not exist for Line Number: {0}", procedureLineNumber));
            this.SetBenefitAmountforLabProcedureCode1(procedureExplanation, value);
        }

        /// <summary>
        /// Sets the benefit amount for the lab procedure code 1 for the specified explanation.
        /// </summary>
        /// <param name="procedureExplanation">The explanation to be modified.</param>
        /// <param name="value">The new benefit amount for the lab procedure code 1 for the explanation.</param>
        public void SetBenefitAmountforLabProcedureCode1(ProcedureExplanations procedureExplanation, double value)
        {
            procedureExplanation.BenefitAmountforLabProcedureCode1 = this.ParseAndValidateD(value, FieldValidators.G58Validator, procedureExplanation.ProcedureLineNumber);
        }

        /// <summary>
        /// Sets the eligible amount for the lab procedure code 2 for the specified explanation.
        /// </summary>
        /// <param name="procedureLineNumber">The procedure line number of the explanation to be modified.</param>
        /// <param name="value">The new eligible amount for the lab procedure code 2 for the explanation.</param>
        public void SetEligibleAmountforLabProcedureCode2(int procedureLineNumber, double value)
        {
            var procedureExplanation = this._Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (procedureExplanation == null)
                throw new ArgumentOutOfRangeException(string.Format("Procedure Explanation does not exist for Line Number: {0}", procedureLineNumber));
            this.SetEligibleAmountforLabProcedureCode2(procedureExplanation, value);
        }

        /// <summary>
        /// Sets the eligible amount for the lab procedure code 2 for the specified explanation.
        /// </summary>
        /// <param name="procedureExplanation">The explanation to be modified.</param>
        /// <param name="value">The new eligible amount for the lab procedure code 2 for the explanation.</param>
        public void SetEligibleAmountforLabProcedureCode2(ProcedureExplanations procedureExplanation, double value)
        {
            procedureExplanation.EligibleAmountforLabProcedureCode2 = this.ParseAndValidateD(value, FieldValidators.G02V4Validator, procedureExplanation.ProcedureLineNumber);
        }

        /// <summary>
        /// Sets the deductible amount for the lab procedure code 2 for the specified explanation.
        /// </summary>
        /// <param name="procedureLineNumber">The procedure line number of the explanation to be modified.</param>
        /// <param name="value">The new deductible amount for the lab procedure code 2 for the explanation.</param>
        public void SetDeductibleAmountforLabProcedureCode2(int procedureLineNumber, double value)
        {
            var procedureExplanation = this._Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (procedureExplanation == null)
                throw new ArgumentOutOfRangeException(string.Format("Procedure Explanation does not exist for Line Number: {0}", procedureLineNumber));
            this.SetDeductibleAmountforLabProcedureCode2(procedureExplanation, value);
        }

        /// <summary>
        /// Sets the deductible amount for the lab procedure code 2 for the specified explanation.
        /// </summary>
        /// <param name="procedureExplanation">The explanation to be modified.</param>
        /// <param name="value">The new deductible amount for the lab procedure code 2 for the explanation.</param>
        public void SetDeductibleAmountforLabProcedureCode2(ProcedureExplanations procedureExplanation, double value)
        {
            procedureExplanation.DeductibleAmountforLabProcedureCode2 = this.ParseAndValidateD(value, FieldValidators.G59Validator, procedureExplanation.ProcedureLineNumber);
        }

        /// <summary>
        /// Sets the eligible percentage for the lab procedure code 2 for the specified explanation.
        /// </summary>
        /// <param name="procedureLineNumber">The procedure line number of the explanation to be modified.</param>
        /// <param name="value">The new eligible percentage for the lab procedure code 2 for the explanation.</param>
        public void SetEligiblePercentageforLabProcedureCode2(int procedureLineNumber, int value)
        {
            var procedureExplanation = this._Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (procedureExplanation == null)
                throw new ArgumentOutOfRangeException(string.Format("Procedure Explanation does not exist for Line Number: {0}", procedureLineNumber));
            this.SetEligiblePercentageforLabProcedureCode2(procedureExplanation, value);
        }

        /// <summary>
        /// Sets the eligible percentage for the lab procedure code 2 for the specified explanation.
        /// </summary>
        /// <param name="procedureExplanation">The explanation to be modified.</param>
        /// <param name="value">The new eligible percentage for the lab procedure code 2 for the explanation.</param>
        public void SetEligiblePercentageforLabProcedureCode2(ProcedureExplanations procedureExplanation, int value)
        {
            procedureExplanation.EligiblePercentageforLabProcedureCode2 = this.ParseAndValidateN(value, FieldValidators.G60Validator, procedureExplanation.ProcedureLineNumber);
        }

        /// <summary>
        /// Sets the benefit amount for the lab procedure code 2 for the specified explanation.
        /// </summary>
        /// <param name="procedureLineNumber">The procedure line number of the explanation to be modified.</param>
        /// <param name="value">The new benefit amount for the lab procedure code 2 for the explanation.</param>
        public void SetBenefitAmountforLabProcedureCode2(int procedureLineNumber, double value)
        {
            var procedureExplanation = this._Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (procedureExplanation == null)
                throw new ArgumentOutOfRangeException(string.Format("Procedure Explanation does not exist for Line Number: {0}", procedureLineNumber));
            this.SetBenefitAmountforLabProcedureCode2(procedureExplanation, value);
        }

        /// <summary>
        /// Sets the benefit amount for the lab procedure code 2 for the specified explanation.
        /// </summary>
        /// <param name="procedureExplanation">The explanation to be modified.</param>
        /// <param name="value">The new benefit amount for the lab procedure code 2 for the explanation.</param>
        public void SetBenefitAmountforLabProcedureCode2(ProcedureExplanations procedureExplanation, double value)
        {
            procedureExplanation.BenefitAmountforLabProcedureCode2 = this.ParseAndValidateD(value, FieldValidators.G61Validator, procedureExplanation.ProcedureLineNumber);
        }

        /// <summary>
        /// Sets the explanation note number 1 for the specified explanation.
        /// </summary>
        /// <param name="procedureLineNumber">The procedure line number of the explanation to be modified.</param>
        /// <param name="value">The new explanation note number 1 for the explanation.</param>
        public void SetExplanationNoteNumber1(int procedureLineNumber, int value)
        {
            var procedureExplanation = this._Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (procedureExplanation == null)
                throw new ArgumentOutOfRangeException(string.Format("Procedure Explanation does not exist for Line Number: {0}", procedureLineNumber));
            this.SetExplanationNoteNumber1(procedureExplanation, value);
        }

        /// <summary>
        /// Sets the explanation note number 1 for the specified explanation.
        /// </summary>
        /// <param name="procedureExplanation">The explanation to be modified.</param>
        /// <param name="value">The new explanation note number 1 for the explanation.</param>
        public void SetExplanationNoteNumber1(ProcedureExplanations procedureExplanation, int value)
        {
            // The note check uses the value passed in, even when it fails validation. A number
            // higher than the current note count records error 997 but the value is still kept.
            // Adding the note later does not clear that error here.
            procedureExplanation.ExplanationNoteNumber1 = this.ParseAndValidateN(value, FieldValidators.G16Validator, procedureExplanation.ProcedureLineNumber);

            // Check for missing note
            if (this._Notes.Count < value)
                this.AddValidationError(procedureExplanation.ProcedureLineNumber, 997, "G16", value.ToString());
        }

        /// <summary>
        /// Sets the explanation note number 2 for the specified explanation.
        /// </summary>
        /// <param name="procedureLineNumber">The procedure line number of the explanation to be modified.</param>
        /// <param name="value">The new explanation note number 2 for the explanation.</param>
        public void SetExplanationNoteNumber2(int procedureLineNumber, int value)
        {
            var procedureExplanation = this._Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (procedureExplanation == null)
                throw new ArgumentOutOfRangeException(string.Format("Procedure Explanation does not exist for Line Number: {0}", procedureLineNumber));
            this.SetExplanationNoteNumber2(procedureExplanation, value);
        }

        /// <summary>
        /// Sets the explanation note number 2 for the specified explanation.
        /// </summary>
        /// <param name="procedureExplanation">The explanation to be modified.</param>
        /// <param name="value">The new explanation note number 2 for the explanation.</param>
        public void SetExplanationNoteNumber2(ProcedureExplanations procedureExplanation, int value)
        {
            procedureExplanation.ExplanationNoteNumber2 = this.ParseAndValidateN(value, FieldValidators.G17Validator, procedureExplanation.ProcedureLineNumber);

            // Check for missing note
            if (this._Notes.Count < value)
                this.AddValidationError(procedureExplanation.ProcedureLineNumber, 997, "G17", value.ToString());
        }
        #endregion

        #region AddedProcedure Methods

        /// <summary>
        /// Adds a new added procedure to the Predetermination EOB transaction.
        /// </summary>
        /// <param name="addedProcedure">The added procedure to be added.</param>
        /// <returns>The index that the added procedure is associated to in the list.</returns>
        public int AddAddedProcedure(AddedProcedures addedProcedure)
        {
            // G10 is one digit. Six is the cap enforced here.
            if (this._AddedProcedures.Count >= 6)
                throw new MaximumLimitReachedException("Cannot add more than 6 carrier issued procedures");

            this._AddedProcedures.Add(addedProcedure);
            this.NumberofCarrierIssuedProcedureCodes = this._AddedProcedures.Count;
            this.SetMessageLength();
            // Added procedures are not reordered, so the returned index is the row's position at
            // the end of the list.
            return this._AddedProcedures.IndexOf(addedProcedure);
        }

        /// <summary>
        /// Removes the added procedure from the Predetermination EOB transaction.
        /// </summary>
        /// <param name="addedProcedure">The added procedure to be removed.</param>
        public void RemoveAddedProcedure(AddedProcedures addedProcedure)
        {
            this._AddedProcedures.Remove(addedProcedure);
            this.NumberofCarrierIssuedProcedureCodes = this._AddedProcedures.Count;
            this.SetMessageLength();
        }

        /// <summary>
        /// Sets the reference to line number of the submitted procedure for the specified added procedure.
        /// </summary>
        /// <param name="index">The index of the added procedure to be modified in the AddedProcedures list.</param>
        /// <param name="value">The new reference to line number of the submitted procedure for the added procedure.</param>
        public void SetReferencetoLineNumberoftheSubmittedProcedure(int index, string value)
        {
            // Added procedures are addressed by list position, not by a number field. Removing a
            // row shifts the index of every row after it.
            AddedProcedures addedProcedure = this._AddedProcedures.GetAtIndex(index);
            if (addedProcedure == null)
                throw new ArgumentOutOfRangeException(string.Format("Added Procedure does not exist for Index: {0}", index));
            this.SetReferencetoLineNumberoftheSubmittedProcedure(addedProcedure, value);
        }

        /// <summary>
        /// Sets the reference to line number of the submitted procedure for the specified added procedure.
        /// </summary>
        /// <param name="addedProcedure">The added procedure to be modified.</param>
        /// <param name="value">The new reference to line number of the submitted procedure for the added procedure.</param>
        public void SetReferencetoLineNumberoftheSubmittedProcedure(AddedProcedures addedProcedure, string value)
        {
            // No row number is passed, so validation errors for added procedures carry no line
            // reference.
            addedProcedure.ReferencetoLineNumberoftheSubmittedProcedure = this.ParseAndValidateAN(value, FieldValidators.G18Validator);
        }

        /// <summary>
        /// Sets the additional procedure code for the specified added procedure.
        /// </summary>
        /// <param name="index">The index of the added procedure to be modified in the AddedProcedures list.</param>
        /// <param name="value">The new additional procedure code for the added procedure.</param>
        public void SetAdditionalProcedureCode(int index, string value)
        {
            AddedProcedures addedProcedure = this._AddedProcedures.GetAtIndex(index);
            if (addedProcedure == null)
                throw new ArgumentOutOfRangeException(string.Format("Added Procedure does not exist for Index: {0}", index));
            this.SetAdditionalProcedureCode(addedProcedure, value);
        }

        /// <summary>
        /// Sets the additional procedure code for the specified added procedure.
        /// </summary>
        /// <param name="addedProcedure">The added procedure to be modified.</param>
        /// <param name="value">The new additional procedure code for the added procedure.</param>
        public void SetAdditionalProcedureCode(AddedProcedures addedProcedure, string value)
        {
            addedProcedure.AdditionalProcedureCode = this.ParseAndValidateAN(value, FieldValidators.G19V4Validator);
        }

        /// <summary>
        /// Sets the eligible amount for the additional procedure for the specified added procedure.
        /// </summary>
        /// <param name="index">The index of the added procedure to be modified in the AddedProcedures list.</param>
        /// <param name="value">The new eligible amount for the additional procedure for the added procedure.</param>
        public void SetEligibleAmountfortheAdditionalProcedure(int index, double value)
        {
            AddedProcedures addedProcedure = this._AddedProcedures.GetAtIndex(index);
            if (addedProcedure == null)
                throw new ArgumentOutOfRangeException(string.Format("Added Procedure does not exist for Index: {0}", index));
            this.SetEligibleAmountfortheAdditionalProcedure(addedProcedure, value);
        }

        /// <summary>
        /// Sets the eligible amount for the additional procedure for the specified added procedure.
        /// </summary>
        /// <param name="addedProcedure">The added procedure to be modified.</param>
        /// <param name="value">The new eligible amount for the additional procedure for the added procedure.</param>
        public void SetEligibleAmountfortheAdditionalProcedure(AddedProcedures addedProcedure, double value)
        {
            addedProcedure.EligibleAmountfortheAdditionalProcedure = this.ParseAndValidateD(value, FieldValidators.G20Validator);
        }

        /// <summary>
        /// Sets the eligible lab amount for the additional procedure for the specified added procedure.
        /// </summary>
        /// <param name="index">The index of the added procedure to be modified in the AddedProcedures list.</param>
        /// <param name="value">The new eligible lab amount for the additional procedure for the added procedure.</param>
        public void SetEligibleLabAmountfortheAdditionalProcedure(int index, double value)
        {
            AddedProcedures addedProcedure = this._AddedProcedures.GetAtIndex(index);
            if (addedProcedure == null)
                throw new ArgumentOutOfRangeException(string.Format("Added Procedure does not exist for Index: {0}", index));
            this.SetEligibleLabAmountfortheAdditionalProcedure(addedProcedure, value);
        }

        /// <summary>
        /// Sets the eligible lab amount for the additional procedure for the specified added procedure.
        /// </summary>
        /// <param name="addedProcedure">The added procedure to be modified.</param>
        /// <param name="value">The new eligible lab amount for the additional procedure for the added procedure.</param>
        public void SetEligibleLabAmountfortheAdditionalProcedure(AddedProcedures addedProcedure, double value)
        {
            addedProcedure.EligibleLabAmountfortheAdditionalProcedure = this.ParseAndValidateD(value, FieldValidators.G44Validator);
        }

        /// <summary>
        /// Sets the deductible for the additional procedure for the specified added procedure.
        /// </summary>
        /// <param name="index">The index of the added procedure to be modified in the AddedProcedures list.</param>
        /// <param name="value">The new deductible for the additional procedure for the added procedure.</param>
        public void SetDeductiblefortheAdditionalProcedure(int index, double value)
        {
            AddedProcedures addedProcedure = this._AddedProcedures.GetAtIndex(index);
            if (addedProcedure == null)
                throw new ArgumentOutOfRangeException(string.Format("Added Procedure does not exist for Index: {0}", index));
            this.SetDeductiblefortheAdditionalProcedure(addedProcedure, value);
        }

        /// <summary>
        /// Sets the deductible for the additional procedure for the specified added procedure.
        /// </summary>
        /// <param name="addedProcedure">The added procedure to be modified.</param>
        /// <param name="value">The new deductible for the additional procedure for the added procedure.</param>
        public void SetDeductiblefortheAdditionalProcedure(AddedProcedures addedProcedure, double value)
        {
            addedProcedure.DeductiblefortheAdditionalProcedure = this.ParseAndValidateD(value, FieldValidators.G21Validator);
        }

        /// <summary>
        /// Sets the eligible percentage for the additional procedure for the specified added procedure.
        /// </summary>
        /// <param name="index">The index of the added procedure to be modified in the AddedProcedures list.</param>
        /// <param name="value">The new eligible percentage for the additional procedure for the added procedure.</param>
        public void SetEligiblePercentagefortheAdditionalProcedure(int index, int value)
        {
            AddedProcedures addedProcedure = this._AddedProcedures.GetAtIndex(index);
            if (addedProcedure == null)
                throw new ArgumentOutOfRangeException(string.Format("Added Procedure does not exist for Index: {0}", index));
            this.SetEligiblePercentagefortheAdditionalProcedure(addedProcedure, value);
        }

        /// <summary>
        /// Sets the eligible percentage for the additional procedure for the specified added procedure.
        /// </summary>
        /// <param name="addedProcedure">The added procedure to be modified.</param>
        /// <param name="value">The new eligible percentage for the additional procedure for the added procedure.</param>
        public void SetEligiblePercentagefortheAdditionalProcedure(AddedProcedures addedProcedure, int value)
        {
            addedProcedure.EligiblePercentagefortheAdditionalProcedure = this.ParseAndValidateN(value, FieldValidators.G22Validator);
        }

        /// <summary>
        /// Sets the benefit amount for the additional procedure for the specified added procedure.
        /// </summary>
        /// <param name="index">The index of the added procedure to be modified in the AddedProcedures list.</param>
        /// <param name="value">The new benefit amount for the additional procedure for the added procedure.</param>
        public void SetBenefitAmountfortheAdditionalProcedure(int index, double value)
        {
            AddedProcedures addedProcedure = this._AddedProcedures.GetAtIndex(index);
            if (addedProcedure == null)
                throw new ArgumentOutOfRangeException(string.Format("Added Procedure does not exist for Index: {0}", index));
            this.SetBenefitAmountfortheAdditionalProcedure(addedProcedure, value);
        }

        /// <summary>
        /// Sets the benefit amount for the additional procedure for the specified added procedure.
        /// </summary>
        /// <param name="addedProcedure">The added procedure to be modified.</param>
        /// <param name="value">The new benefit amount for the additional procedure for the added procedure.</param>
        public void SetBenefitAmountfortheAdditionalProcedure(AddedProcedures addedProcedure, double value)
        {
            addedProcedure.BenefitAmountfortheAdditionalProcedure = this.ParseAndValidateD(value, FieldValidators.G23Validator);
        }

        /// <summary>
        /// Sets the explanation note number 1 for the additional procedure for the specified added procedure.
        /// </summary>
        /// <param name="index">The index of the added procedure to be modified in the AddedProcedures list.</param>
        /// <param name="value">The new explanation note number 1 for the additional procedure for the added procedure.</param>
        public void SetExplanationNoteNumber1fortheAdditionalProcedure(int index, int value)
        {
            AddedProcedures addedProcedure = this._AddedProcedures.GetAtIndex(index);
            if (addedProcedure == null)
                throw new ArgumentOutOfRangeException(string.Format("Added Procedure does not exist for Index: {0}", index));
            this.SetExplanationNoteNumber1fortheAdditionalProcedure(addedProcedure, value);
        }

        /// <summary>
        /// Sets the note number 1 for the additional procedure for the specified added procedure.
        /// </summary>
        /// <param name="addedProcedure">The added procedure to be modified.</param>
        /// <param name="value">The new explanation note number 1 for the additional procedure for the added procedure.</param>
        public void SetExplanationNoteNumber1fortheAdditionalProcedure(AddedProcedures addedProcedure, int value)
        {
            addedProcedure.ExplanationNoteNumber1fortheAdditionalProcedure = this.ParseAndValidateN(value, FieldValidators.G24Validator);

            // Check for missing note
            if (this._Notes.Count < value)
                this.AddValidationError(0, 997, "G24", value.ToString());
        }

        /// <summary>
        /// Sets the note number 2 for the additional procedure for the specified added procedure.
        /// </summary>
        /// <param name="index">The index of the added procedure to be modified in the AddedProcedures list.</param>
        /// <param name="value">The new explanation note number 2 for the additional procedure for the added procedure.</param>
        public void SetExplanationNoteNumber2fortheAdditionalProcedure(int index, int value)
        {
            AddedProcedures addedProcedure = this._AddedProcedures.GetAtIndex(index);
            if (addedProcedure == null)
                throw new ArgumentOutOfRangeException(string.Format("Added Procedure does not exist for Index: {0}", index));
            this.SetExplanationNoteNumber2fortheAdditionalProcedure(addedProcedure, value);
        }

        /// <summary>
        /// Sets the note number 2 for the additional procedure for the specified added procedure.
        /// </summary>
        /// <param name="addedProcedure">The added procedure to be modified.</param>
        /// <param name="value">The new explanation note number 2 for the additional procedure for the added procedure.</param>
        public void SetExplanationNoteNumber2fortheAdditionalProcedure(AddedProcedures addedProcedure, int value)
        {
            addedProcedure.ExplanationNoteNumber2fortheAdditionalProcedure = this.ParseAndValidateN(value, FieldValidators.G25Validator);

            // Check for missing note
            if (this._Notes.Count < value)
                this.AddValidationError(0, 997, "G25", value.ToString());
        }
        #endregion

        #region Notes Methods

        /// <summary>
        /// Adds a new note to the Predetermination EOB transaction.
        /// </summary>
        /// <param name="note">The note to be added.</param>
        /// <returns>The index of the note in the list.</returns>
        public int AddNote(Notes note)
        {
            // G11 is two digits wide. Thirty-two is the cap enforced here.
            if (this._Notes.Count >= 32)
                throw new MaximumLimitReachedException("Cannot add more than 32 notes");

            this._Notes.Add(note);
            this.NumberofNoteLines = this._Notes.Count;
            this.SetMessageLength();
            // Notes are appended without renumbering, so G45 values are whatever the caller set.
            // Procedure lines refer to notes by number, while Validate checks only against the
            // note count.
            return this._Notes.IndexOf(note);
        }

        /// <summary>
        /// Removes the note from the Predetermination EOB transaction.
        /// </summary>
        /// <param name="note">The note to be removed.</param>
        public void RemoveNote(Notes note)
        {
            this._Notes.Remove(note);
            this.NumberofNoteLines = this._Notes.Count;
            this.SetMessageLength();
        }

        /// <summary>
        /// Removes the note(s) with the specified note number.
        /// </summary>
        /// <param name="noteNumber">The note number to match.</param>
        public void RemoveNote(int noteNumber)
        {
            // All notes with this number are removed. References to them from procedure lines are
            // not changed here; Validate reports them later if they exceed the remaining count.
            this._Notes.RemoveAll(n => n.NoteNumber == noteNumber);
            this.NumberofNoteLines = this._Notes.Count;
            this.SetMessageLength();
        }

        /// <summary>
        /// Sets the message output flag for the specified note.
        /// </summary>
        /// <param name="index">The index of the note to be modified in the Notes list.</param>
        /// <param name="value">The new message output flag for the note.</param>
        public void SetMessageOutputFlag(int index, MessageOutputFlag value)
        {
            Notes note = this._Notes.GetAtIndex(index);
            if (note == null)
                throw new ArgumentOutOfRangeException(string.Format("Note does not exist for Index: {0}", index));
            this.SetMessageOutputFlag(note, value);
        }

        /// <summary>
        /// Sets the message output flag for the specified note.
        /// </summary>
        /// <param name="note">The note to be modified.</param>
        /// <param name="value">The new message output flag for the note.</param>
        public void SetMessageOutputFlag(Notes note, MessageOutputFlag value)
        {
            // The flag is assigned directly, with no validator call, unlike the other setters.
            note.MessageOutputFlag = value;
        }

        /// <summary>
        /// Sets the note number for the specified note.
        /// </summary>
        /// <param name="index">The index of the note to be modified in the Notes list.</param>
        /// <param name="value">The new note number for the note.</param>
        public void SetNoteNumber(int index, int value)
        {
            Notes note = this._Notes.GetAtIndex(index);
            if (note == null)
                throw new ArgumentOutOfRangeException(string.Format("Note does not exist for Index: {0}", index));
            this.SetNoteNumber(note, value);
        }

        /// <summary>
        /// Sets the note number for the specified note.
        /// </summary>
        /// <param name="note">The note to be modified.</param>
        /// <param name="value">The new note number for the note.</param>
        public void SetNoteNumber(Notes note, int value)
        {
            // Renumbering a note does not update the G16/G17/G24/G25 references that point at it.
            note.NoteNumber = this.ParseAndValidateN(value, FieldValidators.G45Validator);
        }

        /// <summary>
        /// Sets the note text for the specified note.
        /// </summary>
        /// <param name="index">The index of the note to be modified in the Notes list.</param>
        /// <param name="value">The new note text for the note.</param>
        public void SetNoteText(int index, string value)
        {
            Notes note = this._Notes.GetAtIndex(index);
            if (note == null)
                throw new ArgumentOutOfRangeException(string.Format("Note does not exist for Index: {0}", index));
            this.SetNoteText(note, value);
        }

        /// <summary>
        /// Sets the note text for the specified note.
        /// </summary>
        /// <param name="note">The note to be modified.</param>
        /// <param name="value">The new note text for the note.</param>
        public void SetNoteText(Notes note, string value)
        {
            note.NoteText = this.ParseAndValidateAN(value, FieldValidators.G26Validator);
        }
        #endregion

        #region EmbeddedTransaction Methods

        /// <summary>
        /// Adds the specified transaction to this Predetermination EOB as embedded transaction
        /// </summary>
        public void AddEmbeddedTransaction(CDAnetMessage embeddedTransaction)
        {
            // The internal setter is used so that G40 and G39 are set together. G39 is the current
            // rendered length of the embedded message, which is what ToString will append.
            this.EmbeddedTransaction = embeddedTransaction;
            // The length is measured once here. If the embedded message is changed afterwards, G39
            // is not recomputed by this class.
            this.EmbeddedTransactionLength = embeddedTransaction.ToString().Length;
            this.SetMessageLength();
        }

        #endregion

        #endregion //CDAnet Interface
    }
}
