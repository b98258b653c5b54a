namespace CDAnetMessage
{
    /// <summary>
    /// Note details for an Explanation of Benefits; each field is only defaulted for the
    /// transactions listed in its attribute.
    /// </summary>
    public class Notes
    {
        public Notes(string version, string type)
        {
            ReflectionHelper.SetDefaultValue(this, version, type);
        }

        /// <summary>
        /// Method of sending text information notes, or the encounter form (if
        /// applicable)
        /// </summary>
        /// <exceptions>
        /// The Service Bureau is responsible for making this choice for the insurer
        /// </exceptions>
        /// <example>
        /// Possible Values:
        /// 1 = In message: Note text returned in text in this transaction
        /// 2 = In follow up message: Note text to be returned in another transaction
        /// of the response message set, detailed in H07 and H08 (following
        /// transaction 05 retrieval)
        /// 3 = Through a follow up independent transaction: Text information, to be
        /// reported through separate transactions, based on the service Bureaus
        /// processing mechanisms
        /// 4 = Not through EDI: Each text and or form detail should be obtained from
        /// independent sources to the service Bureau, such as paper, email, PDF
        /// files with the form
        /// </example>
        [SetOnlyIfExistInTxn("04:21,04:16,04:23,04:15")]
        public int G41 { get; internal set; }

        /// <summary>
        /// Method of sending text information notes, or the encounter form (if
        /// applicable)
        /// </summary>
        /// <exceptions>
        /// The Service Bureau is responsible for making this choice for the insurer
        /// </exceptions>
        /// <example>
        /// 1 = In message: Note text returned in text in this transaction
        /// 2 = In follow up message: Note text to be returned in another transaction
        /// of the response message set, detailed in H07 and H08 (following
        /// transaction 05 retrieval)
        /// 3 = Through a follow up independent transaction: Text information, to be
        /// reported through separate transactions, based on the service Bureaus
        /// processing mechanisms
        /// 4 = Not through EDI: Each text and or form detail should be obtained from
        /// independent sources to the service Bureau, such as paper, email, PDF
        /// files with the form
        /// </example> 
        [IgnoreSetDefault]
        [SetOnlyIfExistInTxn("04:21,04:16,04:23,04:15")]
        public MessageOutputFlag MessageOutputFlag
        {
            // The cast does not check the value, so a G41 outside the enum's members still comes
            // back as a MessageOutputFlag without error.
            get { return (MessageOutputFlag)G41; }
            internal set { G41 = (int)value; }
        }

        /// <summary>
        /// Serial number of the note associated to the Explanation of Benefits
        /// report(Positions 60-61)
        /// </summary>
        [SetOnlyIfExistInTxn("04:21,04:23")]
        public int G45 { get; internal set; }

        /// <summary>
        /// Serial number of the note associated to the Explanation of Benefits
        /// report(Positions 60-61)
        /// </summary>
        [IgnoreSetDefault]
        [SetOnlyIfExistInTxn("04:21,04:23")]
        public int NoteNumber
        {
            get { return G45; }
            internal set { G45 = value; }
        }

        /// <summary>
        /// Text of the note associated to the Explanation of Benefits report
        /// </summary>
        /// <exceptions>
        /// This field has no maximum length, though it is recommended that it be kept
        /// at a reasonable length. It is recommended that it only extend to the end of
        /// the record. Any data that extends past the end of the record, extends into
        /// the Package Trailer and should be ignored.
        /// </exceptions>
        [SetOnlyIfExistInTxn("02:21,02:23,04:21,04:16,04:23,04:15")]
        public string G26 { get; internal set; }

        /// <summary>
        /// Text of the note associated to the Explanation of Benefits report
        /// </summary>
        /// <exceptions>
        /// This field has no maximum length, though it is recommended that it be kept
        /// at a reasonable length. It is recommended that it only extend to the end of
        /// the record. Any data that extends past the end of the record, extends into
        /// the Package Trailer and should be ignored.
        /// </exceptions>
        [IgnoreSetDefault]
        [SetOnlyIfExistInTxn("02:21,02:23,04:21,04:16,04:23,04:15")]
        public string NoteText
        {
            get { return G26; }
            internal set { G26 = value; }
        }
    }
}
