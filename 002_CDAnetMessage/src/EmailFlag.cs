namespace CDAnetMessage
{
    /// <summary>
    /// E13.2E013 - V.02
    /// E13.2E018 - V.04
    /// </summary>
    public enum EmailFlag
    {
        /// <summary>
        /// Values 0-2 by order; new members must go at the end.
        /// </summary>
        NoAdditionalInformation,
        EmailToFollow,
        LetterToFollow
    }
}
