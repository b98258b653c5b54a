namespace CDAnetMessage
{
    /// <summary>
    /// D5.2D001 - V.02
    /// D5.2D010 - V.04
    /// </summary>
    public enum AttachmentFileType
    {
        /// <summary>
        /// Listed order defines each member's ordinal; reordering changes the stored values.
        /// </summary>
        JPG, DIC, DCM, TXT, DOC, TIF, PNG, BMP, PDF, RTF, ZIP
    }
}
