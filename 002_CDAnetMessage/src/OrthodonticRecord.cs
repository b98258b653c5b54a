using System;

namespace CDAnetMessage
{
    /// <summary>
    /// Plain data holder with no version-based defaults; fields stay at their C# defaults (zero,
    /// DateTime.MinValue) until set.
    /// </summary>
    public class OrthodonticRecord
    {
        /// <summary>
        /// Date estimated for commencement of Orthodontic treatment
        /// </summary>
        public DateTime EstimatedTreatmentStartingDate { get; set; }

        /// <summary>
        /// The fee charged for the Pretreatment Examination.
        /// </summary>
        public double FirstExaminationFee { get; set; }

        /// <summary>
        /// The fee charged for the Diagnostic Phase of the Active Treatment Time.
        /// </summary>
        public double DiagnosticPhaseFee { get; set; }

        /// <summary>
        /// The initial payment for the treatment.
        /// </summary>
        public double InitialPayment { get; set; }

        /// <summary>
        /// The specific months in which the anticipated payments are to be made.
        /// </summary>
        public PaymentMode PaymentMode { get; set; }

        /// <summary>
        /// Unit is not fixed by this class; keep it consistent with whatever writer serializes the
        /// record.
        /// </summary>
        public int TreatmentDuration { get; set; }

        public int NumberofAnticipatedPayments { get; set; }

        public double AnticipatedPaymentAmount { get; set; }
    }
}
