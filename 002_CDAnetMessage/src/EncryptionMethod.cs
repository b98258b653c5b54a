namespace CDAnetMessage
{
    /// <summary>
    /// E01.2E002 - V.02
    /// E01.2E004 - V.04
    /// </summary>
    public enum EncryptionMethod
    {
        /// <summary>
        /// Numbering starts at 1, so 0 is not a defined member.
        /// </summary>
        NoEncryptionApplied = 1,
        CDAnetEncryptionStandard1,
        CDAnetEncryptionStandard2
    }
}
