namespace CDAnetMessage
{
    /// <summary>
    /// Stands for a payload whose version or transaction code is unknown, or which could not be
    /// read; only the header fields are loaded and the validation errors tell what was wrong.
    /// </summary>
    public class InvalidTransaction : CDAnetMessage
    {
        private string _a03;
        private string _a04;

        public InvalidTransaction()
        {
        }

        /// <summary>
        /// The version as received, so that Validate reports an unknown one (error 3)
        /// </summary>
        public override string A03 { get { return _a03; } }

        /// <summary>
        /// The transaction code as received, so that Validate reports an unknown one (error 4)
        /// </summary>
        public override string A04 { get { return _a04; } }

        /// <summary>
        /// Keeps the version and transaction code of the payload, then loads the common header
        /// </summary>
        /// <param name="payload">Message payload</param>
        public override void LoadMessage(string payload)
        {
            _a03 = payload != null && payload.Length >= 20 ? payload.Substring(18, 2) : null;
            _a04 = payload != null && payload.Length >= 22 ? payload.Substring(20, 2) : null;
            base.LoadMessage(payload);
        }
    }
}
