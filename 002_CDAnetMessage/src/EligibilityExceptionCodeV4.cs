/*
 * Lists the V.04 eligibility exception codes numbered one to four, with CodeNotApplicable last at
 * four.
 */
namespace CDAnetMessage
{
    /// <summary>
    /// B5.2B026 - V.04    
    /// </summary>
    public enum EligibilityExceptionCodeV4
    {
        PatientIsAFullTimeStudent = 1,
        PatientIsDisabled,
        PatientIsADisabledStudent,
        CodeNotApplicable
    }
}
