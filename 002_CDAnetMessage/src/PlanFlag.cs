/*
 * Names the plan flag values; members use explicit, non-consecutive integers.
 */
namespace CDAnetMessage
{
    public enum PlanFlag : int
    {
        NotApplicable = 32,
        NewfoundlandMCPPlanProvincialMedicalPlan = 65,
        VeteransAffairsPlan = 86
    }
}
