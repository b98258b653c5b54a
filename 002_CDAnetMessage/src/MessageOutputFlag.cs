namespace CDAnetMessage
{
    /// <summary>
    /// E03.2E003 - V.02
    /// E03.2E005 - V.04
    /// </summary>
    public enum MessageOutputFlag
    {
        /// <summary>
        /// Values 0-2 by order.
        /// </summary>
        UserSelectableDestination,
        DisplayNotesOnScreen,
        PrintNotes
    }
}
