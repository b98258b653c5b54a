/*
 * Lists the V.02 eligibility exception codes, numbered from zero in declaration order.
 */
namespace CDAnetMessage
{
    /// <summary>
    /// B5.2B021 - V.02    
    /// </summary>
    public enum EligibilityExceptionCodeV2
    {
        CodeNotApplicable,
        PatientIsAStudent,
        PatientIsDisabled,
        PatientIsADisabledStudent
    }
}
