/*
 * Referral reasons as consecutive integers 1 to 13, plus None at 0.
 */
namespace CDAnetMessage
{
    public enum ReferralReasonCode : int
    {
        /// <summary>
        /// None is 0, so default and unset fields of this type read as None.
        /// </summary>
        None = 0,
        PathologicalAnomalies = 1,
        Disabledphysicalormental = 2,
        ComplexityofTreatment = 3,
        SeizureDisorders = 4,
        ExtensiveSurgery = 5,
        SurgicalComplexity = 6,
        Rampantdecay = 7,
        MedicalHistorytoprovidedetailsuponrequest = 8,
        TemporalMandibularJointAnomalies = 9,
        AccidentalInjury = 10,
        Anaesthesiacomplicationslocalorgeneral = 11,
        DevelopmentalAnomalies = 12,
        BehavioralManagement = 13

    }
}
