namespace CDAnetMessage
{
    /// <summary>
    /// D5.2D003 - V.02
    /// </summary>
    public enum PayeeCodeV2
    {
        /// <summary>
        /// Values 0-2 by order, unlike the V4 codes.
        /// </summary>
        PayTheDentist,
        PayTheSubscriber,
        PayOtherThirdParty
    }
}
