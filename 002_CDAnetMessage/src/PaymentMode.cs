namespace CDAnetMessage
{
    /// <summary>
    /// D5.2D006 - V.04    
    /// </summary>
    public enum PaymentMode
    {
        /// <summary>
        /// Values 1-4; 0 is not a defined member.
        /// </summary>
        Monthly = 1,
        Bimonthly,
        Quarterly,
        EveryFourMonths
    }
}
