/*
 * Reads, edits and writes one fixed-width text message. The message has a block of single fields,
 * then repeating rows of three kinds, then an optional whole nested message. LoadMessage walks a
 * payload by character offset and fills the single fields, then the three private row lists, whose
 * sizes come from F06, G10 and G11. ToString and GetDeIdentifiedVersion write the same layout back
 * out and patch the total length in at offset 28 last. The Add, Remove and Set methods edit rows
 * while keeping those counts and the stored length in step, and Validate checks that note numbers
 * referenced by rows exist.
 */
using CDAnetMessage;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text;

namespace CDAnetMessage.Version4
{
    /// <summary>
    /// Builds on CDAnetMessage for the ParseAndValidate*, Output* and AddValidationError helpers.
    /// Each wire field is kept in a property named by its code, and a friendly-named wrapper beside
    /// it runs the field's validator on assignment.
    /// </summary>
    public class ClaimEOB : CDAnetMessage
    {
        /// <summary>
        /// Rows are kept private so that callers go through AddExplanation and RemoveExplanation,
        /// which keep F06 equal to the row count. The public Explanations property only exposes a
        /// read-only wrapper.
        /// </summary>
        private List<ProcedureExplanations> _Explanations { get; set; } = new List<ProcedureExplanations>();
        /// <summary>
        /// The count of these rows is mirrored in G10, and AddAddedProcedure caps it at 6.
        /// </summary>
        private List<AddedProcedures> _AddedProcedures { get; set; } = new List<AddedProcedures>();
        /// <summary>
        /// The count of note lines is mirrored in G11, and AddNote caps it at 32. The note-number
        /// fields G16 and G17 in explanation rows, and G24 and G25 in added procedures, refer to
        /// these notes by number.
        /// </summary>
        private List<Notes> _Notes { get; set; } = new List<Notes>();

        /// <summary>
        /// Leaves every field at its default value. A11 and G27 therefore stay null until they are
        /// set or loaded, and the MailboxIndicator and LanguageoftheInsured getters index into
        /// them, so those getters must not be read before that.
        /// </summary>
        public ClaimEOB()
        {
        }

        /// <summary>
        /// The provider, office, carrier and sequence values go to the base constructor. The body
        /// then empties the explanation list and zeroes F06, so the row count and the list agree
        /// from the start.
        /// </summary>
        public ClaimEOB(string quatavioProviderNumber, string providerOfficeNumber, int carrierIdentificationNumber,
            int officeSequenceNumber, string prefix = "HD*")
            : base(quatavioProviderNumber, providerOfficeNumber, carrierIdentificationNumber, officeSequenceNumber, prefix)
        {
            _Explanations.Clear();
            F06 = 0;
        }

        /// <summary>
        /// These are fixed codes for this message type. ToString writes them at offsets 18 and 20,
        /// and LoadMessage and FieldCodeAdded pass them to every row constructor.
        /// </summary>
        public override string A03 { get { return "04"; } }
        public override string A04 { get { return "21"; } }

        /// <summary>
        /// Raw one-character field at offset 33, read and written through MailboxIndicator.
        /// </summary>
        public string A11 { get; private set; }

        /// <summary>
        /// Length: 1
        /// </summary>
        [IgnoreSetDefault]
        public MailboxIndicator MailboxIndicator
        {
            // Casts the first character straight to the enum, so the enum's underlying values are
            // character codes.
            get { return (MailboxIndicator)A11[0]; }
            // Converts the enum back to its character and validates it as a one-letter string. The
            // 0 sits in the argument slot that explanation rows fill with their line number.
            set { A11 = ParseAndValidateA(((char)value).ToString(), FieldValidators.A11Validator, 0); }
        }

        /// <summary>
        /// Raw value at offset 104, after G30 rather than near the other F fields; PayeeCode casts
        /// it to and from PayeeCodeV4.
        /// </summary>
        public int F01 { get; private set; }

        /// <summary>
        /// Length: 1
        /// </summary>
        [IgnoreSetDefault]
        public PayeeCodeV4 PayeeCode
        {
            get { return (PayeeCodeV4)F01; }
            set { F01 = ParseAndValidateN((int)value, FieldValidators.F01V4Validator); }
        }

        /// <summary>
        /// Number of explanation rows. LoadMessage reads exactly this many 65-character blocks, so
        /// this value must match the rows that ToString writes.
        /// </summary>
        public int F06 { get; private set; }

        /// <summary>
        /// Length: 1
        /// </summary>
        [IgnoreSetDefault]
        public int NumberofProceduresPerformed
        {
            get { return F06; }
            // The explanation Add and Remove methods update the count through this validating
            // setter.
            set { F06 = ParseAndValidateN(value, FieldValidators.F06OptionalValidator); }
        }

        /// <summary>
        /// Fourteen characters at offset 47. GetDeIdentifiedVersion writes X characters in its
        /// place.
        /// </summary>
        public string G01 { get; private set; }

        /// <summary>
        /// Length: 14
        /// </summary>
        [IgnoreSetDefault]
        public string TransactionReferenceNumber
        {
            get { return G01; }
            set { G01 = ParseAndValidateAN(value, FieldValidators.G01Validator); }
        }

        /// <summary>
        /// Date read from offset 61 and written by OutputQUATAVIODate in eight characters.
        /// </summary>
        public DateTime G03 { get; private set; }

        /// <summary>
        /// Length: 8
        /// </summary>
        [IgnoreSetDefault]
        public DateTime ExpectedPaymentDate
        {
            get { return G03; }
            set { G03 = ParseAndValidateQUATAVIODate(value, FieldValidators.G03Validator); }
        }

        /// <summary>
        /// Amount held in seven characters at offset 69.
        /// </summary>
        public double G04 { get; private set; }

        /// <summary>
        /// Length: 7
        /// </summary>
        [IgnoreSetDefault]
        public double TotalAmountofService
        {
            get { return G04; }
            set { G04 = ParseAndValidateD(value, FieldValidators.G04Validator); }
        }

        /// <summary>
        /// Number of added-procedure rows, one digit on the wire. Each row is 42 characters.
        /// </summary>
        public int G10 { get; private set; }

        /// <summary>
        /// Length: 1
        /// </summary>
        [IgnoreSetDefault]
        public int NumberofCarrierIssuedProcedureCodes
        {
            get { return G10; }
            set { G10 = ParseAndValidateN(value, FieldValidators.G10Validator); }
        }

        /// <summary>
        /// Number of note lines, two digits on the wire. Each note line is 79 characters.
        /// </summary>
        public int G11 { get; private set; }

        /// <summary>
        /// Length: 2
        /// </summary>
        [IgnoreSetDefault]
        public int NumberofNoteLines
        {
            get { return G11; }
            set { G11 = ParseAndValidateN(value, FieldValidators.G11V4Validator); }
        }

        /// <summary>
        /// One character at offset 76. GetDeIdentifiedVersion always writes "E" in its place.
        /// </summary>
        public string G27 { get; private set; }

        /// <summary>
        /// Length: 1
        /// </summary>
        [IgnoreSetDefault]
        public Language LanguageoftheInsured
        {
            // Casts the first character to Language, so G27 must have been set or loaded before
            // this getter is read.
            get { return (Language)G27[0]; }
            set { G27 = ParseAndValidateA(((char)value).ToString(), FieldValidators.G27V4Validator); }
        }

        /// <summary>
        /// Seven-character amount at offset 81.
        /// </summary>
        public double G28 { get; private set; }

        /// <summary>
        /// Length: 7
        /// </summary>
        [IgnoreSetDefault]
        public double TotalBenefitAmount
        {
            get { return G28; }
            set { G28 = ParseAndValidateD(value, FieldValidators.G28Validator); }
        }

        /// <summary>
        /// Six-character amount at offset 88.
        /// </summary>
        public double G29 { get; private set; }

        /// <summary>
        /// Length: 6
        /// </summary>
        [IgnoreSetDefault]
        public double Deductibleamountunallocated
        {
            get { return G29; }
            set { G29 = ParseAndValidateD(value, FieldValidators.G29Validator); }
        }

        /// <summary>
        /// Ten characters at offset 94, copied unchanged into the de-identified form.
        /// </summary>
        public string G30 { get; private set; }

        /// <summary>
        /// Length: 10
        /// </summary>
        [IgnoreSetDefault]
        public string TransactionValidationCode
        {
            get { return G30; }
            set { G30 = ParseAndValidateAN(value, FieldValidators.G30Validator); }
        }

        /// <summary>
        /// This amount is written with OutputDWithSign, unlike every other amount here, so it alone
        /// carries a sign on the wire.
        /// </summary>
        public double G33 { get; private set; }

        /// <summary>
        /// Length: 7
        /// </summary>
        [IgnoreSetDefault]
        public double PaymentAdjustmentAmount
        {
            get { return G33; }
            set { G33 = ParseAndValidateD(value, FieldValidators.G33Validator); }
        }

        /// <summary>
        /// Length in characters of the nested message. A value of zero means there is none, and
        /// every writer and Validate skips G40 when this is zero.
        /// </summary>
        public int G39 { get; private set; }

        /// <summary>
        /// Length: 4
        /// </summary>
        [IgnoreSetDefault]
        public int EmbeddedTransactionLength
        {
            get { return G39; }
            // Set by AddEmbeddedTransaction from the nested message's ToString length. It can also
            // be assigned here, but it must then equal that length or the offsets after it in a
            // reader will be wrong.
            set { G39 = ParseAndValidateN(value, FieldValidators.G39EOBValidator); }
        }

        /// <summary>
        /// Nested message parsed from the text after the note lines. It can stay null even when G39
        /// is non-zero, because a parse failure is swallowed. That is why every use checks both
        /// values.
        /// </summary>
        [IgnoreSetDefault]
        public CDAnetMessage G40 { get; private set; }

        /// <summary>
        /// The internal setter is used by AddEmbeddedTransaction, which also sets G39 and the outer
        /// length.
        /// </summary>
        [IgnoreSetDefault]
        public CDAnetMessage EmbeddedTransaction { get { return G40; } internal set { G40 = value; } }

        /// <summary>
        /// Two-digit value at offset 123, the last field before the rows start; FormID casts it to
        /// and from FormId.
        /// </summary>
        public int G42 { get; private set; }

        /// <summary>
        /// Length: 2
        /// </summary>
        [IgnoreSetDefault]
        public FormId FormID
        {
            get { return (FormId)G42; }
            set { G42 = ParseAndValidateN((int)value, FieldValidators.G42Validator); }
        }

        /// <summary>
        /// Seven-character amount at offset 112.
        /// </summary>
        public double G55 { get; private set; }

        /// <summary>
        /// Length: 7
        /// </summary>
        [IgnoreSetDefault]
        public double TotalPayable
        {
            get { return G55; }
            set { G55 = ParseAndValidateD(value, FieldValidators.G55Validator); }
        }

        /// <summary>
        /// Each get returns a new read-only wrapper over the live list. It reflects later Add and
        /// Remove calls, but it cannot add or remove rows itself. The row objects it returns can
        /// still be edited directly.
        /// </summary>
        [IgnoreSetDefault]
        public ReadOnlyCollection<ProcedureExplanations> Explanations { get { return _Explanations.AsReadOnly(); } }

        [IgnoreSetDefault]
        public ReadOnlyCollection<AddedProcedures> AddedProcedures { get { return _AddedProcedures.AsReadOnly(); } }

        [IgnoreSetDefault]
        public ReadOnlyCollection<Notes> Notes { get { return _Notes.AsReadOnly(); } }

        /// <summary>
        /// Offsets here must match the widths that ToString writes. Changing one field's width
        /// shifts every field after it, including the start of the row sections.
        /// </summary>
        public override void LoadMessage(string payload)
        {
            // The lists are emptied first, so loading a second payload into the same object
            // replaces rows instead of appending to them.
            _Explanations.Clear();
            _AddedProcedures.Clear();
            _Notes.Clear();

            // The base call deals with the leading part of the payload. This override parses from
            // offset 28 onward: 12 + 6 + 2 + 2 + 6 characters of A01 through A05 come before it.
            base.LoadMessage(payload);

            // A07 is the five-character total length that ToString patches in at offset 28. From
            // here on, fields are read in wire order, which differs from the declaration order of
            // the properties; for example, F01 comes after G30.
            A07 = ParseAndValidateN(payload, 28, FieldValidators.A07V4Validator);
            A11 = ParseAndValidateA(payload, 33, FieldValidators.A11Validator);
            B01 = ParseAndValidateAN(payload, 34, FieldValidators.B01Validator);
            B02 = ParseAndValidateAN(payload, 43, FieldValidators.B02Validator);
            G01 = ParseAndValidateAN(payload, 47, FieldValidators.G01Validator);
            G03 = ParseAndValidateQUATAVIODate(payload, 61, FieldValidators.G03Validator);
            G04 = ParseAndValidateD(payload, 69, FieldValidators.G04Validator);
            G27 = ParseAndValidateA(payload, 76, FieldValidators.G27V4Validator);
            F06 = ParseAndValidateN(payload, 77, FieldValidators.F06OptionalValidator);
            G10 = ParseAndValidateN(payload, 78, FieldValidators.G10Validator);
            G11 = ParseAndValidateN(payload, 79, FieldValidators.G11V4Validator);
            G28 = ParseAndValidateD(payload, 81, FieldValidators.G28Validator);
            G29 = ParseAndValidateD(payload, 88, FieldValidators.G29Validator);
            G30 = ParseAndValidateAN(payload, 94, FieldValidators.G30Validator);
            F01 = ParseAndValidateN(payload, 104, FieldValidators.F01V4Validator);
            G33 = ParseAndValidateD(payload, 105, FieldValidators.G33Validator);
            G55 = ParseAndValidateD(payload, 112, FieldValidators.G55Validator);
            G39 = ParseAndValidateN(payload, 119, FieldValidators.G39EOBValidator);
            G42 = ParseAndValidateN(payload, 123, FieldValidators.G42Validator);

            // 125 is the end of the fixed part, because G42 starts at 123 and is two characters
            // long. Example with F06=2, G10=1 and G11=3: the explanations start at 125 and 190,
            // the added procedure at 255, the notes at 297, 376 and 455, and any nested message at
            // 534.
            int nextIndex = 125;

            for(int f07 = 1; f07 <= F06; f07++)
            {
                // Relative offsets follow the 65-character block. The widths are F07 1, G12 6, G13
                // 5, G14 3, G15 6, G43 6, G56 5, G57 3, G58 6, G02 6, G59 5, G60 3, G61 6, G16 2
                // and G17 2.
                _Explanations.Add(new ProcedureExplanations(A03, A04)
                {
                    F07 = ParseAndValidateN(payload, nextIndex, FieldValidators.F07Validator, f07),
                    G12 = ParseAndValidateD(payload, nextIndex + 1, FieldValidators.G12Validator, f07),
                    G13 = ParseAndValidateD(payload, nextIndex + 7, FieldValidators.G13Validator, f07),
                    G14 = ParseAndValidateN(payload, nextIndex + 12, FieldValidators.G14Validator, f07),
                    G15 = ParseAndValidateD(payload, nextIndex + 15, FieldValidators.G15Validator, f07),
                    G43 = ParseAndValidateD(payload, nextIndex + 21, FieldValidators.G43Validator, f07),
                    G56 = ParseAndValidateD(payload, nextIndex + 27, FieldValidators.G56Validator, f07),
                    G57 = ParseAndValidateN(payload, nextIndex + 32, FieldValidators.G57Validator, f07),
                    G58 = ParseAndValidateD(payload, nextIndex + 35, FieldValidators.G58Validator, f07),
                    G02 = ParseAndValidateD(payload, nextIndex + 41, FieldValidators.G02V4Validator, f07),
                    G59 = ParseAndValidateD(payload, nextIndex + 47, FieldValidators.G59Validator, f07),
                    G60 = ParseAndValidateN(payload, nextIndex + 52, FieldValidators.G60Validator, f07),
                    G61 = ParseAndValidateD(payload, nextIndex + 55, FieldValidators.G61Validator, f07),
                    G16 = ParseAndValidateN(payload, nextIndex + 61, FieldValidators.G16Validator, f07),
                    G17 = ParseAndValidateN(payload, nextIndex + 63, FieldValidators.G17Validator, f07)
                });
                // This step must equal the sum of the widths above. The following loops rely on
                // nextIndex landing exactly on the start of the next section.
                nextIndex += 65;
            }

            // Added-procedure fields are validated without a line-number argument, unlike
            // explanation fields. The widths are G18 7, G19 5, G20 6, G44 6, G21 5, G22 3, G23 6,
            // G24 2 and G25 2, which total 42.
            for(int g21 = 1; g21 <= G10; g21++)
            {
                _AddedProcedures.Add(new AddedProcedures(A03, A04)
                {
                    G18 = ParseAndValidateAN(payload, nextIndex, FieldValidators.G18Validator),
                    G19 = ParseAndValidateAN(payload, nextIndex + 7, FieldValidators.G19V4Validator),
                    G20 = ParseAndValidateD(payload, nextIndex + 12, FieldValidators.G20Validator),
                    G44 = ParseAndValidateD(payload, nextIndex + 18, FieldValidators.G44Validator),
                    G21 = ParseAndValidateD(payload, nextIndex + 24, FieldValidators.G21Validator),
                    G22 = ParseAndValidateN(payload, nextIndex + 29, FieldValidators.G22Validator),
                    G23 = ParseAndValidateD(payload, nextIndex + 32, FieldValidators.G23Validator),
                    G24 = ParseAndValidateN(payload, nextIndex + 38, FieldValidators.G24Validator),
                    G25 = ParseAndValidateN(payload, nextIndex + 40, FieldValidators.G25Validator)
                });
                nextIndex += 42;
            }

            // Each note line is G41 (1 character), G45 (3 characters) and G26 text (75
            // characters).
            for(int g45 = 1; g45 <= G11; g45++)
            {
                _Notes.Add(new Notes(A03, A04)
                {
                    G41 = ParseAndValidateN(payload, nextIndex, FieldValidators.G41Validator),
                    G45 = ParseAndValidateN(payload, nextIndex + 1, FieldValidators.G45Validator),
                    G26 = ParseAndValidateAN(payload, nextIndex + 4, FieldValidators.G26Validator)
                });
                // 1 + 3 + 75 = 79. After the last note, nextIndex is where a nested message would
                // begin.
                nextIndex += 79;
            }

            // The remaining text is treated as a nested message only when G39 is non-zero. Any
            // characters left over when G39 is zero are ignored.
            if(G39 != 0)
            {
                // An exception from a short payload or from parsing the nested text is caught, and
                // no error is recorded for it here. If the exception comes before the assignment,
                // G40 keeps its previous value, which is null on a fresh object.
                try
                {
                    // Takes exactly G39 characters, so any text beyond that is ignored. A payload
                    // shorter than nextIndex + G39 makes Substring throw
                    // ArgumentOutOfRangeException, which the catch below absorbs.
                    string embeddedTransaction = payload.Substring(nextIndex, G39);
                    // The base helper returns the nested text as its own message object. Its
                    // validation errors are then copied onto this message with their original line
                    // numbers, codes and values.
                    G40 = GetCDAnetMessageFromPayload(embeddedTransaction);

                    // Copy all errors from embedded transaction.
                    foreach(var error in G40.ValidationErrors)
                        AddValidationError(error.F07, error.G08, error.FieldCode, error.FieldValue);
                }
                catch(Exception)
                {
                    // Could not get embedded transaction.
                }
            }
        }

        /// <summary>
        /// Runs the base checks, then compares note references with the number of note lines, then
        /// copies the nested message's errors again.
        /// </summary>
        public override void Validate()
        {
            base.Validate();

            // Make sure notes exist for explanation note lines.
            foreach(var p in _Explanations)
            {
                // A reference is accepted when it does not exceed the note count. It is compared
                // with the count, not with the actual G45 numbers. Example: with 3 notes, an
                // ExplanationNoteNumber1 of 4 adds error 997 on G16 for that line with value "4",
                // while 0 never raises an error.
                if(_Notes.Count < p.ExplanationNoteNumber1)
                    AddValidationError(p.ProcedureLineNumber, 997, "G16", p.ExplanationNoteNumber1.ToString());

                if(_Notes.Count < p.ExplanationNoteNumber2)
                    AddValidationError(p.ProcedureLineNumber, 997, "G17", p.ExplanationNoteNumber2.ToString());
            }

            // Make sure notes exist for carrier added procedure note lines.
            foreach(var p in _AddedProcedures)
            {
                // No line number is read from added procedures anywhere in this class, so these
                // errors use 0 in the line slot.
                if(_Notes.Count < p.ExplanationNoteNumber1fortheAdditionalProcedure)
                    AddValidationError(0, 997, "G24", p.ExplanationNoteNumber1fortheAdditionalProcedure.ToString());

                if(_Notes.Count < p.ExplanationNoteNumber2fortheAdditionalProcedure)
                    AddValidationError(0, 997, "G25", p.ExplanationNoteNumber2fortheAdditionalProcedure.ToString());
            }

            // Both conditions are needed, because G39 can be non-zero while G40 stayed null after
            // a failed parse.
            if(G39 != 0 && G40 != null)
                foreach(var error in G40.ValidationErrors)
                    AddValidationError(error.F07, error.G08, error.FieldCode, error.FieldValue);
        }

        /// <summary>
        /// Writes the wire form in the same order and widths that LoadMessage reads. The length
        /// field starts as a placeholder because the total is only known after every section has
        /// been appended, including the nested message.
        /// </summary>
        public override string ToString()
        {
            StringBuilder message = new StringBuilder();

            message.Append(OutputAN(A01, 12));
            message.Append(OutputN(A02, 6));
            message.Append(OutputAN(A03, 2));
            message.Append(OutputAN(A04, 2));
            message.Append(OutputN(A05, 6));
            // Five-character placeholder at offset 28, which is replaced once the whole message is
            // built.
            message.Append(OutputTempMsgLength("*****", 5));
            // From here on, the order differs from the order in which the properties are declared.
            // It must follow LoadMessage's offsets exactly: for example, F06, G10 and G11 come
            // right after G27.
            message.Append(OutputA(A11, 1));
            message.Append(OutputAN(B01, 9));
            message.Append(OutputAN(B02, 4));
            message.Append(OutputAN(G01, 14));
            message.Append(OutputQUATAVIODate(G03, 8));
            message.Append(OutputD(G04, 7));
            message.Append(OutputA(G27, 1));
            message.Append(OutputN(F06, 1));
            message.Append(OutputN(G10, 1));
            message.Append(OutputN(G11, 2));
            message.Append(OutputD(G28, 7));
            message.Append(OutputD(G29, 6));
            message.Append(OutputAN(G30, 10));
            message.Append(OutputN(F01, 1));
            // The only amount written with a sign; the others use OutputD.
            message.Append(OutputDWithSign(G33, 7));
            message.Append(OutputD(G55, 7));
            message.Append(OutputN(G39, 4));
            message.Append(OutputN(G42, 2));

            // Rows are written in list order with no count check. F06, G10 and G11 above must
            // agree with the list sizes, or LoadMessage would misread the result.
            foreach(var explanation in _Explanations)
            {
                message.Append(OutputN(explanation.F07, 1));
                message.Append(OutputD(explanation.G12, 6));
                message.Append(OutputD(explanation.G13, 5));
                message.Append(OutputN(explanation.G14, 3));
                message.Append(OutputD(explanation.G15, 6));
                message.Append(OutputD(explanation.G43, 6));
                message.Append(OutputD(explanation.G56, 5));
                message.Append(OutputN(explanation.G57, 3));
                message.Append(OutputD(explanation.G58, 6));
                message.Append(OutputD(explanation.G02, 6));
                message.Append(OutputD(explanation.G59, 5));
                message.Append(OutputN(explanation.G60, 3));
                message.Append(OutputD(explanation.G61, 6));
                message.Append(OutputN(explanation.G16, 2));
                message.Append(OutputN(explanation.G17, 2));
            }

            foreach(var addedproc in _AddedProcedures)
            {
                message.Append(OutputAN(addedproc.G18, 7));
                message.Append(OutputAN(addedproc.G19, 5));
                message.Append(OutputD(addedproc.G20, 6));
                message.Append(OutputD(addedproc.G44, 6));
                message.Append(OutputD(addedproc.G21, 5));
                message.Append(OutputN(addedproc.G22, 3));
                message.Append(OutputD(addedproc.G23, 6));
                message.Append(OutputN(addedproc.G24, 2));
                message.Append(OutputN(addedproc.G25, 2));
            }

            foreach(var note in _Notes)
            {
                message.Append(OutputN(note.G41, 1));
                message.Append(OutputN(note.G45, 3));
                message.Append(OutputAN(note.G26, 75));
            }

            // The nested message is appended as its full ToString output, so its length has to
            // equal G39. AddEmbeddedTransaction sets G39 from that same text.
            if(G39 != 0 && G40 != null)
                message.Append(G40.ToString());

            int messageLength = message.Length;
            // Limiting Replace to the five characters at offset 28 leaves untouched any "*****"
            // that appears in note text or in the nested message. Example: with no rows and no
            // nested message, the length is 125, and OutputN(125, 5) is written there.
            message.Replace("*****", OutputN(messageLength, 5), 28, 5); // Set message length

            return message.ToString();
        }

        /// <summary>
        /// Gets the message in a readable format.
        /// </summary>
        /// <param name="language">English or French.</param>
        /// <param name="includeHeaderFooter">Include header and footer of parsed transaction.</param>
        /// <returns>Parsed version</returns>
        public override string GetParsedVersion(Language language, bool includeHeaderFooter = true)
        {
            // Builds a readable listing by prefixing each value with its CodeDictionary label in
            // the chosen language. It walks the same fields and rows as ToString, but the result
            // is not meant to be parsed back.
            StringBuilder result = new StringBuilder();

            if (includeHeaderFooter)
                result.Append(CodeDictionary.GetParsedVersionHeader(language));

            result.Append(CodeDictionary.GetParsingInfo("A01", language) + OutputAN(A01, 12));
            result.Append(CodeDictionary.GetParsingInfo("A02", language) + OutputN(A02, 6));
            result.Append(CodeDictionary.GetParsingInfo("A03", language) + OutputAN(A03, 2));
            result.Append(CodeDictionary.GetParsingInfo("A04", language) + OutputAN(A04, 2));
            result.Append(CodeDictionary.GetParsingInfo("A05", language) + OutputN(A05, 6));
            // Shows the stored A07, unlike ToString, which recomputes the length. The value is
            // whatever A07 currently holds.
            result.Append(CodeDictionary.GetParsingInfo("A07", language) + OutputN(A07, 5));
            result.Append(CodeDictionary.GetParsingInfo("A11", language) + OutputA(A11, 1));
            result.Append(CodeDictionary.GetParsingInfo("B01", language) + OutputAN(B01, 9));
            result.Append(CodeDictionary.GetParsingInfo("B02", language) + OutputAN(B02, 4));
            result.Append(CodeDictionary.GetParsingInfo("G01", language) + OutputAN(G01, 14));
            // The extra true argument is passed only in this readable form; ToString calls the
            // same helpers without it.
            result.Append(CodeDictionary.GetParsingInfo("G03", language) + OutputQUATAVIODate(G03, 8, true));
            result.Append(CodeDictionary.GetParsingInfo("G04", language) + OutputD(G04, 7, true));
            result.Append(CodeDictionary.GetParsingInfo("G27", language) + OutputA(G27, 1));
            result.Append(CodeDictionary.GetParsingInfo("F06", language) + OutputN(F06, 1));
            result.Append(CodeDictionary.GetParsingInfo("G10", language) + OutputN(G10, 1));
            result.Append(CodeDictionary.GetParsingInfo("G11", language) + OutputN(G11, 2));
            result.Append(CodeDictionary.GetParsingInfo("G28", language) + OutputD(G28, 7, true));
            result.Append(CodeDictionary.GetParsingInfo("G29", language) + OutputD(G29, 6, true));
            result.Append(CodeDictionary.GetParsingInfo("G30", language) + OutputAN(G30, 10));
            result.Append(CodeDictionary.GetParsingInfo("F01", language) + OutputN(F01, 1));
            result.Append(CodeDictionary.GetParsingInfo("G33", language) + OutputDWithSign(G33, 7, true));
            result.Append(CodeDictionary.GetParsingInfo("G55", language) + OutputD(G55, 7, true));
            result.Append(CodeDictionary.GetParsingInfo("G39", language) + OutputN(G39, 4));
            result.Append(CodeDictionary.GetParsingInfo("G42", language) + OutputN(G42, 2));

            foreach (var explanation in _Explanations)
            {
                result.Append(CodeDictionary.GetParsingInfo("F07", language) + OutputN(explanation.F07, 1));
                result.Append(CodeDictionary.GetParsingInfo("G12", language) + OutputD(explanation.G12, 6, true));
                result.Append(CodeDictionary.GetParsingInfo("G13", language) + OutputD(explanation.G13, 5, true));
                result.Append(CodeDictionary.GetParsingInfo("G14", language) + OutputN(explanation.G14, 3));
                result.Append(CodeDictionary.GetParsingInfo("G15", language) + OutputD(explanation.G15, 6, true));
                result.Append(CodeDictionary.GetParsingInfo("G43", language) + OutputD(explanation.G43, 6, true));
                result.Append(CodeDictionary.GetParsingInfo("G56", language) + OutputD(explanation.G56, 5, true));
                result.Append(CodeDictionary.GetParsingInfo("G57", language) + OutputN(explanation.G57, 3));
                result.Append(CodeDictionary.GetParsingInfo("G58", language) + OutputD(explanation.G58, 6, true));
                // G02 is the only label looked up with a third argument, "G02V4".
                result.Append(CodeDictionary.GetParsingInfo("G02", language, "G02V4") + OutputD(explanation.G02, 6, true));
                result.Append(CodeDictionary.GetParsingInfo("G59", language) + OutputD(explanation.G59, 5, true));
                result.Append(CodeDictionary.GetParsingInfo("G60", language) + OutputN(explanation.G60, 3));
                result.Append(CodeDictionary.GetParsingInfo("G61", language) + OutputD(explanation.G61, 6, true));
                result.Append(CodeDictionary.GetParsingInfo("G16", language) + OutputN(explanation.G16, 2));
                result.Append(CodeDictionary.GetParsingInfo("G17", language) + OutputN(explanation.G17, 2));
            }

            foreach (var addedproc in _AddedProcedures)
            {
                result.Append(CodeDictionary.GetParsingInfo("G18", language) + OutputAN(addedproc.G18, 7));
                result.Append(CodeDictionary.GetParsingInfo("G19", language) + OutputAN(addedproc.G19, 5));
                result.Append(CodeDictionary.GetParsingInfo("G20", language) + OutputD(addedproc.G20, 6, true));
                result.Append(CodeDictionary.GetParsingInfo("G44", language) + OutputD(addedproc.G44, 6, true));
                result.Append(CodeDictionary.GetParsingInfo("G21", language) + OutputD(addedproc.G21, 5, true));
                result.Append(CodeDictionary.GetParsingInfo("G22", language) + OutputN(addedproc.G22, 3));
                result.Append(CodeDictionary.GetParsingInfo("G23", language) + OutputD(addedproc.G23, 6, true));
                result.Append(CodeDictionary.GetParsingInfo("G24", language) + OutputN(addedproc.G24, 2));
                result.Append(CodeDictionary.GetParsingInfo("G25", language) + OutputN(addedproc.G25, 2));
            }

            foreach (var note in _Notes)
            {
                result.Append(CodeDictionary.GetParsingInfo("G41", language) + OutputN(note.G41, 1));
                result.Append(CodeDictionary.GetParsingInfo("G45", language) + OutputN(note.G45, 3));
                result.Append(CodeDictionary.GetParsingInfo("G26", language) + OutputAN(note.G26, 75));
            }

            // The nested message is rendered without its own header and footer and is wrapped in
            // the embedded-section markers instead.
            if (G39 != 0 && G40 != null)
            {
                result.Append(CodeDictionary.GetEmbeddedEobHeader(language));
                result.Append(G40.GetParsedVersion(language, false));
                result.Append(CodeDictionary.GetEmbeddedEobFooter(language));
            }

            if (includeHeaderFooter)
                result.Append(CodeDictionary.GetParsedVersionFooter(language));

            return result.ToString();
        }

        /// <summary>
        /// Gets the de-identified version of this message
        /// </summary>
        /// <returns>De-identified version</returns>
        public override string GetDeIdentifiedVersion()
        {
            // Writes the same layout as ToString with some values replaced. A02 becomes "000001",
            // G01 becomes fourteen X characters, G03 goes through DeIdentifyDay, and G27 becomes
            // "E". The fixed replacements keep the widths of A02, G01 and G27 (6, 14 and 1), so
            // the later offsets still line up with LoadMessage. All other fields, including note
            // text, are copied as ToString writes them.
            StringBuilder message = new StringBuilder();

            message.Append(OutputAN(A01, 12));
            message.Append("000001");
            message.Append(OutputAN(A03, 2));
            message.Append(OutputAN(A04, 2));
            message.Append(OutputN(A05, 6));
            message.Append(OutputTempMsgLength("*****", 5));
            message.Append(OutputA(A11, 1));
            message.Append(OutputAN(B01, 9));
            message.Append(OutputAN(B02, 4));
            message.Append(new string('X', 14));
            // DeIdentifyDay must produce eight characters to take G03's place without shifting G04
            // and everything after it.
            message.Append(G03.DeIdentifyDay());
            message.Append(OutputD(G04, 7));
            message.Append("E");
            message.Append(OutputN(F06, 1));
            message.Append(OutputN(G10, 1));
            message.Append(OutputN(G11, 2));
            message.Append(OutputD(G28, 7));
            message.Append(OutputD(G29, 6));
            message.Append(OutputAN(G30, 10));
            message.Append(OutputN(F01, 1));
            message.Append(OutputDWithSign(G33, 7));
            message.Append(OutputD(G55, 7));
            message.Append(OutputN(G39, 4));
            message.Append(OutputN(G42, 2));

            foreach (var explanation in _Explanations)
            {
                message.Append(OutputN(explanation.F07, 1));
                message.Append(OutputD(explanation.G12, 6));
                message.Append(OutputD(explanation.G13, 5));
                message.Append(OutputN(explanation.G14, 3));
                message.Append(OutputD(explanation.G15, 6));
                message.Append(OutputD(explanation.G43, 6));
                message.Append(OutputD(explanation.G56, 5));
                message.Append(OutputN(explanation.G57, 3));
                message.Append(OutputD(explanation.G58, 6));
                message.Append(OutputD(explanation.G02, 6));
                message.Append(OutputD(explanation.G59, 5));
                message.Append(OutputN(explanation.G60, 3));
                message.Append(OutputD(explanation.G61, 6));
                message.Append(OutputN(explanation.G16, 2));
                message.Append(OutputN(explanation.G17, 2));
            }

            foreach (var addedproc in _AddedProcedures)
            {
                message.Append(OutputAN(addedproc.G18, 7));
                message.Append(OutputAN(addedproc.G19, 5));
                message.Append(OutputD(addedproc.G20, 6));
                message.Append(OutputD(addedproc.G44, 6));
                message.Append(OutputD(addedproc.G21, 5));
                message.Append(OutputN(addedproc.G22, 3));
                message.Append(OutputD(addedproc.G23, 6));
                message.Append(OutputN(addedproc.G24, 2));
                message.Append(OutputN(addedproc.G25, 2));
            }

            foreach (var note in _Notes)
            {
                message.Append(OutputN(note.G41, 1));
                message.Append(OutputN(note.G45, 3));
                message.Append(OutputAN(note.G26, 75));
            }

            // The embedded reply is written in its own de-identified form.
            if (G39 != 0 && G40 != null)
                message.Append(G40.GetDeIdentifiedVersion());

            int messageLength = message.Length;
            // The length is measured on the de-identified text, including the nested message's
            // de-identified form, so it can differ from what ToString would write.
            message.Replace("*****", OutputN(messageLength, 5), 28, 5); // Set message length

            return message.ToString();
        }

        /// <summary>
        /// Ensures a row exists for a field addressed by code. It looks for a property named
        /// fieldDetail.FieldCode on each row type and grows that type's list if
        /// TransactionsPropertyExistIn accepts it. The three searches are independent, so a code
        /// declared on more than one row type grows every matching list. fieldDataType ends as the
        /// last match's type, or string when nothing matched. Afterwards, the counts and A07 are
        /// recomputed from the lists.
        /// </summary>
        public override bool FieldCodeAdded(IndexedFieldDetail fieldDetail, out Type fieldDataType)
        {
            bool fieldCodeAdded = false;
            fieldDataType = typeof(string);

            PropertyInfo property = typeof(ProcedureExplanations).GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(c =>
                c.Name == fieldDetail.FieldCode);

            if (property != null && TransactionsPropertyExistIn(property))
            {
                // With an index, the list is grown until it has Index+1 rows, and each new
                // explanation gets F07 = its position + 1. Example: with 1 existing row, Index 2
                // adds rows with F07 2 and 3. If the row already exists, the loop does not run and
                // this type adds nothing.
                if (fieldDetail.Index != -1)
                {
                    for (int i = _Explanations.Count; i <= fieldDetail.Index; i++)
                    {
                        fieldDataType = property.PropertyType;
                        _Explanations.Add(new ProcedureExplanations(A03, A04) { F07 = i + 1 });
                        fieldCodeAdded = true;
                    }
                }
                else
                {
                    // Index -1 appends one row, whatever the list already holds, and leaves F07
                    // unset.
                    fieldDataType = property.PropertyType;
                    _Explanations.Add(new ProcedureExplanations(A03, A04));
                    fieldCodeAdded = true;
                }
            }

            property = typeof(AddedProcedures).GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(c =>
                c.Name == fieldDetail.FieldCode);

            if (property != null && TransactionsPropertyExistIn(property))
            {
                if (fieldDetail.Index != -1)
                {
                    for (int i = _AddedProcedures.Count; i <= fieldDetail.Index; i++)
                    {
                        fieldDataType = property.PropertyType;
                        // New added-procedure rows get no numbering field, unlike the other two
                        // types.
                        _AddedProcedures.Add(new AddedProcedures(A03, A04));
                        fieldCodeAdded = true;
                    }
                }
                else
                {
                    fieldDataType = property.PropertyType;
                    _AddedProcedures.Add(new AddedProcedures(A03, A04));
                    fieldCodeAdded = true;
                }
            }

            property = typeof(Notes).GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(c =>
                c.Name == fieldDetail.FieldCode);

            if (property != null && TransactionsPropertyExistIn(property))
            {
                if (fieldDetail.Index != -1)
                {
                    for (int i = _Notes.Count; i <= fieldDetail.Index; i++)
                    {
                        fieldDataType = property.PropertyType;
                        // New notes are numbered through G45, the same way explanations are
                        // numbered through F07.
                        _Notes.Add(new Notes(A03, A04) { G45 = i + 1 });
                        fieldCodeAdded = true;
                    }
                }
                else
                {
                    fieldDataType = property.PropertyType;
                    _Notes.Add(new Notes(A03, A04));
                    fieldCodeAdded = true;
                }
            }

            // The counts are assigned straight to the backing properties, without the validating
            // setters that the Add and Remove methods use.
            F06 = _Explanations.Count;
            G10 = _AddedProcedures.Count;
            G11 = _Notes.Count;
            // A07 becomes the full ToString length, the same value that ToString itself writes at
            // offset 28.
            A07 = ToString().Length;

            return fieldCodeAdded;
        }

        public override object GetProperty(string fieldCode)
        {
            // Field codes that IndexedFieldDetail marks as belonging to the nested message are
            // read from G40 by reflection. The result is null when no nested message is held.
            // Every other code goes to the base lookup.
            if (IndexedFieldDetail.GetIndexedFieldDetails(fieldCode).IsEmbeddedEobField)
            {
                if (G40 == null)
                    return null;

                return ReflectionHelper.GetProperty(G40, fieldCode);
            }

            return base.GetProperty(fieldCode);
        }

        public override bool SetProperty(string fieldCode, object value)
        {
            // Writes to the nested message's fields the same way GetProperty reads them. It
            // returns false when G40 is null.
            if (IndexedFieldDetail.GetIndexedFieldDetails(fieldCode).IsEmbeddedEobField)
            {
                if (G40 == null)
                    return false;

                return ReflectionHelper.SetProperty(G40, fieldCode, value);
            }

            return base.SetProperty(fieldCode, value);
        }

        /// <summary>
        /// F07: Number of Procedure Explanation Lines
        /// </summary>
        /// <param name="procedureExplanation"></param>
        /// <returns></returns>
        public int AddExplanation(ProcedureExplanations procedureExplanation)
        {
            // An eighth row throws MaximumLimitReachedException before the list changes. After the
            // add, OrderProcedureExplanations runs, F06 is updated through its validating setter,
            // and the length is refreshed. The returned line number is read after ordering, so it
            // reflects any change that the ordering call made.
            if (_Explanations.Count >= 7)
                throw new MaximumLimitReachedException("Cannot add more than 7 procedure explanations");

            _Explanations.Add(procedureExplanation);
            OrderProcedureExplanations(_Explanations);
            NumberofProceduresPerformed = _Explanations.Count;
            SetMessageLength();
            return procedureExplanation.ProcedureLineNumber;
        }

        public void RemoveExplanation(ProcedureExplanations procedureExplanation)
        {
            // Remove changes nothing when the row is absent. The ordering, the count update and
            // the length refresh still run in that case.
            _Explanations.Remove(procedureExplanation);
            OrderProcedureExplanations(_Explanations);
            NumberofProceduresPerformed = _Explanations.Count;
            SetMessageLength();
        }

        public void RemoveExplanation(int procedureLineNumber)
        {
            // Removes every row with that line number, which may be none or several, and then
            // refreshes in the same way.
            _Explanations.RemoveAll(p => p.ProcedureLineNumber == procedureLineNumber);
            OrderProcedureExplanations(_Explanations);
            NumberofProceduresPerformed = _Explanations.Count;
            SetMessageLength();
        }

        /// <summary>
        /// Every setter keyed by line number below follows this pattern. It finds the first row
        /// whose ProcedureLineNumber matches and throws ArgumentOutOfRangeException when there is
        /// none. It then calls the row overload, which validates the value with that field's
        /// validator and passes the row's line number along.
        /// </summary>
        public void SetProcedureLineNumber(int procedureLineNumber, int value)
        {
            var explanation = _Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);

            if (explanation == null)
                throw new ArgumentOutOfRangeException($"Procedure Explanation does not exist for Line Number: {procedureLineNumber}");

            SetProcedureLineNumber(explanation, value);
        }
        public void SetProcedureLineNumber(ProcedureExplanations procedureExplanation, int value)
        {
            // The row's current line number, not the new value, goes with the validation. The list
            // is not reordered after the change.
            procedureExplanation.ProcedureLineNumber = ParseAndValidateN(value, FieldValidators.F07Validator, procedureExplanation.ProcedureLineNumber);
        }

        public void SetEligibleAmount(int procedureLineNumber, double value)
        {
            var explanation = _Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);

            if (explanation == null)
                throw new ArgumentOutOfRangeException($"Procedure Explanation does not exist for Line Number: {procedureLineNumber}");

            SetEligibleAmount(explanation, value);
        }
        public void SetEligibleAmount(ProcedureExplanations procedureExplanation, double value)
        {
            // The validated value replaces G12 on the row. ToString picks it up on the next call,
            // and the stored length is not refreshed here.
            procedureExplanation.EligibleAmount = ParseAndValidateD(value, FieldValidators.G12Validator, procedureExplanation.ProcedureLineNumber);
        }

        public void SetDeductibleAmount(int procedureLineNumber, double value)
        {
            var explanation = _Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);

            if (explanation == null)
                throw new ArgumentOutOfRangeException($"Procedure Explanation does not exist for Line Number: {procedureLineNumber}");

            SetDeductibleAmount(explanation, value);
        }
        public void SetDeductibleAmount(ProcedureExplanations procedureExplanation, double value)
        {
            procedureExplanation.DeductibleAmount = ParseAndValidateD(value, FieldValidators.G13Validator, procedureExplanation.ProcedureLineNumber);
        }

        public void SetEligiblePercentage(int procedureLineNumber, int value)
        {
            var explanation = _Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);

            if (explanation == null)
                throw new ArgumentOutOfRangeException($"Procedure Explanation does not exist for Line Number: {procedureLineNumber}");

            SetEligiblePercentage(explanation, value);
        }
        public void SetEligiblePercentage(ProcedureExplanations procedureExplanation, int value)
        {
            procedureExplanation.EligiblePercentage = ParseAndValidateN(value, FieldValidators.G14Validator, procedureExplanation.ProcedureLineNumber);
        }

        public void SetBenefitAmountfortheProcedure(int procedureLineNumber, double value)
        {
            var explanation = _Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);

            if (explanation == null)
                throw new ArgumentOutOfRangeException($"Procedure Explanation does not exist for Line Number: {procedureLineNumber}");

            SetBenefitAmountfortheProcedure(explanation, value);
        }
        public void SetBenefitAmountfortheProcedure(ProcedureExplanations procedureExplanation, double value)
        {
            // The validated value replaces G15, the row's benefit amount. The message totals G28
            // and G55 are not recalculated from the rows.
            procedureExplanation.BenefitAmountfortheProcedure = ParseAndValidateD(value, FieldValidators.G15Validator, procedureExplanation.ProcedureLineNumber);
        }

        public void SetEligibleAmountforLabProcedureCode1(int procedureLineNumber, double value)
        {
            var explanation = _Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);

            if (explanation == null)
                throw new ArgumentOutOfRangeException($"Procedure Explanation does not exist for Line Number: {procedureLineNumber}");

            SetEligibleAmountforLabProcedureCode1(explanation, value);
        }
        public void SetEligibleAmountforLabProcedureCode1(ProcedureExplanations procedureExplanation, double value)
        {
            procedureExplanation.EligibleAmountforLabProcedureCode1 = ParseAndValidateD(value, FieldValidators.G43Validator, procedureExplanation.ProcedureLineNumber);
        }

        public void SetDeductibleAmountforLabProcedureCode1(int procedureLineNumber, double value)
        {
            var explanation = _Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);

            if (explanation == null)
                throw new ArgumentOutOfRangeException($"Procedure Explanation does not exist for Line Number: {procedureLineNumber}");

            SetDeductibleAmountforLabProcedureCode1(explanation, value);
        }
        public void SetDeductibleAmountforLabProcedureCode1(ProcedureExplanations procedureExplanation, double value)
        {
            procedureExplanation.DeductibleAmountforLabProcedureCode1 = ParseAndValidateD(value, FieldValidators.G56Validator, procedureExplanation.ProcedureLineNumber);
        }

        public void SetEligiblePercentageforLabProcedure1(int procedureLineNumber, int value)
        {
            var explanation = _Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);

            if (explanation == null)
                throw new ArgumentOutOfRangeException($"Procedure Explanation does not exist for Line Number: {procedureLineNumber}");

            SetEligiblePercentageforLabProcedure1(explanation, value);
        }
        public void SetEligiblePercentageforLabProcedure1(ProcedureExplanations procedureExplanation, int value)
        {
            procedureExplanation.EligiblePercentageforLabProcedure1 = ParseAndValidateN(value, FieldValidators.G57Validator, procedureExplanation.ProcedureLineNumber);
        }

        public void SetBenefitAmountforLabProcedureCode1(int procedureLineNumber, double value)
        {
            var explanation = _Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);

            if (explanation == null)
                throw new ArgumentOutOfRangeException($"Procedure Explanation does not exist for Line Number: {procedureLineNumber}");

            SetBenefitAmountforLabProcedureCode1(explanation, value);
        }
        public void SetBenefitAmountforLabProcedureCode1(ProcedureExplanations procedureExplanation, double value)
        {
            procedureExplanation.BenefitAmountforLabProcedureCode1 = ParseAndValidateD(value, FieldValidators.G58Validator, procedureExplanation.ProcedureLineNumber);
        }

        public void SetEligibleAmountforLabProcedureCode2(int procedureLineNumber, double value)
        {
            var explanation = _Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);

            if (explanation == null)
                throw new ArgumentOutOfRangeException($"Procedure Explanation does not exist for Line Number: {procedureLineNumber}");

            SetEligibleAmountforLabProcedureCode2(explanation, value);
        }
        public void SetEligibleAmountforLabProcedureCode2(ProcedureExplanations procedureExplanation, double value)
        {
            // This is the G02 field, validated with the same V4 validator that LoadMessage uses
            // for it.
            procedureExplanation.EligibleAmountforLabProcedureCode2 = ParseAndValidateD(value, FieldValidators.G02V4Validator, procedureExplanation.ProcedureLineNumber);
        }

        public void SetDeductibleAmountforLabProcedureCode2(int procedureLineNumber, double value)
        {
            var explanation = _Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);

            if (explanation == null)
                throw new ArgumentOutOfRangeException($"Procedure Explanation does not exist for Line Number: {procedureLineNumber}");

            SetDeductibleAmountforLabProcedureCode2(explanation, value);
        }
        public void SetDeductibleAmountforLabProcedureCode2(ProcedureExplanations procedureExplanation, double value)
        {
            procedureExplanation.DeductibleAmountforLabProcedureCode2 = ParseAndValidateD(value, FieldValidators.G59Validator, procedureExplanation.ProcedureLineNumber);
        }

        public void SetEligiblePercentageforLabProcedureCode2(int procedureLineNumber, int value)
        {
            var explanation = _Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);

            if (explanation == null)
                throw new ArgumentOutOfRangeException($"Procedure Explanation does not exist for Line Number: {procedureLineNumber}");

            SetEligiblePercentageforLabProcedureCode2(explanation, value);
        }
        public void SetEligiblePercentageforLabProcedureCode2(ProcedureExplanations procedureExplanation, int value)
        {
            procedureExplanation.EligiblePercentageforLabProcedureCode2 = ParseAndValidateN(value, FieldValidators.G60Validator, procedureExplanation.ProcedureLineNumber);
        }

        public void SetBenefitAmountforLabProcedureCode2(int procedureLineNumber, double value)
        {
            var explanation = _Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);

            if (explanation == null)
                throw new ArgumentOutOfRangeException($"Procedure Explanation does not exist for Line Number: {procedureLineNumber}");

            SetBenefitAmountforLabProcedureCode2(explanation, value);
        }
        public void SetBenefitAmountforLabProcedureCode2(ProcedureExplanations procedureExplanation, double value)
        {
            procedureExplanation.BenefitAmountforLabProcedureCode2 = ParseAndValidateD(value, FieldValidators.G61Validator, procedureExplanation.ProcedureLineNumber);
        }

        public void SetExplanationNoteNumber1(int procedureLineNumber, int value)
        {
            var explanation = _Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);

            if (explanation == null)
                throw new ArgumentOutOfRangeException($"Procedure Explanation does not exist for Line Number: {procedureLineNumber}");

            SetExplanationNoteNumber1(explanation, value);
        }
        public void SetExplanationNoteNumber1(ProcedureExplanations procedureExplanation, int value)
        {
            // The value is stored first and the note count is checked afterwards. A reference
            // above the note count is kept anyway and recorded as error 997 on G16, so add the
            // notes before setting references. Example: with 1 note, a value of 2 records the
            // error.
            procedureExplanation.ExplanationNoteNumber1 = ParseAndValidateN(value, FieldValidators.G16Validator, procedureExplanation.ProcedureLineNumber);

            if (_Notes.Count < value)
                AddValidationError(procedureExplanation.ProcedureLineNumber, 997, "G16", value.ToString());
        }

        public void SetExplanationNoteNumber2(int procedureLineNumber, int value)
        {
            var explanation = _Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);

            if (explanation == null)
                throw new ArgumentOutOfRangeException($"Procedure Explanation does not exist for Line Number: {procedureLineNumber}");

            SetExplanationNoteNumber2(explanation, value);
        }
        public void SetExplanationNoteNumber2(ProcedureExplanations procedureExplanation, int value)
        {
            // Same as ExplanationNoteNumber1, but for G17.
            procedureExplanation.ExplanationNoteNumber2 = ParseAndValidateN(value, FieldValidators.G17Validator, procedureExplanation.ProcedureLineNumber);

            if (_Notes.Count < value)
                AddValidationError(procedureExplanation.ProcedureLineNumber, 997, "G17", value.ToString());
        }

        /// <summary>
        /// G10: Number of Carrier Issued Procedure Codes
        /// </summary>
        /// <param name="addedProcedure"></param>
        /// <returns></returns>
        public int AddAddedProcedure(AddedProcedures addedProcedure)
        {
            // A seventh row throws before the list changes. The return value is the zero-based
            // list position, which the index-based setters below expect. AddExplanation, by
            // contrast, returns a line number.
            if (_AddedProcedures.Count >= 6)
                throw new MaximumLimitReachedException("Cannot add more than 6 carrier issued procedures");

            _AddedProcedures.Add(addedProcedure);
            NumberofCarrierIssuedProcedureCodes = _AddedProcedures.Count;
            SetMessageLength();

            return _AddedProcedures.IndexOf(addedProcedure);
        }

        public void RemoveAddedProcedure(AddedProcedures addedProcedure)
        {
            // If the row is absent, nothing is removed, but G10 and the length are still
            // refreshed.
            _AddedProcedures.Remove(addedProcedure);
            NumberofCarrierIssuedProcedureCodes = _AddedProcedures.Count;
            SetMessageLength();
        }

        public void SetReferencetoLineNumberoftheSubmittedProcedure(int index, string value)
        {
            // Every index-based setter fetches its row through ReflectionHelper.GetAtIndex and
            // throws ArgumentOutOfRangeException when that yields null. The row overloads validate
            // without a line-number argument.
            var p = ReflectionHelper.GetAtIndex(_AddedProcedures, index);

            if (p == null)
                throw new ArgumentOutOfRangeException($"Added Procedure does not exist for Index: {index}");

            SetReferencetoLineNumberoftheSubmittedProcedure(p, value);
        }
        public void SetReferencetoLineNumberoftheSubmittedProcedure(AddedProcedures addedProcedure, string value)
        {
            addedProcedure.ReferencetoLineNumberoftheSubmittedProcedure = ParseAndValidateAN(value, FieldValidators.G18Validator);
        }

        public void SetAdditionalProcedureCode(int index, string value)
        {
            var p = ReflectionHelper.GetAtIndex(_AddedProcedures, index);

            if (p == null)
                throw new ArgumentOutOfRangeException($"Added Procedure does not exist for Index: {index}");

            SetAdditionalProcedureCode(p, value);
        }
        public void SetAdditionalProcedureCode(AddedProcedures addedProcedure, string value)
        {
            addedProcedure.AdditionalProcedureCode = ParseAndValidateAN(value, FieldValidators.G19V4Validator);
        }

        public void SetEligibleAmountfortheAdditionalProcedure(int index, double value)
        {
            var p = ReflectionHelper.GetAtIndex(_AddedProcedures, index);

            if (p == null)
                throw new ArgumentOutOfRangeException($"Added Procedure does not exist for Index: {index}");

            SetEligibleAmountfortheAdditionalProcedure(p, value);
        }
        public void SetEligibleAmountfortheAdditionalProcedure(AddedProcedures addedProcedure, double value)
        {
            // The validated value replaces G20 on the row. The message totals and the stored
            // length are left alone.
            addedProcedure.EligibleAmountfortheAdditionalProcedure = ParseAndValidateD(value, FieldValidators.G20Validator);
        }

        public void SetEligibleLabAmountfortheAdditionalProcedure(int index, double value)
        {
            var p = ReflectionHelper.GetAtIndex(_AddedProcedures, index);

            if (p == null)
                throw new ArgumentOutOfRangeException($"Added Procedure does not exist for Index: {index}");

            SetEligibleLabAmountfortheAdditionalProcedure(p, value);
        }
        public void SetEligibleLabAmountfortheAdditionalProcedure(AddedProcedures addedProcedure, double value)
        {
            addedProcedure.EligibleLabAmountfortheAdditionalProcedure = ParseAndValidateD(value, FieldValidators.G44Validator);
        }

        public void SetDeductiblefortheAdditionalProcedure(int index, double value)
        {
            var p = ReflectionHelper.GetAtIndex(_AddedProcedures, index);

            if (p == null)
                throw new ArgumentOutOfRangeException($"Added Procedure does not exist for Index: {index}");

            SetDeductiblefortheAdditionalProcedure(p, value);
        }
        public void SetDeductiblefortheAdditionalProcedure(AddedProcedures addedProcedure, double value)
        {
            addedProcedure.DeductiblefortheAdditionalProcedure = ParseAndValidateD(value, FieldValidators.G21Validator);
        }

        public void SetEligiblePercentagefortheAdditionalProcedure(int index, int value)
        {
            var p = ReflectionHelper.GetAtIndex(_AddedProcedures, index);

            if (p == null)
                throw new ArgumentOutOfRangeException($"Added Procedure does not exist for Index: {index}");

            SetEligiblePercentagefortheAdditionalProcedure(p, value);
        }
        public void SetEligiblePercentagefortheAdditionalProcedure(AddedProcedures addedProcedure, int value)
        {
            addedProcedure.EligiblePercentagefortheAdditionalProcedure = ParseAndValidateN(value, FieldValidators.G22Validator);
        }

        public void SetBenefitAmountfortheAdditionalProcedure(int index, double value)
        {
            var p = ReflectionHelper.GetAtIndex(_AddedProcedures, index);

            if (p == null)
                throw new ArgumentOutOfRangeException($"Added Procedure does not exist for Index: {index}");

            SetBenefitAmountfortheAdditionalProcedure(p, value);
        }
        public void SetBenefitAmountfortheAdditionalProcedure(AddedProcedures addedProcedure, double value)
        {
            addedProcedure.BenefitAmountfortheAdditionalProcedure = ParseAndValidateD(value, FieldValidators.G23Validator);
        }

        public void SetExplanationNoteNumber1fortheAdditionalProcedure(int index, int value)
        {
            var p = ReflectionHelper.GetAtIndex(_AddedProcedures, index);

            if (p == null)
                throw new ArgumentOutOfRangeException($"Added Procedure does not exist for Index: {index}");

            SetExplanationNoteNumber1fortheAdditionalProcedure(p, value);
        }
        public void SetExplanationNoteNumber1fortheAdditionalProcedure(AddedProcedures addedProcedure, int value)
        {
            // The value is stored, then checked against the note count. If it exceeds the count,
            // error 997 is recorded on G24 with 0 in the line slot, because added procedures have
            // no line number here.
            addedProcedure.ExplanationNoteNumber1fortheAdditionalProcedure = ParseAndValidateN(value, FieldValidators.G24Validator);

            if (_Notes.Count < value)
                AddValidationError(0, 997, "G24", value.ToString());
        }

        public void SetExplanationNoteNumber2fortheAdditionalProcedure(int index, int value)
        {
            var p = ReflectionHelper.GetAtIndex(_AddedProcedures, index);

            if (p == null)
                throw new ArgumentOutOfRangeException($"Added Procedure does not exist for Index: {index}");

            SetExplanationNoteNumber2fortheAdditionalProcedure(p, value);
        }
        public void SetExplanationNoteNumber2fortheAdditionalProcedure(AddedProcedures addedProcedure, int value)
        {
            // Same check as above, but for G25.
            addedProcedure.ExplanationNoteNumber2fortheAdditionalProcedure = ParseAndValidateN(value, FieldValidators.G25Validator);

            if (_Notes.Count < value)
                AddValidationError(0, 997, "G25", value.ToString());
        }

        /// <summary>
        /// G11: Number of Note Lines
        /// </summary>
        /// <param name="note"></param>
        /// <returns></returns>
        public int AddNote(Notes note)
        {
            // A thirty-third note throws. Notes are appended without assigning or checking
            // NoteNumber, and the return value is the zero-based position used by the index-based
            // note setters.
            if (_Notes.Count >= 32)
                throw new MaximumLimitReachedException("Cannot add more than 32 notes");

            _Notes.Add(note);
            NumberofNoteLines = _Notes.Count;
            SetMessageLength();
            return _Notes.IndexOf(note);
        }

        public void RemoveNote(Notes note)
        {
            // If the note is absent, nothing is removed, but G11 and the length are still
            // refreshed.
            _Notes.Remove(note);
            NumberofNoteLines = _Notes.Count;
            SetMessageLength();
        }

        public void RemoveNote(int noteNumber)
        {
            // Removes every note with that number and leaves the remaining numbers unchanged.
            // References held in G16, G17, G24 and G25 are not adjusted, and Validate reports any
            // that now exceed the note count.
            _Notes.RemoveAll(n => n.NoteNumber == noteNumber);
            NumberofNoteLines = _Notes.Count;
            SetMessageLength();
        }

        public void SetMessageOutputFlag(int index, MessageOutputFlag value)
        {
            var n = ReflectionHelper.GetAtIndex(_Notes, index);

            if (n == null)
                throw new ArgumentOutOfRangeException($"Note does not exist for Index: {index}");

            SetMessageOutputFlag(n, value);
        }
        public void SetMessageOutputFlag(Notes note, MessageOutputFlag value)
        {
            // The flag is assigned directly; this setter makes no ParseAndValidate call, unlike
            // the other note setters.
            note.MessageOutputFlag = value;
        }

        public void SetNoteNumber(int index, int value)
        {
            var n = ReflectionHelper.GetAtIndex(_Notes, index);

            if (n == null)
                throw new ArgumentOutOfRangeException($"Note does not exist for Index: {index}");

            SetNoteNumber(n, value);
        }
        public void SetNoteNumber(Notes note, int value)
        {
            // The number is validated with G45Validator. It is not checked against other notes for
            // duplicates.
            note.NoteNumber = ParseAndValidateN(value, FieldValidators.G45Validator);
        }

        public void SetNoteText(int index, string value)
        {
            var n = ReflectionHelper.GetAtIndex(_Notes, index);

            if (n == null)
                throw new ArgumentOutOfRangeException($"Note does not exist for Index: {index}");

            SetNoteText(n, value);
        }
        public void SetNoteText(Notes note, string value)
        {
            // The text is validated with G26Validator. ToString writes it in 75 characters.
            note.NoteText = ParseAndValidateAN(value, FieldValidators.G26Validator);
        }

        /// <summary>
        /// G39 Embedded Transaction Length
        /// G40 Embedded Transaction
        /// </summary>
        /// <param name="embeddedTransaction">Transaction to embed.</param>
        public void AddEmbeddedTransaction(CDAnetMessage embeddedTransaction)
        {
            // Stores the nested message and sets G39 from the length of its ToString output. That
            // is the same text ToString later appends, so the two stay equal only while the nested
            // message is not edited afterwards. A null argument fails at the ToString call, after
            // EmbeddedTransaction has already been assigned.
            EmbeddedTransaction = embeddedTransaction;
            EmbeddedTransactionLength = embeddedTransaction.ToString().Length;
            SetMessageLength();
        }
    }
}
