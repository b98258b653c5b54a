/*
 * Reads, builds and writes the version 2 claim Explanation of Benefits as one fixed-width string.
 * LoadMessage reads the header at fixed offsets, then reads as many procedure-explanation,
 * added-procedure and note records as the counts F06, G10 and G11 say. ToString writes the same
 * fields in the same order and widths and then patches the total length in at offset 28. The three
 * private lists are the shared state; every Add, Remove and FieldCodeAdded call copies the list
 * sizes back into the counts so the counts match the records that follow. The record setters find
 * a record by procedure line number (explanations) or list position (added procedures, notes) and
 * validate each value before storing it.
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
    /// Insurer's Explanation of Benefits for a claim in the version 2 layout. It holds a fixed
    /// summary of 103 characters followed by three repeating groups: procedure explanations (25
    /// characters each), carrier issued procedures (36 each) and note lines (75 each). The counts
    /// F06, G10 and G11 give the size of each group.
    /// </summary>
    public class ClaimEOB : CDAnetMessage
    {
        /// <summary>
        /// Backing lists for the three repeating groups, in the order they are written. Outside
        /// code sees them only through the read-only properties, so additions and removals go
        /// through the Add and Remove methods, which also refresh the matching count.
        /// </summary>
        private List<ProcedureExplanations> _Explanations { get; set; } = new List<ProcedureExplanations>();
        private List<AddedProcedures> _AddedProcedures { get; set; } = new List<AddedProcedures>();
        private List<Notes> _Notes { get; set; } = new List<Notes>();

        public ClaimEOB()
        {
        }

        /// <summary>
        /// Builds an empty outgoing EOB from the provider, office and carrier identifiers handed to
        /// the base constructor; the explanation count starts at 0, so a fresh instance has no
        /// records.
        /// </summary>
        public ClaimEOB(string quatavioProviderNumber, string providerOfficeNumber, int carrierIdentificationNumber,
            int officeSequenceNumber, string prefix = "HD*")
            : base(quatavioProviderNumber, providerOfficeNumber, carrierIdentificationNumber, officeSequenceNumber, prefix)
        {
            _Explanations.Clear();
            F06 = 0;
        }

        /// <summary>
        /// Version and transaction code are fixed for this class, whatever a loaded payload held;
        /// every record created below receives these same two values through its constructor.
        /// </summary>
        public override string A03 { get { return "02"; } }
        public override string A04 { get { return "21"; } }

        /// <summary>
        /// F06 and the other code-named properties hold the field values, and the long-named
        /// aliases read and write them. F06 is also written directly by the constructor,
        /// LoadMessage and FieldCodeAdded, bypassing the alias validator.
        /// </summary>
        public int F06 { get; private set; }

        /// <summary>
        /// Length: 1
        /// </summary>
        [IgnoreSetDefault]
        public int NumberofProceduresPerformed
        {
            get { return F06; }
            // Writing through the alias validates the count against the F06 optional rule; the
            // explanation Add and Remove methods use this alias, so any count they set is
            // validated too.
            set { F06 = ParseAndValidateN(value, FieldValidators.F06OptionalValidator); }
        }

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

        public DateTime G03 { get; private set; }

        /// <summary>
        /// Length: 8
        /// </summary>
        [IgnoreSetDefault]
        public DateTime ExpectedPaymentDate
        {
            get { return G03; }
            // Kept as a DateTime and written 8 wide by OutputQUATAVIODate; the de-identified
            // output writes G03.DeIdentifyDay() in its place.
            set { G03 = ParseAndValidateQUATAVIODate(value, FieldValidators.G03Validator); }
        }

        public double G04 { get; private set; }

        /// <summary>
        /// Length: 7
        /// </summary>
        [IgnoreSetDefault]
        public double TotalAmountofService
        {
            get { return G04; }
            // Amounts are kept as doubles and written by OutputD at a fixed width, 7 here; the
            // readable version passes an extra true argument to the same writer.
            set { G04 = ParseAndValidateD(value, FieldValidators.G04Validator); }
        }

        public string G09 { get; private set; }

        /// <summary>
        /// Length: 1
        /// </summary>
        [IgnoreSetDefault]
        public EmailFlag EMailFlag
        {
            // G09 holds the enum's integer value as text: a member whose value is 2 is stored as
            // "2" and read back through int.Parse and a cast.
            get { return (EmailFlag)int.Parse(G09); }
            set { G09 = ParseAndValidateAN(((int)value).ToString(), FieldValidators.G09Validator); }
        }

        public int G10 { get; private set; }

        /// <summary>
        /// Length: 1
        /// </summary>
        [IgnoreSetDefault]
        public int NumberofCarrierIssuedProcedureCodes
        {
            get { return G10; }
            // Set by AddAddedProcedure and RemoveAddedProcedure; LoadMessage uses G10 to decide
            // how many 36-character records to read after the explanations.
            set { G10 = ParseAndValidateN(value, FieldValidators.G10Validator); }
        }

        public int G11 { get; private set; }

        /// <summary>
        /// Length: 2
        /// </summary>
        [IgnoreSetDefault]
        public int NumberofNoteLines
        {
            get { return G11; }
            // G11 is two digits wide and uses the version 2 validator; it tells LoadMessage how
            // many 75-character note lines to read last.
            set { G11 = ParseAndValidateN(value, FieldValidators.G11V2Validator); }
        }

        public string G27 { get; private set; }

        /// <summary>
        /// Length: 1
        /// </summary>
        [IgnoreSetDefault]
        public Language LanguageoftheInsured
        {
            // The enum's numeric value is used as a character code: the setter casts it to char
            // and stores that one character, and the getter casts the first character of G27 back
            // to the enum.
            get { return (Language)G27[0]; }
            set { G27 = ParseAndValidateA(((char)value).ToString(), FieldValidators.G27V2Validator); }
        }

        public double G28 { get; private set; }

        /// <summary>
        /// Length: 7
        /// </summary>
        [IgnoreSetDefault]
        public double TotalBenefitAmount
        {
            get { return G28; }
            // Written 7 wide, while G29 below is written 6 wide; the LoadMessage offsets 80 and 87
            // follow from these widths.
            set { G28 = ParseAndValidateD(value, FieldValidators.G28Validator); }
        }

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
        /// Each read wraps the live list in a new read-only view, so it shows later changes but
        /// cannot add or remove records. The attribute keeps these collections out of default-value
        /// setting, as with the aliases.
        /// </summary>
        [IgnoreSetDefault]
        public ReadOnlyCollection<ProcedureExplanations> Explanations { get { return _Explanations.AsReadOnly(); } }

        [IgnoreSetDefault]
        public ReadOnlyCollection<AddedProcedures> AddedProcedures { get { return _AddedProcedures.AsReadOnly(); } }

        [IgnoreSetDefault]
        public ReadOnlyCollection<Notes> Notes { get { return _Notes.AsReadOnly(); } }

        /// <summary>
        /// Clearing first lets one instance be loaded more than once without the old records
        /// staying in front of the new ones. The base call loads the common header. The counts F06,
        /// G10 and G11 parsed below then decide how many records each loop reads; a count of zero
        /// means none.
        /// </summary>
        public override void LoadMessage(string payload)
        {
            _Explanations.Clear();
            _AddedProcedures.Clear();
            _Notes.Clear();

            base.LoadMessage(payload);

            // Fixed header offsets. Version 2 has a four-character A07 and no A11, so B01 starts
            // at 32; each later offset is the previous one plus the width written in ToString.
            A07 = ParseAndValidateN(payload, 28, FieldValidators.A07V2Validator);
            B01 = ParseAndValidateAN(payload, 32, FieldValidators.B01Validator);
            B02 = ParseAndValidateAN(payload, 41, FieldValidators.B02Validator);
            G01 = ParseAndValidateAN(payload, 45, FieldValidators.G01Validator);
            G03 = ParseAndValidateQUATAVIODate(payload, 59, FieldValidators.G03Validator);
            G04 = ParseAndValidateD(payload, 67, FieldValidators.G04Validator);
            G27 = ParseAndValidateA(payload, 74, FieldValidators.G27V2Validator);
            G09 = ParseAndValidateAN(payload, 75, FieldValidators.G09Validator);
            F06 = ParseAndValidateN(payload, 76, FieldValidators.F06OptionalValidator);
            G10 = ParseAndValidateN(payload, 77, FieldValidators.G10Validator);
            G11 = ParseAndValidateN(payload, 78, FieldValidators.G11V2Validator);
            G28 = ParseAndValidateD(payload, 80, FieldValidators.G28Validator);
            G29 = ParseAndValidateD(payload, 87, FieldValidators.G29Validator);
            G30 = ParseAndValidateAN(payload, 93, FieldValidators.G30Validator);

            // The fixed header ends at offset 103: G30 starts at 93 and is 10 wide. The repeating
            // sections follow back to back, so nextIndex must advance by exactly one record width
            // per item.
            int nextIndex = 103;

            // f07 is the 1-based record position, passed as the last argument of each parse call,
            // the slot where the setters below pass a procedure line number. Traced: the first
            // record covers 103 to 127 (F07 at 103, G12 at 104, G17 at 126), so the second starts
            // at 128.
            for (int f07 = 1; f07 <= F06; f07++)
            {
                _Explanations.Add(new ProcedureExplanations(A03, A04)
                {
                    F07 = ParseAndValidateN(payload, nextIndex, FieldValidators.F07Validator, f07),
                    G12 = ParseAndValidateD(payload, nextIndex + 1, FieldValidators.G12Validator, f07),
                    G13 = ParseAndValidateD(payload, nextIndex + 7, FieldValidators.G13Validator, f07),
                    G14 = ParseAndValidateN(payload, nextIndex + 12, FieldValidators.G14Validator, f07),
                    G15 = ParseAndValidateD(payload, nextIndex + 15, FieldValidators.G15Validator, f07),
                    G16 = ParseAndValidateN(payload, nextIndex + 21, FieldValidators.G16Validator, f07),
                    G17 = ParseAndValidateN(payload, nextIndex + 23, FieldValidators.G17Validator, f07)
                });
                // Each explanation record is 25 characters (1+6+5+3+6+2+2); version 2 has no lab
                // amounts in it.
                nextIndex += 25;
            }

            // Unlike the explanation loop, no position is passed to these parse calls. The first
            // added record starts right after the last explanation: with F06 = 2 that is 103 + 2 ×
            // 25 = 153, and its G25 sits at 153 + 34 = 187.
            for (int g21 = 1; g21 <= G10; g21++)
            {
                _AddedProcedures.Add(new AddedProcedures(A03, A04)
                {
                    G18 = ParseAndValidateAN(payload, nextIndex, FieldValidators.G18Validator),
                    G19 = ParseAndValidateAN(payload, nextIndex + 7, FieldValidators.G19V2Validator),
                    G20 = ParseAndValidateD(payload, nextIndex + 12, FieldValidators.G20Validator),
                    G21 = ParseAndValidateD(payload, nextIndex + 18, FieldValidators.G21Validator),
                    G22 = ParseAndValidateN(payload, nextIndex + 23, FieldValidators.G22Validator),
                    G23 = ParseAndValidateD(payload, nextIndex + 26, FieldValidators.G23Validator),
                    G24 = ParseAndValidateN(payload, nextIndex + 32, FieldValidators.G24Validator),
                    G25 = ParseAndValidateN(payload, nextIndex + 34, FieldValidators.G25Validator)
                });
                // Each added-procedure record is 36 characters (7+5+6+5+3+6+2+2).
                nextIndex += 36;
            }

            // With F06 = 2 and G10 = 1, the first note starts at 153 + 36 = 189 and the second at
            // 189 + 75 = 264.
            for (int g26 = 1; g26 <= G11; g26++)
            {
                // Version 2 notes are the 75-character text only, with no output flag or number.
                _Notes.Add(new Notes(A03, A04)
                {
                    G26 = ParseAndValidateAN(payload, nextIndex, FieldValidators.G26Validator)
                });
                nextIndex += 75;
            }
        }

        /// <summary>
        /// Base checks run first. The loops below then compare each note number an explanation or
        /// added procedure refers to with the number of notes actually held.
        /// </summary>
        public override void Validate()
        {
            base.Validate();

            // Make sure notes exist for explanation note lines. Note numbers are compared with
            // the count of notes, and a value of 0 never fails.
            foreach (var p in _Explanations)
            {
                // Example: with two notes held, ExplanationNoteNumber1 = 3 fails because 2 < 3 and
                // logs error 997 under G16 with the text "3"; a value of 2 passes.
                if (_Notes.Count < p.ExplanationNoteNumber1)
                    AddValidationError(p.ProcedureLineNumber, 997, "G16", p.ExplanationNoteNumber1.ToString());

                if (_Notes.Count < p.ExplanationNoteNumber2)
                    AddValidationError(p.ProcedureLineNumber, 997, "G17", p.ExplanationNoteNumber2.ToString());
            }

            // Make sure notes exist for carrier added procedure note lines. Added procedures have
            // no line number, so errors for them are logged against line 0.
            foreach (var p in _AddedProcedures)
            {
                if (_Notes.Count < p.ExplanationNoteNumber1fortheAdditionalProcedure)
                    AddValidationError(0, 997, "G24", p.ExplanationNoteNumber1fortheAdditionalProcedure.ToString());

                if (_Notes.Count < p.ExplanationNoteNumber2fortheAdditionalProcedure)
                    AddValidationError(0, 997, "G25", p.ExplanationNoteNumber2fortheAdditionalProcedure.ToString());
            }
        }

        /// <summary>
        /// Field order and widths mirror the offsets in LoadMessage, so a string written here and
        /// loaded again puts each field back in place; G27 is written before G09, as they are read.
        /// The counts come from F06, G10 and G11 rather than from the list sizes, so they match the
        /// records only while those fields are kept in step with the lists.
        /// </summary>
        public override string ToString()
        {
            StringBuilder message = new StringBuilder();

            message.Append(OutputAN(A01, 12));
            message.Append(OutputN(A02, 6));
            message.Append(OutputAN(A03, 2));
            message.Append(OutputAN(A04, 2));
            message.Append(OutputN(A05, 6));
            // The four asterisks hold the length field (A07) until the whole message is built,
            // since the total length is only known at the end.
            message.Append(OutputTempMsgLength("****", 4));
            // The header continues in the order LoadMessage reads it, from B01 at 32 through G30
            // at 93.
            message.Append(OutputAN(B01, 9));
            message.Append(OutputAN(B02, 4));
            message.Append(OutputAN(G01, 14));
            message.Append(OutputQUATAVIODate(G03, 8));
            message.Append(OutputD(G04, 7));
            message.Append(OutputA(G27, 1));
            message.Append(OutputA(G09, 1));
            message.Append(OutputN(F06, 1));
            message.Append(OutputN(G10, 1));
            message.Append(OutputN(G11, 2));
            message.Append(OutputD(G28, 7));
            message.Append(OutputD(G29, 6));
            message.Append(OutputAN(G30, 10));

            foreach (var explanation in _Explanations)
            {
                message.Append(OutputN(explanation.F07, 1));
                message.Append(OutputD(explanation.G12, 6));
                message.Append(OutputD(explanation.G13, 5));
                message.Append(OutputN(explanation.G14, 3));
                message.Append(OutputD(explanation.G15, 6));
                message.Append(OutputN(explanation.G16, 2));
                message.Append(OutputN(explanation.G17, 2));
            }

            foreach (var addedproc in _AddedProcedures)
            {
                message.Append(OutputAN(addedproc.G18, 7));
                message.Append(OutputAN(addedproc.G19, 5));
                message.Append(OutputD(addedproc.G20, 6));
                message.Append(OutputD(addedproc.G21, 5));
                message.Append(OutputN(addedproc.G22, 3));
                message.Append(OutputD(addedproc.G23, 6));
                message.Append(OutputN(addedproc.G24, 2));
                message.Append(OutputN(addedproc.G25, 2));
            }

            foreach (var note in _Notes)
            {
                message.Append(OutputAN(note.G26, 75));
            }

            int messageLength = message.Length;
            // Offset 28 is where the length field sits: 12 + 6 + 2 + 2 + 6 characters come before
            // it. For example, a header alone of 103 characters writes 0103.
            message.Replace("****", OutputN(messageLength, 4), 28, 4); // Set message length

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
            // Each field is written as a CodeDictionary label followed by the same fixed-width
            // value ToString would write, in the same order. Dates and amounts get an extra true
            // argument that ToString does not pass.
            StringBuilder result = new StringBuilder();

            if (includeHeaderFooter)
                result.Append(CodeDictionary.GetParsedVersionHeader(language));

            result.Append(CodeDictionary.GetParsingInfo("A01", language) + OutputAN(A01, 12));
            result.Append(CodeDictionary.GetParsingInfo("A02", language) + OutputN(A02, 6));
            result.Append(CodeDictionary.GetParsingInfo("A03", language) + OutputAN(A03, 2));
            result.Append(CodeDictionary.GetParsingInfo("A04", language) + OutputAN(A04, 2));
            result.Append(CodeDictionary.GetParsingInfo("A05", language) + OutputN(A05, 6));
            // A07 is printed from the stored field; unlike ToString, this method does not measure
            // the text it builds.
            result.Append(CodeDictionary.GetParsingInfo("A07", language) + OutputN(A07, 4));
            result.Append(CodeDictionary.GetParsingInfo("B01", language) + OutputAN(B01, 9));
            result.Append(CodeDictionary.GetParsingInfo("B02", language) + OutputAN(B02, 4));
            result.Append(CodeDictionary.GetParsingInfo("G01", language) + OutputAN(G01, 14));
            result.Append(CodeDictionary.GetParsingInfo("G03", language) + OutputQUATAVIODate(G03, 8, true));
            result.Append(CodeDictionary.GetParsingInfo("G04", language) + OutputD(G04, 7, true));
            result.Append(CodeDictionary.GetParsingInfo("G27", language) + OutputA(G27, 1));
            result.Append(CodeDictionary.GetParsingInfo("G09", language) + OutputA(G09, 1));
            result.Append(CodeDictionary.GetParsingInfo("F06", language) + OutputN(F06, 1));
            result.Append(CodeDictionary.GetParsingInfo("G10", language) + OutputN(G10, 1));
            result.Append(CodeDictionary.GetParsingInfo("G11", language) + OutputN(G11, 2));
            result.Append(CodeDictionary.GetParsingInfo("G28", language) + OutputD(G28, 7, true));
            result.Append(CodeDictionary.GetParsingInfo("G29", language) + OutputD(G29, 6, true));
            result.Append(CodeDictionary.GetParsingInfo("G30", language) + OutputAN(G30, 10));

            foreach (var explanation in _Explanations)
            {
                result.Append(CodeDictionary.GetParsingInfo("F07", language) + OutputN(explanation.F07, 1));
                result.Append(CodeDictionary.GetParsingInfo("G12", language) + OutputD(explanation.G12, 6, true));
                result.Append(CodeDictionary.GetParsingInfo("G13", language) + OutputD(explanation.G13, 5, true));
                result.Append(CodeDictionary.GetParsingInfo("G14", language) + OutputN(explanation.G14, 3));
                result.Append(CodeDictionary.GetParsingInfo("G15", language) + OutputD(explanation.G15, 6, true));
                result.Append(CodeDictionary.GetParsingInfo("G16", language) + OutputN(explanation.G16, 2));
                result.Append(CodeDictionary.GetParsingInfo("G17", language) + OutputN(explanation.G17, 2));
            }

            foreach (var addedproc in _AddedProcedures)
            {
                result.Append(CodeDictionary.GetParsingInfo("G18", language) + OutputAN(addedproc.G18, 7));
                result.Append(CodeDictionary.GetParsingInfo("G19", language) + OutputAN(addedproc.G19, 5));
                result.Append(CodeDictionary.GetParsingInfo("G20", language) + OutputD(addedproc.G20, 6, true));
                result.Append(CodeDictionary.GetParsingInfo("G21", language) + OutputD(addedproc.G21, 5, true));
                result.Append(CodeDictionary.GetParsingInfo("G22", language) + OutputN(addedproc.G22, 3));
                result.Append(CodeDictionary.GetParsingInfo("G23", language) + OutputD(addedproc.G23, 6, true));
                result.Append(CodeDictionary.GetParsingInfo("G24", language) + OutputN(addedproc.G24, 2));
                result.Append(CodeDictionary.GetParsingInfo("G25", language) + OutputN(addedproc.G25, 2));
            }

            foreach (var note in _Notes)
            {
                result.Append(CodeDictionary.GetParsingInfo("G26", language) + OutputAN(note.G26, 75));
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
            // Follows the ToString layout, but identifying values are replaced with fixed text of
            // the same width: A02 by 000001, G01 by 14 X characters, and G27 by the letter E. G03
            // comes from DeIdentifyDay. Amounts, counts and all record fields are copied
            // unchanged, and the length is measured again at the end.
            StringBuilder message = new StringBuilder();

            message.Append(OutputAN(A01, 12));
            message.Append("000001");
            message.Append(OutputAN(A03, 2));
            message.Append(OutputAN(A04, 2));
            message.Append(OutputN(A05, 6));
            message.Append(OutputTempMsgLength("****", 4));
            message.Append(OutputAN(B01, 9));
            message.Append(OutputAN(B02, 4));
            message.Append(new string('X', 14));
            message.Append(G03.DeIdentifyDay());
            message.Append(OutputD(G04, 7));
            message.Append("E");
            message.Append(OutputA(G09, 1));
            message.Append(OutputN(F06, 1));
            message.Append(OutputN(G10, 1));
            message.Append(OutputN(G11, 2));
            message.Append(OutputD(G28, 7));
            message.Append(OutputD(G29, 6));
            message.Append(OutputAN(G30, 10));

            foreach (var explanation in _Explanations)
            {
                message.Append(OutputN(explanation.F07, 1));
                message.Append(OutputD(explanation.G12, 6));
                message.Append(OutputD(explanation.G13, 5));
                message.Append(OutputN(explanation.G14, 3));
                message.Append(OutputD(explanation.G15, 6));
                message.Append(OutputN(explanation.G16, 2));
                message.Append(OutputN(explanation.G17, 2));
            }

            foreach (var addedproc in _AddedProcedures)
            {
                message.Append(OutputAN(addedproc.G18, 7));
                message.Append(OutputAN(addedproc.G19, 5));
                message.Append(OutputD(addedproc.G20, 6));
                message.Append(OutputD(addedproc.G21, 5));
                message.Append(OutputN(addedproc.G22, 3));
                message.Append(OutputD(addedproc.G23, 6));
                message.Append(OutputN(addedproc.G24, 2));
                message.Append(OutputN(addedproc.G25, 2));
            }

            foreach (var note in _Notes)
            {
                message.Append(OutputAN(note.G26, 75));
            }

            int messageLength = message.Length;
            // Example: with one explanation and no other records, the text is 103 + 25 = 128
            // characters, so 0128 replaces the asterisks.
            message.Replace("****", OutputN(messageLength, 4), 28, 4); // Set message length

            return message.ToString();
        }

        /// <summary>
        /// Makes sure a record exists for a field code that belongs to a repeating group. The code
        /// is matched by name among the public and non-public instance properties of each record
        /// type in turn, and TransactionsPropertyExistIn must also accept the property. Without an
        /// index, one record is appended; with an index, records are appended until the list holds
        /// index + 1 of them.
        /// </summary>
        public override bool FieldCodeAdded(IndexedFieldDetail fieldDetail, out Type fieldDataType)
        {
            bool fieldCodeAdded = false;
            fieldDataType = typeof(string);

            PropertyInfo property = typeof(ProcedureExplanations).GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(c =>
                c.Name == fieldDetail.FieldCode);

            if (property != null && TransactionsPropertyExistIn(property))
            {
                // When the list already reaches the index, the loop does not run: nothing is
                // added, the method returns false, and fieldDataType stays typeof(string).
                if (fieldDetail.Index != -1)
                {
                    // Index is zero-based. Requesting index 2 with one explanation present adds
                    // two explanations, numbered F07 = 2 and 3.
                    for (int i = _Explanations.Count; i <= fieldDetail.Index; i++)
                    {
                        fieldDataType = property.PropertyType;
                        // Only explanations get a position number here; added procedures and notes
                        // appended below are left blank.
                        _Explanations.Add(new ProcedureExplanations(A03, A04) { F07 = i + 1 });
                        fieldCodeAdded = true;
                    }
                }
                else
                {
                    // Without an index, each call appends one more blank record, so repeating the
                    // call keeps growing the list.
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
                    // Example: index 1 with no added procedures appends two blank records, at
                    // positions 0 and 1.
                    for (int i = _AddedProcedures.Count; i <= fieldDetail.Index; i++)
                    {
                        fieldDataType = property.PropertyType;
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
                        // Notes appended here start empty; their text is set afterwards, for
                        // example through SetNoteText.
                        _Notes.Add(new Notes(A03, A04));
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

            // The counts are copied straight from the list sizes, without the alias validators.
            // A07 is then set to the length of the fully written message, for example 103 + 36 =
            // 139 for the header plus one added procedure.
            F06 = _Explanations.Count;
            G10 = _AddedProcedures.Count;
            G11 = _Notes.Count;
            A07 = ToString().Length;

            return fieldCodeAdded;
        }

        /// <summary>
        /// F07: Number of Procedure Explanation Lines
        /// </summary>
        /// <param name="procedureExplanation"></param>
        /// <returns></returns>
        public int AddExplanation(ProcedureExplanations procedureExplanation)
        {
            // No more than 7 explanations can be added here, and the count field is one digit
            // wide.
            if (_Explanations.Count >= 7)
                throw new MaximumLimitReachedException("Cannot add more than 7 procedure explanations");

            // The limit check runs before the list changes, so an eighth call throws and leaves
            // the seven records and F06 as they were.
            _Explanations.Add(procedureExplanation);
            // After adding, the list is renumbered, and the returned line number is read after
            // that.
            OrderProcedureExplanations(_Explanations);
            // Setting the count through the alias validates the new size against the F06 rule, and
            // SetMessageLength follows every change in size here and in the other Add and Remove
            // methods.
            NumberofProceduresPerformed = _Explanations.Count;
            SetMessageLength();
            return procedureExplanation.ProcedureLineNumber;
        }

        public void RemoveExplanation(ProcedureExplanations procedureExplanation)
        {
            // List.Remove takes out only the first matching entry. When the explanation is not in
            // the list, nothing is removed, but OrderProcedureExplanations and the count refresh
            // still run.
            _Explanations.Remove(procedureExplanation);
            OrderProcedureExplanations(_Explanations);
            NumberofProceduresPerformed = _Explanations.Count;
            SetMessageLength();
        }

        public void RemoveExplanation(int procedureLineNumber)
        {
            // Every explanation carrying that line number is removed, so duplicates go together.
            // The remaining explanations then pass through OrderProcedureExplanations before the
            // count is refreshed.
            _Explanations.RemoveAll(p => p.ProcedureLineNumber == procedureLineNumber);
            OrderProcedureExplanations(_Explanations);
            NumberofProceduresPerformed = _Explanations.Count;
            SetMessageLength();
        }

        public void SetProcedureLineNumber(int procedureLineNumber, int value)
        {
            // Looks up by the current procedure line number and takes the first match; if none
            // matches, it throws ArgumentOutOfRangeException before anything changes.
            var explanation = _Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);

            if (explanation == null)
                throw new ArgumentOutOfRangeException($"Procedure Explanation does not exist for Line Number: {procedureLineNumber}");

            SetProcedureLineNumber(explanation, value);
        }
        public void SetProcedureLineNumber(ProcedureExplanations procedureExplanation, int value)
        {
            // The old line number is passed as the error line, because the new value is stored
            // only after validation returns.
            procedureExplanation.ProcedureLineNumber = ParseAndValidateN(value, FieldValidators.F07Validator, procedureExplanation.ProcedureLineNumber);
        }

        /// <summary>
        /// The setter pairs below follow the same pattern. The int overload finds the explanation
        /// by procedure line number and throws when none matches. The object overload validates the
        /// value with that field's validator, reporting under the explanation's line number, then
        /// stores the result.
        /// </summary>
        public void SetEligibleAmount(int procedureLineNumber, double value)
        {
            var explanation = _Explanations.FirstOrDefault(p => p.ProcedureLineNumber == procedureLineNumber);

            if (explanation == null)
                throw new ArgumentOutOfRangeException($"Procedure Explanation does not exist for Line Number: {procedureLineNumber}");

            SetEligibleAmount(explanation, value);
        }
        public void SetEligibleAmount(ProcedureExplanations procedureExplanation, double value)
        {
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
            procedureExplanation.BenefitAmountfortheProcedure = ParseAndValidateD(value, FieldValidators.G15Validator, procedureExplanation.ProcedureLineNumber);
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
            procedureExplanation.ExplanationNoteNumber1 = ParseAndValidateN(value, FieldValidators.G16Validator, procedureExplanation.ProcedureLineNumber);

            // This check uses the notes present at the time of the call; Validate checks again
            // when it runs.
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
            // Same note-count check as SetExplanationNoteNumber1, reported under G17; the error is
            // logged, but the value stays stored.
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
            // At most six added procedures: the seventh call throws before the list or G10
            // changes.
            if (_AddedProcedures.Count >= 6)
                throw new MaximumLimitReachedException("Cannot add more than 6 carrier issued procedures");

            _AddedProcedures.Add(addedProcedure);
            NumberofCarrierIssuedProcedureCodes = _AddedProcedures.Count;
            SetMessageLength();

            // Returns the zero-based position that the index overloads below take; if the same
            // object was already in the list, IndexOf gives its first position.
            return _AddedProcedures.IndexOf(addedProcedure);
        }

        public void RemoveAddedProcedure(AddedProcedures addedProcedure)
        {
            // Nothing is renumbered: later records move down one place, so positions returned
            // earlier by AddAddedProcedure may now point to a different record.
            _AddedProcedures.Remove(addedProcedure);
            NumberofCarrierIssuedProcedureCodes = _AddedProcedures.Count;
            SetMessageLength();
        }

        public void SetReferencetoLineNumberoftheSubmittedProcedure(int index, string value)
        {
            // index is a zero-based list position; a null from ReflectionHelper.GetAtIndex leads
            // to ArgumentOutOfRangeException, and nothing is changed.
            var p = ReflectionHelper.GetAtIndex(_AddedProcedures, index);

            if (p == null)
                throw new ArgumentOutOfRangeException($"Added Procedure does not exist for Index: {index}");

            SetReferencetoLineNumberoftheSubmittedProcedure(p, value);
        }
        public void SetReferencetoLineNumberoftheSubmittedProcedure(AddedProcedures addedProcedure, string value)
        {
            // Added-procedure values are validated without a line number, unlike the explanation
            // setters.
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
            // Uses the version 2 validator for G19, as LoadMessage does.
            addedProcedure.AdditionalProcedureCode = ParseAndValidateAN(value, FieldValidators.G19V2Validator);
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
            addedProcedure.EligibleAmountfortheAdditionalProcedure = ParseAndValidateD(value, FieldValidators.G20Validator);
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
            // No more than 12 note lines can be added here, as in the version 2 predetermination
            // reply.
            if (_Notes.Count >= 12)
                throw new MaximumLimitReachedException("Cannot add more than 12 notes");

            // The note goes at the end of the list. Note references are checked only against the
            // note count, so a reference to note n passes once n notes exist.
            _Notes.Add(note);
            NumberofNoteLines = _Notes.Count;
            SetMessageLength();
            return _Notes.IndexOf(note);
        }

        public void RemoveNote(Notes note)
        {
            // Removing a note lowers G11, so references that were in range may fail the next
            // Validate; the explanations and added procedures that hold them are not changed here.
            _Notes.Remove(note);
            NumberofNoteLines = _Notes.Count;
            SetMessageLength();
        }

        public void SetNoteText(int index, string value)
        {
            // index is the zero-based position returned by AddNote; a null from GetAtIndex throws
            // ArgumentOutOfRangeException.
            var n = ReflectionHelper.GetAtIndex(_Notes, index);

            if (n == null)
                throw new ArgumentOutOfRangeException($"Note does not exist for Index: {index}");

            SetNoteText(n, value);
        }
        public void SetNoteText(Notes note, string value)
        {
            // The text is checked by the G26 rule and written 75 wide by ToString.
            note.NoteText = ParseAndValidateAN(value, FieldValidators.G26Validator);
        }
    }
}
