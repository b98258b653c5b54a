/*
 * Reads, builds and checks a fixed-width response message: a 28-character header, a length field,
 * payer and insurer codes, a summary block, then three repeating groups (procedure explanations,
 * carrier-added procedures and note lines). The summary counts F06, G10 and G11 tell LoadMessage
 * how many of each group to read. ToString, GetDeIdentifiedVersion and GetParsedVersion write the
 * groups back in that same order. The three private lists and those counts are shared state: the
 * Add and Remove methods and FieldCodeAdded change a list, then reset its count and the stored
 * length. Validate cross-checks note references against the number of notes.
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
    /// Derives from CDAnetMessage. The header fields A01–A07, B01 and B02, the ParseAndValidate and
    /// Output helpers, AddValidationError and SetMessageLength are not declared here, so they come
    /// from that base class.
    /// </summary>
    public class PredeterminationCOB : CDAnetMessage
    {
        #region Private members

        /// <summary>
        /// Explanation lines in message order. LoadMessage fills this list, and AddExplanation and
        /// FieldCodeAdded grow it. Its size is copied into F06 after every change made through this
        /// class.
        /// </summary>
        private List<ProcedureExplanations> _Explanations { get; set; } = new List<ProcedureExplanations>();

        /// <summary>
        /// Carrier-added procedures, addressed by zero-based list position rather than by a line
        /// number. Its size is copied into G10 after each add or remove.
        /// </summary>
        private List<AddedProcedures> _AddedProcedures { get; set; } = new List<AddedProcedures>();

        /// <summary>
        /// Note lines. Its Count is the upper bound that Validate and the note-number setters check
        /// references against, and it is copied into G11.
        /// </summary>
        private List<Notes> _Notes { get; set; } = new List<Notes>();

        #endregion
        #region Constructors

        /// <summary>
        /// Creates an empty message. The lists start empty and the summary fields keep their
        /// defaults until LoadMessage, FieldCodeAdded or the setters fill them.
        /// </summary>
        public PredeterminationCOB()
            : base()
        {
        }

        /// <summary>
        /// Passes the identifiers and prefix straight to the base constructor. Callers that omit
        /// the prefix get "HD*".
        /// </summary>
        public PredeterminationCOB(string quatavioProviderNumber, string providerOfficeNumber, int carrierIdentificationNumber, int officeSequenceNumber, string prefix = "HD*")
            : base(quatavioProviderNumber, providerOfficeNumber, carrierIdentificationNumber, officeSequenceNumber, prefix)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// A03 and A04 are fixed for this message type. They are also passed to every child
        /// constructor in LoadMessage and FieldCodeAdded, so each child carries the same pair of
        /// codes as its parent.
        /// </summary>
        public override string A03
        {
            get
            {
                return "02";
            }
        }

        public override string A04
        {
            get
            {
                return "23";
            }
        }

        #endregion

        #region Response Properties

        /// <summary>
        /// Each response field pairs a code-named property with a private setter and a named
        /// wrapper. LoadMessage and FieldCodeAdded write the code-named property directly, while
        /// the wrapper's setter runs the matching FieldValidators rule. F06 is the explanation
        /// count and is written as one digit, which is why AddExplanation stops at 7.
        /// </summary>
        public int F06 { get; private set; }
        [IgnoreSetDefault]
        public int NumberofProcedures
        {
            get
            {
                return this.F06;
            }
            set
            {
                this.F06 = ParseAndValidateN(value, FieldValidators.F06Validator);
            }
        }

        /// <summary>
        /// Fourteen characters read from offset 45. GetDeIdentifiedVersion replaces it with X
        /// characters of the same width.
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
                this.G01 = ParseAndValidateAN(value, FieldValidators.G01Validator);
            }
        }

        /// <summary>
        /// Eight characters read from offset 59 through the date helper. Both the parse and the
        /// setter go through the same G03 validator.
        /// </summary>
        public DateTime G03 { get; private set; }
        [IgnoreSetDefault]
        public DateTime ExpectedPaymentDate
        {
            get
            {
                return this.G03;
            }
            set
            {
                this.G03 = ParseAndValidateQUATAVIODate(value, FieldValidators.G03Validator);
            }
        }

        /// <summary>
        /// Seven-character amount at offset 67, written with OutputD in every output form.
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
                this.G04 = ParseAndValidateD(value, FieldValidators.G04Validator);
            }
        }

        /// <summary>
        /// Held as text rather than as the enum, because the payload and the output helpers work on
        /// characters.
        /// </summary>
        public string G09 { get; private set; }
        [IgnoreSetDefault]
        public EmailFlag EMailFlag
        {
            get
            {
                // Parses G09 back into the enum. G09 must already have been set by LoadMessage or
                // by this setter, because parsing a null or non-numeric string throws.
                return (EmailFlag)int.Parse(this.G09);
            }
            set
            {
                // Converts the enum to its integer and then to text before validation, so a flag
                // whose value is 1 is stored as "1".
                this.G09 = ParseAndValidateAN(((int)value).ToString(), FieldValidators.G09Validator);
            }
        }

        /// <summary>
        /// Count of carrier-added procedures, written as one digit. AddAddedProcedure caps it at 6.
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
                this.G10 = ParseAndValidateN(value, FieldValidators.G10Validator);
            }
        }

        /// <summary>
        /// Count of note lines, written as two digits and checked with the V2 validator. AddNote
        /// caps it at 12.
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
                this.G11 = ParseAndValidateN(value, FieldValidators.G11V2Validator);
            }
        }

        /// <summary>
        /// A single letter at offset 74. It comes before G09 in the payload, even though G09 is
        /// declared earlier in this class.
        /// </summary>
        public string G27 { get; private set; }
        [IgnoreSetDefault]
        public Language LanguageoftheInsured
        {
            get
            {
                // Reads the first character and casts it to Language. G27 must be non-empty,
                // because indexing a null or empty string throws.
                return (Language)this.G27[0];
            }
            set
            {
                // Casts the enum to a char, so the enum's numeric values are used as character
                // codes for the one-letter field.
                this.G27 = ParseAndValidateA(((char)value).ToString(), FieldValidators.G27V2Validator);
            }
        }

        /// <summary>
        /// Seven-character amount at offset 80.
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
                this.G28 = ParseAndValidateD(value, FieldValidators.G28Validator);
            }
        }

        /// <summary>
        /// Six-character amount at offset 87, one character narrower than G28.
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
                this.G29 = ParseAndValidateD(value, FieldValidators.G29Validator);
            }
        }

        /// <summary>
        /// Ten characters at offset 93. It is the last summary field, so the repeating groups begin
        /// at 103.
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
                this.G30 = ParseAndValidateAN(value, FieldValidators.G30Validator);
            }
        }

        /// <summary>
        /// Returns a read-only wrapper over the live list. Callers see later changes but cannot add
        /// or remove through it, so F06 stays in step only through AddExplanation and
        /// RemoveExplanation.
        /// </summary>
        [IgnoreSetDefault]
        public ReadOnlyCollection<ProcedureExplanations> Explanations
        {
            get
            {
                return this._Explanations.AsReadOnly();
            }
        }

        /// <summary>
        /// Same live read-only view for carrier-added procedures. Changes must go through
        /// AddAddedProcedure or RemoveAddedProcedure so that G10 is updated.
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
        /// Same live read-only view for notes. AddNote and RemoveNote keep G11 matching its size.
        /// </summary>
        [IgnoreSetDefault]
        public ReadOnlyCollection<Notes> Notes
        {
            get
            {
                return this._Notes.AsReadOnly();
            }
        }

        #endregion

        #region Message Methods

        /// <summary>
        /// Parses a whole response payload into this object. Each field sits at a fixed offset, and
        /// the three repeating groups follow one another from offset 103 onward.
        /// </summary>
        public override void LoadMessage(string payload)
        {
            // The lists are cleared first so that loading into a reused object replaces the
            // earlier groups instead of appending to them.
            this._Explanations.Clear();
            this._AddedProcedures.Clear();
            this._Notes.Clear();

            // The base parses the shared header first. The offsets below start after it.
            base.LoadMessage(payload);

            // A07 is the four-character length field at offset 28, right after the 28-character
            // header.
            this.A07 = ParseAndValidateN(payload, 28, FieldValidators.A07V2Validator);
            this.B01 = ParseAndValidateAN(payload, 32, FieldValidators.B01Validator);
            this.B02 = ParseAndValidateAN(payload, 41, FieldValidators.B02Validator);
            this.G01 = ParseAndValidateAN(payload, 45, FieldValidators.G01Validator);
            this.G03 = ParseAndValidateQUATAVIODate(payload, 59, FieldValidators.G03Validator);
            this.G04 = ParseAndValidateD(payload, 67, FieldValidators.G04Validator);
            this.G27 = ParseAndValidateA(payload, 74, FieldValidators.G27V2Validator);
            this.G09 = ParseAndValidateAN(payload, 75, FieldValidators.G09Validator);
            this.F06 = ParseAndValidateN(payload, 76, FieldValidators.F06Validator);
            this.G10 = ParseAndValidateN(payload, 77, FieldValidators.G10Validator);
            this.G11 = ParseAndValidateN(payload, 78, FieldValidators.G11V2Validator);
            this.G28 = ParseAndValidateD(payload, 80, FieldValidators.G28Validator);
            this.G29 = ParseAndValidateD(payload, 87, FieldValidators.G29Validator);
            this.G30 = ParseAndValidateAN(payload, 93, FieldValidators.G30Validator);

            // One running offset covers all three groups in order. For example, with F06 = 2 and
            // G10 = 1, explanations start at 103 and 128, the added procedure at 153, and the
            // notes at 189.
            var startPosition = 103;
            // Reads exactly F06 explanations. A count of 0 skips the group, and the offset stays
            // at 103.
            for (int i = 1; i <= this.F06; i++)
            {
                // Explanation fields pass the 1-based loop counter i as an extra argument. The
                // added-procedure fields below do not.
                this._Explanations.Add(new ProcedureExplanations(this.A03, this.A04)
                {
                    F07 = ParseAndValidateN(payload, startPosition, FieldValidators.F07Validator, i),
                    G12 = ParseAndValidateD(payload, startPosition + 1, FieldValidators.G12Validator, i),
                    G13 = ParseAndValidateD(payload, startPosition + 7, FieldValidators.G13Validator, i),
                    G14 = ParseAndValidateN(payload, startPosition + 12, FieldValidators.G14Validator, i),
                    G15 = ParseAndValidateD(payload, startPosition + 15, FieldValidators.G15Validator, i),
                    G16 = ParseAndValidateN(payload, startPosition + 21, FieldValidators.G16Validator, i),
                    G17 = ParseAndValidateN(payload, startPosition + 23, FieldValidators.G17Validator, i),

                });
                // Each explanation is 25 characters wide: 1 + 6 + 5 + 3 + 6 + 2 + 2, which matches
                // the widths in ToString.
                startPosition += 25;
            }
            // Continues from wherever the explanations ended, reading G10 added procedures.
            for (int i = 1; i <= this.G10; i++)
            {
                this._AddedProcedures.Add(new AddedProcedures(this.A03, this.A04)
                {
                    G18 = ParseAndValidateAN(payload, startPosition, FieldValidators.G18Validator),
                    G19 = ParseAndValidateAN(payload, startPosition + 7, FieldValidators.G19V2Validator),
                    G20 = ParseAndValidateD(payload, startPosition + 12, FieldValidators.G20Validator),
                    G21 = ParseAndValidateD(payload, startPosition + 18, FieldValidators.G21Validator),
                    G22 = ParseAndValidateN(payload, startPosition + 23, FieldValidators.G22Validator),
                    G23 = ParseAndValidateD(payload, startPosition + 26, FieldValidators.G23Validator),
                    G24 = ParseAndValidateN(payload, startPosition + 32, FieldValidators.G24Validator),
                    G25 = ParseAndValidateN(payload, startPosition + 34, FieldValidators.G25Validator)
                });
                // Each added procedure is 36 characters wide: 7 + 5 + 6 + 5 + 3 + 6 + 2 + 2.
                startPosition += 36;
            }
            // Reads G11 note lines after the added procedures.
            for (int i = 1; i <= this.G11; i++)
            {
                this._Notes.Add(new Notes(this.A03, this.A04)
                {
                    G26 = ParseAndValidateAN(payload, startPosition, FieldValidators.G26Validator)
                });
                // Each note line is a fixed 75-character text field.
                startPosition += 75;
            }
        }

        /// <summary>
        /// Runs the base checks, then checks that every note number referenced by an explanation or
        /// added procedure points within the current note list.
        /// </summary>
        public override void Validate()
        {
            base.Validate();

            foreach (ProcedureExplanations procedureExplanation in this._Explanations)
            {
                // A reference greater than the note count is reported with code 997 and the field
                // tag. For example, with 2 notes, a note number of 3 is reported and 0, 1 or 2
                // pass.
                if (this._Notes.Count < procedureExplanation.ExplanationNoteNumber1)
                {
                    this.AddValidationError(procedureExplanation.ProcedureLineNumber, 997, "G16", procedureExplanation.ExplanationNoteNumber1.ToString());
                }
                if (this._Notes.Count < procedureExplanation.ExplanationNoteNumber2)
                {
                    this.AddValidationError(procedureExplanation.ProcedureLineNumber, 997, "G17", procedureExplanation.ExplanationNoteNumber2.ToString());
                }
            }   
            foreach (AddedProcedures addedProcedure in this._AddedProcedures)
            {
                if (this._Notes.Count < addedProcedure.ExplanationNoteNumber1fortheAdditionalProcedure)
                {
                    this.AddValidationError(0, 997, "G24", addedProcedure.ExplanationNoteNumber1fortheAdditionalProcedure.ToString());
                }
                if (this._Notes.Count < addedProcedure.ExplanationNoteNumber2fortheAdditionalProcedure)
                {
                    this.AddValidationError(0, 997, "G25", addedProcedure.ExplanationNoteNumber2fortheAdditionalProcedure.ToString());
                }
            }
        }

        /// <summary>
        /// Rebuilds the wire form in the same order and widths that LoadMessage reads. The length
        /// field is filled in last.
        /// </summary>
        public override string ToString()
        {
            var message = new StringBuilder();

        #region Message Header Segment
            // A01 through A05 add up to 28 characters (12 + 6 + 2 + 2 + 6), which puts the length
            // placeholder at offset 28.
            message.Append(OutputAN(this.A01, 12));
            message.Append(OutputN(this.A02, 6));
            message.Append(OutputAN(this.A03, 2));
            message.Append(OutputAN(this.A04, 2));
            message.Append(OutputN(this.A05, 6));
            // Writes the four-character placeholder that the Replace at the end looks for.
            message.Append(OutputTempMsgLength("****", 4));
        #endregion
        #region Payer Identification Segment
            message.Append(OutputAN(this.B01, 9));
        #endregion
        #region Insurer Information Segment
            message.Append(OutputAN(this.B02, 4));
        #endregion
        #region Transaction Reference Segment
            message.Append(OutputAN(this.G01, 14));
            message.Append(OutputQUATAVIODate(this.G03, 8));
        #endregion
        #region Summary Segment
            // The summary order is G04, G27, G09, F06, G10, G11, G28, G29, G30, matching offsets
            // 67 to 93 in LoadMessage.
            message.Append(OutputD(this.G04, 7));
            message.Append(OutputA(this.G27, 1));
            message.Append(OutputA(this.G09, 1));
            message.Append(OutputN(this.F06, 1));
            message.Append(OutputN(this.G10, 1));
            message.Append(OutputN(this.G11, 2));
            message.Append(OutputD(this.G28, 7));
            message.Append(OutputD(this.G29, 6));
            message.Append(OutputAN(this.G30, 10));
        #endregion
        #region Procedure Explanation Segment
            // One 25-character block per explanation, in list order. That order is whatever
            // AddExplanation's reordering or the payload left.
            foreach (ProcedureExplanations explanation in this._Explanations)
                {
                    message.Append(OutputN(explanation.F07, 1));
                    message.Append(OutputD(explanation.G12, 6));
                    message.Append(OutputD(explanation.G13, 5));
                    message.Append(OutputN(explanation.G14, 3));
                    message.Append(OutputD(explanation.G15, 6));
                    message.Append(OutputN(explanation.G16, 2));
                    message.Append(OutputN(explanation.G17, 2));
                }
            #endregion
                #region Added Procedure Segment
            // One 36-character block per added procedure.
            foreach (AddedProcedures addedprocedure in this._AddedProcedures)
                {
                    message.Append(OutputAN(addedprocedure.G18, 7));
                    message.Append(OutputAN(addedprocedure.G19, 5));
                    message.Append(OutputD(addedprocedure.G20, 6));
                    message.Append(OutputD(addedprocedure.G21, 5));
                    message.Append(OutputN(addedprocedure.G22, 3));
                    message.Append(OutputD(addedprocedure.G23, 6));
                    message.Append(OutputN(addedprocedure.G24, 2));
                    message.Append(OutputN(addedprocedure.G25, 2));
                }

            #endregion
                #region Note Segment
            // One 75-character line per note.
            foreach (Notes note in this._Notes)
            {
                message.Append(OutputAN(note.G26, 75));
            }
            #endregion

            // The length counts the whole built text, placeholder included. For example, a message
            // with one explanation and one note is 103 + 25 + 75 = 203 characters.
            int MessageLength = message.Length;
            // The Replace is limited to offsets 28 to 31, so a "****" inside note text or another
            // field is left as it is.
            message = message.Replace("****", OutputN(MessageLength, 4), 28, 4);

            return message.ToString();
        }

        /// <summary>
        /// Produces a labelled listing for display. Each field is written as the dictionary's label
        /// in the given language followed by the formatted value.
        /// </summary>
        public override string GetParsedVersion(Language language, bool includeHeaderFooter = true)
        {
            var message = new StringBuilder();

            // The header and footer can be left out so that the listing can be embedded in a
            // larger output.
            if (includeHeaderFooter)
            {
                message.Append(CodeDictionary.GetParsedVersionHeader(language));
            }

            #region Message Header Segment
            message.Append(CodeDictionary.GetParsingInfo("A01", language) + this.OutputAN(this.A01, 12));
            message.Append(CodeDictionary.GetParsingInfo("A02", language) + this.OutputN(this.A02, 6));
            message.Append(CodeDictionary.GetParsingInfo("A03", language) + this.OutputAN(this.A03, 2));
            message.Append(CodeDictionary.GetParsingInfo("A04", language) + this.OutputAN(this.A04, 2));
            message.Append(CodeDictionary.GetParsingInfo("A05", language) + this.OutputN(this.A05, 6));
            // Shows the stored A07 instead of measuring this text, so it reflects the value last
            // set by LoadMessage, FieldCodeAdded or SetMessageLength.
            message.Append(CodeDictionary.GetParsingInfo("A07", language) + this.OutputN(this.A07, 4));
            #endregion
            #region Payer Identification Segment
            message.Append(CodeDictionary.GetParsingInfo("B01", language) + this.OutputAN(this.B01, 9));
            #endregion
            #region Insurer Information Segment
            message.Append(CodeDictionary.GetParsingInfo("B02", language) + this.OutputAN(this.B02, 4));
            #endregion
            #region Transaction Reference Segment
            message.Append(CodeDictionary.GetParsingInfo("G01", language) + this.OutputAN(this.G01, 14));
            // Dates and amounts pass an extra true argument to the Output helpers here. The
            // wire-form methods do not pass it.
            message.Append(CodeDictionary.GetParsingInfo("G03", language) + this.OutputQUATAVIODate(this.G03, 8, true));
            #endregion
            #region Summary Segment
            message.Append(CodeDictionary.GetParsingInfo("G04", language) + this.OutputD(this.G04, 7, true));
            message.Append(CodeDictionary.GetParsingInfo("G27", language) + this.OutputA(this.G27, 1));
            message.Append(CodeDictionary.GetParsingInfo("G09", language) + this.OutputA(this.G09, 1));
            message.Append(CodeDictionary.GetParsingInfo("F06", language) + this.OutputN(this.F06, 1));
            message.Append(CodeDictionary.GetParsingInfo("G10", language) + this.OutputN(this.G10, 1));
            message.Append(CodeDictionary.GetParsingInfo("G11", language) + this.OutputN(this.G11, 2));
            message.Append(CodeDictionary.GetParsingInfo("G28", language) + this.OutputD(this.G28, 7, true));
            message.Append(CodeDictionary.GetParsingInfo("G29", language) + this.OutputD(this.G29, 6, true));
            message.Append(CodeDictionary.GetParsingInfo("G30", language) + this.OutputAN(this.G30, 10));
            #endregion
            #region Procedure Explanation Segment
            // Lists the explanations with the same field codes and widths as the wire form.
            foreach (ProcedureExplanations explanation in this._Explanations)
            {
                message.Append(CodeDictionary.GetParsingInfo("F07", language) + this.OutputN(explanation.F07, 1));
                message.Append(CodeDictionary.GetParsingInfo("G12", language) + this.OutputD(explanation.G12, 6, true));
                message.Append(CodeDictionary.GetParsingInfo("G13", language) + this.OutputD(explanation.G13, 5, true));
                message.Append(CodeDictionary.GetParsingInfo("G14", language) + this.OutputN(explanation.G14, 3));
                message.Append(CodeDictionary.GetParsingInfo("G15", language) + this.OutputD(explanation.G15, 6, true));
                message.Append(CodeDictionary.GetParsingInfo("G16", language) + this.OutputN(explanation.G16, 2));
                message.Append(CodeDictionary.GetParsingInfo("G17", language) + this.OutputN(explanation.G17, 2));
            }
            #endregion
            #region Added Procedure Segment
            // Lists the added procedures field by field under their codes.
            foreach (AddedProcedures addedprocedure in this._AddedProcedures)
            {
                message.Append(CodeDictionary.GetParsingInfo("G18", language) + this.OutputAN(addedprocedure.G18, 7));
                message.Append(CodeDictionary.GetParsingInfo("G19", language) + this.OutputAN(addedprocedure.G19, 5));
                message.Append(CodeDictionary.GetParsingInfo("G20", language) + this.OutputD(addedprocedure.G20, 6, true));
                message.Append(CodeDictionary.GetParsingInfo("G21", language) + this.OutputD(addedprocedure.G21, 5, true));
                message.Append(CodeDictionary.GetParsingInfo("G22", language) + this.OutputN(addedprocedure.G22, 4));
                message.Append(CodeDictionary.GetParsingInfo("G23", language) + this.OutputD(addedprocedure.G23, 6, true));
                message.Append(CodeDictionary.GetParsingInfo("G24", language) + this.OutputN(addedprocedure.G24, 2));
                message.Append(CodeDictionary.GetParsingInfo("G25", language) + this.OutputN(addedprocedure.G25, 2));
            }
            #endregion
            #region Note Segment
            // Each note is listed under the G26 label.
            foreach (Notes note in this._Notes)
            {
                message.Append(CodeDictionary.GetParsingInfo("G26", language) + this.OutputAN(note.G26, 75));
            }
            #endregion

            // The footer is added only when the header was.
            if (includeHeaderFooter)
            {
                message.Append(CodeDictionary.GetParsedVersionFooter(language));
            }

            return message.ToString();
        }

        /// <summary>
        /// Builds the wire form with identifying fields replaced. The layout and length patching
        /// are the same as in ToString.
        /// </summary>
        public override string GetDeIdentifiedVersion()
        {
            var message = new StringBuilder();

            #region Message Header Segment
            message.Append(OutputAN(this.A01, 12));
            // A02 becomes a fixed six-digit value, the same width as the field it replaces, so
            // later offsets do not shift.
            message.Append("000001");
            message.Append(OutputAN(this.A03, 2));
            message.Append(OutputAN(this.A04, 2));
            message.Append(OutputN(this.A05, 6));
            message.Append(this.OutputTempMsgLength("****", 4));
            #endregion
            #region Payer Identification Segment
            message.Append(OutputAN(this.B01, 9));
            #endregion
            #region Insurer Information Segment
            message.Append(OutputAN(this.B02, 4));
            #endregion
            #region Transaction Reference Segment
            // G01 becomes 14 X characters, matching its width.
            message.Append(new string('X', 14));
            // The date goes through DeIdentifyDay instead of the date output helper.
            message.Append(this.G03.DeIdentifyDay());
            #endregion -
            #region Summary Segment
            message.Append(OutputD(this.G04, 7));
            // One character, the same width as G27, so the remaining summary offsets are
            // unchanged.
            message.Append("E"); //Force language to english
            message.Append(OutputA(this.G09, 1));
            message.Append(OutputN(this.F06, 1));
            message.Append(OutputN(this.G10, 1));
            message.Append(OutputN(this.G11, 2));
            message.Append(OutputD(this.G28, 7));
            message.Append(OutputD(this.G29, 6));
            message.Append(OutputAN(this.G30, 10));
            #endregion
            #region Procedure Explanation Segment
            // The repeating groups are copied unchanged, exactly as in ToString.
            foreach (ProcedureExplanations explanation in this._Explanations)
            {
                message.Append(OutputN(explanation.F07, 1));
                message.Append(OutputD(explanation.G12, 6));
                message.Append(OutputD(explanation.G13, 5));
                message.Append(OutputN(explanation.G14, 3));
                message.Append(OutputD(explanation.G15, 6));
                message.Append(OutputN(explanation.G16, 2));
                message.Append(OutputN(explanation.G17, 2));
            }
            #endregion
            #region Added Procedure Segment
            foreach (AddedProcedures addedprocedure in this._AddedProcedures)
            {
                message.Append(OutputAN(addedprocedure.G18, 7));
                message.Append(OutputAN(addedprocedure.G19, 5));
                message.Append(OutputD(addedprocedure.G20, 6));
                message.Append(OutputD(addedprocedure.G21, 5));
                message.Append(OutputN(addedprocedure.G22, 3));
                message.Append(OutputD(addedprocedure.G23, 6));
                message.Append(OutputN(addedprocedure.G24, 2));
                message.Append(OutputN(addedprocedure.G25, 2));
            }

            #endregion
            #region Note Segment
            foreach (Notes note in this._Notes)
            {
                message.Append(OutputAN(note.G26, 75));
            }
            #endregion

            // The length is measured after all replacements and written into the same offsets 28
            // to 31.
            int MessageLength = message.Length;
            message = message.Replace("****", OutputN(MessageLength, 4), 28, 4);

            return message.ToString();
        }

        #endregion

        #region Add, Remove and Set Methods

        /// <summary>
        /// Handles a field code that belongs to one of the child types. It grows the matching list
        /// so that a value can then be set at the given index, and reports through the out
        /// parameter the property's type (string if nothing is added).
        /// </summary>
        public override bool FieldCodeAdded(IndexedFieldDetail fieldDetail, out Type fieldDataType)
        {
            bool added = false;
            fieldDataType = typeof(string);

            // Looks for a public or non-public instance property on the explanation type whose
            // name equals the field code exactly. A null result skips this group.
            var explanationProperty = typeof(ProcedureExplanations).GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic).FirstOrDefault(c => c.Name == fieldDetail.FieldCode);
            if (explanationProperty != null && this.TransactionsPropertyExistIn(explanationProperty))
            {
                // An index other than -1 means "make sure an entry exists at this zero-based
                // position".
                if (fieldDetail.Index != -1)
                {
                    // Pads from the current count up to Index. For example, with 1 entry and Index
                    // 3, entries are added at positions 1, 2 and 3. If Count already exceeds
                    // Index, nothing is added and added stays false.
                    for (int i = this._Explanations.Count; i <= fieldDetail.Index; i++)
                    {
                        fieldDataType = explanationProperty.PropertyType;
                        // New explanations are numbered by position, so the entry at index 2 gets
                        // F07 = 3.
                        this._Explanations.Add(new ProcedureExplanations(this.A03, this.A04) { F07 = i + 1 });
                        added = true;
                    }
                }
                else
                {
                    // An index of -1 always appends a single new entry.
                    fieldDataType = explanationProperty.PropertyType;
                    this._Explanations.Add(new ProcedureExplanations(this.A03, this.A04));
                    added = true;
                }
            }

            // Repeats the same lookup for added procedures. If a code matched more than one child
            // type, each matching list would grow, and the last match would set fieldDataType.
            var addedProprerty = typeof(AddedProcedures).GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic).FirstOrDefault(c => c.Name == fieldDetail.FieldCode);
            if (addedProprerty != null && this.TransactionsPropertyExistIn(addedProprerty))
            {
                if (fieldDetail.Index != -1)
                {
                    for (int i = this._AddedProcedures.Count; i <= fieldDetail.Index; i++)
                    {
                        fieldDataType = addedProprerty.PropertyType;
                        // Added procedures are padded without numbering, because they are
                        // addressed by list position.
                        this._AddedProcedures.Add(new AddedProcedures(this.A03, this.A04));
                        added = true;
                    }
                }
                else
                {
                    fieldDataType = addedProprerty.PropertyType;
                    this._AddedProcedures.Add(new AddedProcedures(this.A03, this.A04));
                    added = true;
                }
            }

            // The same lookup for notes, the last of the three groups checked.
            var noteProperty = typeof(Notes).GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic).FirstOrDefault(c => c.Name == fieldDetail.FieldCode);
            if (noteProperty != null && this.TransactionsPropertyExistIn(noteProperty))
            {
                if (fieldDetail.Index != -1)
                {
                    for (int i = this._Notes.Count; i <= fieldDetail.Index; i++)
                    {
                        fieldDataType = noteProperty.PropertyType;
                        // Padded notes get G45 set to their 1-based position.
                        this._Notes.Add(new Notes(this.A03, this.A04) { G45 = i + 1 });
                        added = true;
                    }
                }
                else
                {
                    fieldDataType = noteProperty.PropertyType;
                    this._Notes.Add(new Notes(this.A03, this.A04));
                    added = true;
                }
            }

            // The counts are recomputed from the lists whether or not anything was added, so F06,
            // G10 and G11 always match the lists on return.
            this.F06 = this._Explanations.Count;
            this.G10 = this._AddedProcedures.Count;
            this.G11 = this._Notes.Count;
            // A07 is set to the full length of the rebuilt wire form, taken from ToString.
            this.A07 = this.ToString().Length;

            return added;
        }

        /// <summary>
        /// Adds an explanation and returns its line number as read after reordering. Returns that
        /// number, not a list index.
        /// </summary>
        public int AddExplanation(ProcedureExplanations procedureExplanation)
        {
            // The limit is checked before adding, so the eighth explanation throws and the list
            // keeps 7.
            if (this._Explanations.Count >= 7)
            {
                throw new MaximumLimitReachedException("Cannot add more than 7 procedure explanations");
            }

            this._Explanations.Add(procedureExplanation);
            // The list is reordered after each add or remove, before the count and length are
            // updated.
            this.OrderProcedureExplanations(this._Explanations);
            // Goes through the validating wrapper, so the new count is checked by the F06 rule.
            this.NumberofProcedures = this._Explanations.Count;
            this.SetMessageLength();

            return procedureExplanation.ProcedureLineNumber;
        }

        /// <summary>
        /// Removes the first entry equal to the argument. If none is found the list is unchanged,
        /// but it is still reordered and the count and length are reset.
        /// </summary>
        public void RemoveExplanation(ProcedureExplanations procedureExplanation)
        {
            this._Explanations.Remove(procedureExplanation);
            this.OrderProcedureExplanations(this._Explanations);
            this.NumberofProcedures = this._Explanations.Count;
            this.SetMessageLength();
        }

        /// <summary>
        /// Removes every explanation with this line number, so duplicates are all dropped. A number
        /// that is not present removes nothing.
        /// </summary>
        public void RemoveExplanation(int procedureLineNumber)
        {
            this._Explanations.RemoveAll(p => p.ProcedureLineNumber == procedureLineNumber);
            this.OrderProcedureExplanations(this._Explanations);
            this.NumberofProcedures = this._Explanations.Count;
            this.SetMessageLength();
        }

        /// <summary>
        /// Finds the first explanation with the given line number and throws
        /// ArgumentOutOfRangeException if none has it. All the line-number overloads below follow
        /// this pattern.
        /// </summary>
        public void SetProcedureLineNumber(int procedureLineNumber, int value)
        {
            var procedureExplanation = this._Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (procedureExplanation == null)
            {
                throw new ArgumentOutOfRangeException($"Procedure Explanation does not exist for Line Number: {procedureLineNumber}");
            }
            this.SetProcedureLineNumber(procedureExplanation, value);
        }

        public void SetProcedureLineNumber(ProcedureExplanations procedureExplanation, int value)
        {
            // The current line number is passed as the extra argument while the new value is
            // validated, and only then replaced.
            procedureExplanation.ProcedureLineNumber = ParseAndValidateN(value, FieldValidators.F07Validator, procedureExplanation.ProcedureLineNumber);
        }

        public void SetEligibleAmount(int procedureLineNumber, double value)
        {
            var procedureExplanation = this._Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (procedureExplanation == null)
            {
                throw new ArgumentOutOfRangeException($"Procedure Explanation does not exist for Line Number: {procedureLineNumber}");
            }
            this.SetEligibleAmount(procedureExplanation, value);
        }

        /// <summary>
        /// Validated with the G12 rule and stored on the explanation. The line number is passed
        /// along as in the other explanation setters.
        /// </summary>
        public void SetEligibleAmount(ProcedureExplanations procedureExplanation, double value)
        {
            procedureExplanation.EligibleAmount = ParseAndValidateD(value, FieldValidators.G12Validator, procedureExplanation.ProcedureLineNumber);
        }

        public void SetDeductibleAmount(int procedureLineNumber, double value)
        {
            var procedureExplanation = this._Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (procedureExplanation == null)
            {
                throw new ArgumentOutOfRangeException($"Procedure Explanation does not exist for Line Number: {procedureLineNumber}");
            }
            this.SetDeductibleAmount(procedureExplanation, value);
        }

        /// <summary>
        /// Validated with the G13 rule.
        /// </summary>
        public void SetDeductibleAmount(ProcedureExplanations procedureExplanation, double value)
        {
            procedureExplanation.DeductibleAmount = ParseAndValidateD(value, FieldValidators.G13Validator, procedureExplanation.ProcedureLineNumber);
        }

        public void SetEligiblePercentage(int procedureLineNumber, int value)
        {
            var procedureExplanation = this._Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (procedureExplanation == null)
            {
                throw new ArgumentOutOfRangeException($"Procedure Explanation does not exist for Line Number: {procedureLineNumber}");
            }
            this.SetEligiblePercentage(procedureExplanation, value);
        }

        /// <summary>
        /// Validated with the G14 rule.
        /// </summary>
        public void SetEligiblePercentage(ProcedureExplanations procedureExplanation, int value)
        {
            procedureExplanation.EligiblePercentage = ParseAndValidateN(value, FieldValidators.G14Validator, procedureExplanation.ProcedureLineNumber);
        }

        public void SetBenefitAmountfortheProcedure(int procedureLineNumber, double value)
        {
            var procedureExplanation = this._Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (procedureExplanation == null)
            {
                throw new ArgumentOutOfRangeException($"Procedure Explanation does not exist for Line Number: {procedureLineNumber}");
            }
            this.SetBenefitAmountfortheProcedure(procedureExplanation, value);
        }

        /// <summary>
        /// Validated with the G15 rule.
        /// </summary>
        public void SetBenefitAmountfortheProcedure(ProcedureExplanations procedureExplanation, double value)
        {
            procedureExplanation.BenefitAmountfortheProcedure = ParseAndValidateD(value, FieldValidators.G15Validator, procedureExplanation.ProcedureLineNumber);
        }

        public void SetExplanationNoteNumber1(int procedureLineNumber, int value)
        {
            var procedureExplanation = this._Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (procedureExplanation == null)
            {
                throw new ArgumentOutOfRangeException($"Procedure Explanation does not exist for Line Number: {procedureLineNumber}");
            }
            this.SetExplanationNoteNumber1(procedureExplanation, value);
        }

        /// <summary>
        /// Stores the validated note number, then checks it against the current notes.
        /// </summary>
        public void SetExplanationNoteNumber1(ProcedureExplanations procedureExplanation, int value)
        {
            procedureExplanation.ExplanationNoteNumber1 = ParseAndValidateN(value, FieldValidators.G16Validator, procedureExplanation.ProcedureLineNumber);

            // Compares the raw value with the note count. A number past the last note is still
            // stored, but an error with code 997 tagged G16 is added right away. A note added
            // later does not clear that error.
            if (this._Notes.Count < value)
            {
                this.AddValidationError(procedureExplanation.ProcedureLineNumber, 997, "G16", value.ToString());
            }
        }

        public void SetExplanationNoteNumber2(int procedureLineNumber, int value)
        {
            var procedureExplanation = this._Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);
            if (procedureExplanation == null)
            {
                throw new ArgumentOutOfRangeException($"Procedure Explanation does not exist for Line Number: {procedureLineNumber}");
            }
            this.SetExplanationNoteNumber2(procedureExplanation, value);
        }

        /// <summary>
        /// Same as the first note number, but the error is tagged G17.
        /// </summary>
        public void SetExplanationNoteNumber2(ProcedureExplanations procedureExplanation, int value)
        {
            procedureExplanation.ExplanationNoteNumber2 = ParseAndValidateN(value, FieldValidators.G17Validator, procedureExplanation.ProcedureLineNumber);

            if (this._Notes.Count < value)
            {
                this.AddValidationError(procedureExplanation.ProcedureLineNumber, 997, "G17", value.ToString());
            }
        }

        /// <summary>
        /// Adds a carrier-issued procedure and returns its zero-based position. That position is
        /// the index the index-based setters below expect.
        /// </summary>
        public int AddAddedProcedure(AddedProcedures addedProcedure)
        {
            // With 6 already present the call throws before adding, which matches the single digit
            // G10 is written in.
            if (this._AddedProcedures.Count >= 6)
            {
                throw new MaximumLimitReachedException("Cannot add more than 6 carrier issued procedures");
            }

            this._AddedProcedures.Add(addedProcedure);
            this.NumberofCarrierIssuedProcedureCodes = this._AddedProcedures.Count;
            this.SetMessageLength();

            // IndexOf returns the first equal entry, so adding the same object twice returns the
            // earlier position.
            return this._AddedProcedures.IndexOf(addedProcedure);
        }

        /// <summary>
        /// Removes the first equal entry, then resets G10 and the stored length. Later procedures
        /// move down one position, so indexes held by callers shift.
        /// </summary>
        public void RemoveAddedProcedure(AddedProcedures addedProcedure)
        {
            this._AddedProcedures.Remove(addedProcedure);
            this.NumberofCarrierIssuedProcedureCodes = this._AddedProcedures.Count;
            this.SetMessageLength();
        }

        /// <summary>
        /// Looks up by list position through GetAtIndex and throws ArgumentOutOfRangeException if
        /// that yields null. Every index-based overload below follows this pattern.
        /// </summary>
        public void SetReferencetoLineNumberoftheSubmittedProcedure(int index, string value)
        {
            var addedProcedure = this._AddedProcedures.GetAtIndex(index);
            if (addedProcedure == null)
            {
                throw new ArgumentOutOfRangeException($"Added Procedure does not exist for Index: {index}");
            }
            this.SetReferencetoLineNumberoftheSubmittedProcedure(addedProcedure, value);
        }

        public void SetReferencetoLineNumberoftheSubmittedProcedure(AddedProcedures addedProcedure, string value)
        {
            // Added-procedure setters validate without the extra line argument that explanation
            // setters pass.
            addedProcedure.ReferencetoLineNumberoftheSubmittedProcedure = ParseAndValidateAN(value, FieldValidators.G18Validator);
        }

        public void SetAdditionalProcedureCode(int index, string value)
        {
            var addedProcedure = this._AddedProcedures.GetAtIndex(index);
            if (addedProcedure == null)
            {
                throw new ArgumentOutOfRangeException($"Added Procedure does not exist for Index: {index}");
            }
            this.SetAdditionalProcedureCode(addedProcedure, value);
        }

        public void SetAdditionalProcedureCode(AddedProcedures addedProcedure, string value)
        {
            // Uses the V2 variant of the G19 validator, the same one LoadMessage uses.
            addedProcedure.AdditionalProcedureCode = ParseAndValidateAN(value, FieldValidators.G19V2Validator);
        }

        public void SetEligibleAmountfortheAdditionalProcedure(int index, double value)
        {
            var addedProcedure = this._AddedProcedures.GetAtIndex(index);
            if (addedProcedure == null)
            {
                throw new ArgumentOutOfRangeException($"Added Procedure does not exist for Index: {index}");
            }
            this.SetEligibleAmountfortheAdditionalProcedure(addedProcedure, value);
        }

        public void SetEligibleAmountfortheAdditionalProcedure(AddedProcedures addedProcedure, double value)
        {
            // Validated with the G20 rule and stored on the given procedure.
            addedProcedure.EligibleAmountfortheAdditionalProcedure = ParseAndValidateD(value, FieldValidators.G20Validator);
        }

        public void SetDeductiblefortheAdditionalProcedure(int index, double value)
        {
            var addedProcedure = this._AddedProcedures.GetAtIndex(index);
            if (addedProcedure == null)
            {
                throw new ArgumentOutOfRangeException($"Added Procedure does not exist for Index: {index}");
            }
            this.SetDeductiblefortheAdditionalProcedure(addedProcedure, value);
        }

        public void SetDeductiblefortheAdditionalProcedure(AddedProcedures addedProcedure, double value)
        {
            // Validated with the G21 rule.
            addedProcedure.DeductiblefortheAdditionalProcedure = ParseAndValidateD(value, FieldValidators.G21Validator);
        }

        public void SetEligiblePercentagefortheAdditionalProcedure(int index, int value)
        {
            var addedProcedure = this._AddedProcedures.GetAtIndex(index);
            if (addedProcedure == null)
            {
                throw new ArgumentOutOfRangeException($"Added Procedure does not exist for Index: {index}");
            }
            this.SetEligiblePercentagefortheAdditionalProcedure(addedProcedure, value);
        }

        public void SetEligiblePercentagefortheAdditionalProcedure(AddedProcedures addedProcedure, int value)
        {
            // Validated with the G22 rule.
            addedProcedure.EligiblePercentagefortheAdditionalProcedure = ParseAndValidateN(value, FieldValidators.G22Validator);
        }

        public void SetBenefitAmountfortheAdditionalProcedure(int index, double value)
        {
            var addedProcedure = this._AddedProcedures.GetAtIndex(index);
            if (addedProcedure == null)
            {
                throw new ArgumentOutOfRangeException($"Added Procedure does not exist for Index: {index}");
            }
            this.SetBenefitAmountfortheAdditionalProcedure(addedProcedure, value);
        }

        public void SetBenefitAmountfortheAdditionalProcedure(AddedProcedures addedProcedure, double value)
        {
            // Validated with the G23 rule.
            addedProcedure.BenefitAmountfortheAdditionalProcedure = ParseAndValidateD(value, FieldValidators.G23Validator);
        }

        public void SetExplanationNoteNumber1fortheAdditionalProcedure(int index, int value)
        {
            var addedProcedure = this._AddedProcedures.GetAtIndex(index);
            if (addedProcedure == null)
            {
                throw new ArgumentOutOfRangeException($"Added Procedure does not exist for Index: {index}");
            }
            this.SetExplanationNoteNumber1fortheAdditionalProcedure(addedProcedure, value);
        }

        public void SetExplanationNoteNumber1fortheAdditionalProcedure(AddedProcedures addedProcedure, int value)
        {
            // Stored after validation, then checked against the note count, as in the explanation
            // note setters.
            addedProcedure.ExplanationNoteNumber1fortheAdditionalProcedure = ParseAndValidateN(value, FieldValidators.G24Validator);

            if (this._Notes.Count < value)
            {
                this.AddValidationError(0, 997, "G24", value.ToString());
            }
        }

        public void SetExplanationNoteNumber2fortheAdditionalProcedure(int index, int value)
        {
            var addedProcedure = this._AddedProcedures.GetAtIndex(index);
            if (addedProcedure == null)
            {
                throw new ArgumentOutOfRangeException($"Added Procedure does not exist for Index: {index}");
            }
            this.SetExplanationNoteNumber2fortheAdditionalProcedure(addedProcedure, value);
        }

        public void SetExplanationNoteNumber2fortheAdditionalProcedure(AddedProcedures addedProcedure, int value)
        {
            // Same check for the second note number, tagged G25.
            addedProcedure.ExplanationNoteNumber2fortheAdditionalProcedure = ParseAndValidateN(value, FieldValidators.G25Validator);

            if (this._Notes.Count < value)
            {
                this.AddValidationError(0, 997, "G25", value.ToString());
            }
        }

        /// <summary>
        /// Adds a note line and returns its zero-based position. Other groups refer to notes by
        /// number, and Validate only checks those numbers against the count.
        /// </summary>
        public int AddNote(Notes note)
        {
            // A thirteenth note throws, which keeps the count within the two-digit G11 field.
            if (this._Notes.Count >= 12)
            {
                throw new MaximumLimitReachedException("Cannot add more than 12 notes");
            }

            this._Notes.Add(note);
            this.NumberofNoteLines = this._Notes.Count;
            this.SetMessageLength();

            return this._Notes.IndexOf(note);
        }

        /// <summary>
        /// Removes the note and resets G11 and the length. Note numbers already set on explanations
        /// or added procedures are not renumbered, so Validate reports any that now exceed the
        /// count.
        /// </summary>
        public void RemoveNote(Notes note)
        {
            this._Notes.Remove(note);
            this.NumberofNoteLines = this._Notes.Count;
            this.SetMessageLength();
        }

        /// <summary>
        /// Finds the note by list position and throws if GetAtIndex yields null.
        /// </summary>
        public void SetNoteText(int index, string value)
        {
            var note = this._Notes.GetAtIndex(index);
            if (note == null)
            {
                throw new ArgumentOutOfRangeException($"Note does not exist for Index: {index}");
            }
            this.SetNoteText(note, value);
        }

        public void SetNoteText(Notes note, string value)
        {
            // The text is validated with the G26 rule. ToString and the other output methods write
            // it at the fixed 75-character width.
            note.NoteText = ParseAndValidateAN(value, FieldValidators.G26Validator);
        }



        #endregion
    }
}
