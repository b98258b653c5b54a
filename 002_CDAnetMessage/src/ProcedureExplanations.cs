namespace CDAnetMessage
{
    /// <summary>
    /// Per-procedure benefit results; the constructor fills each G and F field for the given
    /// version and transaction type.
    /// </summary>
    public class ProcedureExplanations
    {
        public ProcedureExplanations(string version, string type)
        {
            ReflectionHelper.SetDefaultValue(this, version, type);
        }

        /// <summary>
        /// Line number of the procedure (sequencing of procedures within a claim)
        /// </summary>
        public int F07 { get; internal set; }

        /// <summary>
        /// Line number of the procedure (sequencing of procedures within a claim)
        /// </summary>
        [IgnoreSetDefault]
        public int ProcedureLineNumber
        {
            get { return F07; }
            internal set { F07 = value; }
        }

        /// <summary>
        /// Eligible amount for this procedure
        /// </summary>
        /// <exceptions>
        /// If the lab is covered with the professional fee then the amount should be
        /// included here too
        /// </exceptions>
        public double G12 { get; internal set; }

        /// <summary>
        /// Eligible amount for this procedure
        /// </summary>
        /// <exceptions>
        /// If the lab is covered with the professional fee then the amount should be
        /// included here too
        /// </exceptions>
        [IgnoreSetDefault]
        public double EligibleAmount
        {
            get { return G12; }
            internal set { G12 = value; }
        }

        /// <summary>
        /// Portion of eligible amount deducted as deductible (e.g., professional
        /// versus lab deductibles)
        /// </summary>
        public double G13 { get; internal set; }

        /// <summary>
        /// Portion of eligible amount deducted as deductible (e.g., professional
        /// versus lab deductibles)
        /// </summary>
        [IgnoreSetDefault]
        public double DeductibleAmount
        {
            get { return G13; }
            internal set { G13 = value; }
        }

        /// <summary>
        /// Eligible percentage to be paid
        /// </summary>
        public int G14 { get; internal set; }

        /// <summary>
        /// Eligible percentage to be paid
        /// </summary>
        [IgnoreSetDefault]
        public int EligiblePercentage
        {
            get { return G14; }
            internal set { G14 = value; }
        }

        /// <summary>
        /// Total benefit amount
        /// </summary>
        public double G15 { get; internal set; }

        /// <summary>
        /// Total benefit amount
        /// </summary>
        [IgnoreSetDefault]
        public double BenefitAmountfortheProcedure
        {
            get { return G15; }
            internal set { G15 = value; }
        }

        /// <summary>
        /// Eligible amount
        /// </summary>
        [SetOnlyIfExistInTxn("04:21,04:23")]
        public double G43 { get; internal set; }

        /// <summary>
        /// Eligible amount
        /// </summary>
        [IgnoreSetDefault]
        [SetOnlyIfExistInTxn("04:21,04:23")]
        public double EligibleAmountforLabProcedureCode1
        {
            get { return G43; }
            internal set { G43 = value; }
        }

        /// <summary>
        /// Deductible amount
        /// </summary>
        [SetOnlyIfExistInTxn("04:21,04:23")]
        public double G56 { get; internal set; }

        /// <summary>
        /// Deductible amount
        /// </summary>
        [IgnoreSetDefault]
        [SetOnlyIfExistInTxn("04:21,04:23")]
        public double DeductibleAmountforLabProcedureCode1
        {
            get { return G56; }
            internal set { G56 = value; }
        }

        /// <summary>
        /// Eligible percentage
        /// </summary>
        [SetOnlyIfExistInTxn("04:21,04:23")]
        public int G57 { get; internal set; }

        /// <summary>
        /// Eligible percentage
        /// </summary>
        [IgnoreSetDefault]
        [SetOnlyIfExistInTxn("04:21,04:23")]
        public int EligiblePercentageforLabProcedure1
        {
            get { return G57; }
            internal set { G57 = value; }
        }

        /// <summary>
        /// Benefit amount paid
        /// </summary>
        [SetOnlyIfExistInTxn("04:21,04:23")]
        public double G58 { get; internal set; }

        /// <summary>
        /// Benefit amount paid
        /// </summary>
        [IgnoreSetDefault]
        [SetOnlyIfExistInTxn("04:21,04:23")]
        public double BenefitAmountforLabProcedureCode1
        {
            get { return G58; }
            internal set { G58 = value; }
        }

        /// <summary>
        /// Eligible amount
        /// </summary>
        [SetOnlyIfExistInTxn("04:21,04:23")]
        public double G02 { get; internal set; }

        /// <summary>
        /// Eligible amount
        /// </summary>
        [IgnoreSetDefault]
        [SetOnlyIfExistInTxn("04:21,04:23")]
        public double EligibleAmountforLabProcedureCode2
        {
            get { return G02; }
            internal set { G02 = value; }
        }

        /// <summary>
        /// Deductible amount
        /// </summary>
        [SetOnlyIfExistInTxn("04:21,04:23")]
        public double G59 { get; internal set; }

        /// <summary>
        /// Deductible amount
        /// </summary>
        [IgnoreSetDefault]
        [SetOnlyIfExistInTxn("04:21,04:23")]
        public double DeductibleAmountforLabProcedureCode2
        {
            get { return G59; }
            internal set { G59 = value; }
        }

        /// <summary>
        /// Eligible percentage
        /// </summary>
        [SetOnlyIfExistInTxn("04:21,04:23")]
        public int G60 { get; internal set; }

        /// <summary>
        /// Eligible percentage
        /// </summary>
        [IgnoreSetDefault]
        [SetOnlyIfExistInTxn("04:21,04:23")]
        public int EligiblePercentageforLabProcedureCode2
        {
            get { return G60; }
            internal set { G60 = value; }
        }

        /// <summary>
        /// Benefit amount paid
        /// </summary>
        [SetOnlyIfExistInTxn("04:21,04:23")]
        public double G61 { get; internal set; }

        /// <summary>
        /// Benefit amount paid
        /// </summary>
        [IgnoreSetDefault]
        [SetOnlyIfExistInTxn("04:21,04:23")]
        public double BenefitAmountforLabProcedureCode2
        {
            get { return G61; }
            internal set { G61 = value; }
        }

        /// <summary>
        /// First note number (serial number) pertaining to this procedure (the second,
        /// where needed, is carried in G17). The note itself is listed in the
        /// Explanations of Benefits section of this transaction
        /// </summary>
        public int G16 { get; internal set; }

        /// <summary>
        /// First note number (serial number) pertaining to this procedure (the second,
        /// where needed, is carried in G17). The note itself is listed in the
        /// Explanations of Benefits section of this transaction
        /// </summary>
        [IgnoreSetDefault]
        public int ExplanationNoteNumber1
        {
            get { return G16; }
            internal set { G16 = value; }
        }

        /// <summary>
        /// Second note number (serial number) pertaining to this procedure. The note
        /// itself is listed in the Explanations of Benefits section of this
        /// transaction
        /// </summary>
        public int G17 { get; internal set; }

        /// <summary>
        /// Second note number (serial number) pertaining to this procedure. The note
        /// itself is listed in the Explanations of Benefits section of this
        /// transaction
        /// </summary>
        [IgnoreSetDefault]
        public int ExplanationNoteNumber2
        {
            get { return G17; }
            internal set { G17 = value; }
        }
    }
}
