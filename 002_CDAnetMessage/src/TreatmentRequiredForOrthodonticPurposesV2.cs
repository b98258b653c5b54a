/*
 * Orthodontic-purpose flag with Yes and No; its V4 counterpart adds Oui.
 */
namespace CDAnetMessage
{
    public enum TreatmentRequiredForOrthodonticPurposesV2 : int
    {
        Yes = 89,
        No = 78
    }
}
