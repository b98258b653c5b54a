namespace CDAnetMessage
{
    /// <summary>
    /// PROCEDURE/SERVICE INITIAL PLACEMENT FLAG (Valid only for Procedure Codes 2710, 2711, 2712, 2721, 2722, 2750, 2751, 2790, 2791,
    /// 2780, 2781, 2782, 2642, 2643, 2644.
    /// All other procedure codes = X).
    /// </summary>
    public enum IsThisAnInitialPlacementV4
    {
        /// <summary>
        /// O is the French yes; X marks procedures that are not listed.
        /// </summary>
        Yes = 'Y',
        Oui = 'O',
        No = 'N',
        NotDentureCrownOrBridge = 'X'
    }
}
