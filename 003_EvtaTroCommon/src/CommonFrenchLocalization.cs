namespace EvtaTro.Common
{
    /// <summary>
    /// The French strings of <see cref="QUATAVIOCommonLocalization"/>, held in CommonFrenchLocalization.resx.
    /// </summary>
    internal class CommonFrenchLocalization
    {
    }
}
