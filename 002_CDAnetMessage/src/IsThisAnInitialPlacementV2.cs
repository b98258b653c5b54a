namespace CDAnetMessage
{
    /// <summary>
    /// D5.2F005 - V.02
    /// PROCEDURE/SERVICE INITIAL PLACEMENT FLAG (Valid only for Procedure Codes 2710, 2711, 2712, 2721, 2722, 2750, 2751, 2790, 2791,
    /// 2780, 2781 2782  2642,2643, 2644. All other procedure codes = N).
    /// </summary>
    public enum IsThisAnInitialPlacementV2
    {
        /// <summary>
        /// Codes not listed in the summary must be sent as N.
        /// </summary>
        Yes = 'Y',
        No = 'N'
    }
}
