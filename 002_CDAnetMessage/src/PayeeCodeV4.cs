namespace CDAnetMessage
{
    /// <summary>
    /// D5.2D004 - V.04
    /// </summary>
    public enum PayeeCodeV4
    {
        /// <summary>
        /// In V4 the dentist is 4 and 3 is reserved.
        /// </summary>
        PayTheSubscriber = 1, PayOtherThirdParty, Reserved, PayTheDentist
    }
}
