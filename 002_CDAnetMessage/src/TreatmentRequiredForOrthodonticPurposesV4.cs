/*
 * Same Yes and No values as V2, plus Oui at 79.
 */
namespace CDAnetMessage
{
    public enum TreatmentRequiredForOrthodonticPurposesV4 : int
    {
        Yes = 89,
        Oui = 79,
        No = 78
    }
}
