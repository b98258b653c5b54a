namespace EvtaTro.Common
{
    /// <summary>
    /// The English strings of <see cref="QUATAVIOCommonLocalization"/>, held in CommonEnglishLocalization.resx.
    /// </summary>
    internal class CommonEnglishLocalization
    {
    }
}
