namespace CDAnetMessage
{
    /// <summary>
    /// Values are message codes, not ordinal positions; only the first member means a secondary
    /// record is actually included.
    /// </summary>
    public enum SecondaryCoverageFlag : int
    {
        //
        // Summary:
        //     A secondary plan record is included
        YesSecondaryRecordIncluded = 89,
        //
        // Summary:
        //     There is no secondary coverage and no secondary record is included
        NoSecondaryCoverageAndNoSecondaryRecord = 78,
        //
        // Summary:
        //     This indicates that there is secondary coverage but the details are unknown
        //     and no secondary record is included
        YesThereIsSecondaryCoverageButTheDetailsAreUnknownNoSecondaryRecordIsIncluded = 88
    }
}
