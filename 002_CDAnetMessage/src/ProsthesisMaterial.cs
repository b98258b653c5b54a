/*
 * Prosthesis material kinds numbered 0 to 6; 0 (NotApplicable) is the default value.
 */
namespace CDAnetMessage
{
    public enum ProsthesisMaterial : int
    {
        NotApplicable = 0,
        FixedBridge = 1,
        MarylandBridge = 2,
        DentureAcrylic = 3,
        DentureChromeCobalt = 4,
        ImplantFixed = 5,
        ImplantRemovable = 6
    }
}
