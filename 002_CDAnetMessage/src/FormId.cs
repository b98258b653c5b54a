/*
 * Lists the form identifiers numbered one through eight in declaration order, so CDAEOBForm is 1
 * and EligibilityForm is 8.
 */
namespace CDAnetMessage
{
    /// <summary>
    /// I06.2I001 - V.02
    /// I06.2I010 - V.04
    /// </summary>
    public enum FormId
    {
        CDAEOBForm = 1,
        DentaideForm,
        ClaimAcknowledgmentForm,
        EmployerCertifiedForm,
        PlainPaperClaimForm,
        PredeterminationAcknowledgmentForm,
        PredeterminationEOBForm,
        EligibilityForm
    }
}
