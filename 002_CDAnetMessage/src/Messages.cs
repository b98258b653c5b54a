namespace CDAnetMessage
{
    /// <summary>
    /// Holds the insurer's display message for a response; the constructor fills G32 with its
    /// default for the given version and transaction type.
    /// </summary>
    public class Messages
    {
        public Messages(string version, string type)
        {
            ReflectionHelper.SetDefaultValue(this, version, type);
        }

        /// <summary>
        /// Message for the member/patient (as supplied by the insurer/Plan Provider)
        /// </summary>
        /// <example>
        /// If benefits are exhausted at the time of processing of the
        /// transaction, or the patient has been terminated ... etc.
        /// </example>
        public string G32 { get; internal set; }

        /// <summary>
        /// Excluded from default filling because it only forwards to G32, which is already filled.
        /// </summary>
        [IgnoreSetDefault]
        public string DisplayMessage
        {
            get { return G32; }
            internal set { G32 = value; }
        }
    }
}
