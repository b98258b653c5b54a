using System;

namespace CDAnetMessage
{
    /// <summary>
    /// Claimed procedure line; default values come from the version and transaction type given to
    /// the constructor.
    /// </summary>
    public class Procedures
    {
        public Procedures(string version, string type)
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
        /// Code for the dental procedure performed
        /// </summary>
        public string F08 { get; internal set; }

        /// <summary>
        /// Code for the dental procedure performed
        /// </summary>
        [IgnoreSetDefault]
        public string ProcedureCode
        {
            get { return F08; }
            internal set { F08 = value; }
        }

        /// <summary>
        /// Date that this dental procedure was performed or completed
        /// </summary>
        [SetOnlyIfExistInTxn("02:01,04:01,04:07")]
        public DateTime F09 { get; internal set; }

        /// <summary>
        /// Date that this dental procedure was performed or completed
        /// </summary>
        [IgnoreSetDefault]
        [SetOnlyIfExistInTxn("02:01,04:01,04:07")]
        public DateTime DateofService
        {
            get { return F09; }
            internal set { F09 = value; }
        }

        /// <summary>
        /// International tooth/arch sextant/quadrant designation from the ADA's ADA
        /// Dental Filing System (01-98)
        /// </summary>
        public int F10 { get; internal set; }

        /// <summary>
        /// International tooth/arch sextant/quadrant designation from the ADA's ADA
        /// Dental Filing System (01-98)
        /// </summary>
        [IgnoreSetDefault]
        public int InternationalTooth
        {
            get { return F10; }
            internal set { F10 = value; }
        }

        /// <summary>
        /// International tooth/arch sextant/quadrant designation from the ADA's ADA
        /// Dental Filing System (01-98)
        /// </summary>
        [IgnoreSetDefault]
        public int InternationalToothSextantQuadorArch
        {
            get { return F10; }
            internal set { F10 = value; }
        }

        /// <summary>
        /// Tooth surfaces to which procedure was applied
        /// </summary>
        public string F11 { get; internal set; }

        /// <summary>
        /// Tooth surfaces to which procedure was applied
        /// </summary>
        [IgnoreSetDefault]
        public string ToothSurface
        {
            get { return F11; }
            internal set { F11 = value; }
        }

        /// <summary>
        /// Total amount for Dentist's service as billed by the dental office,
        /// including taxes (GST and PST) where applicable
        /// </summary>
        public double F12 { get; internal set; }

        /// <summary>
        /// Total amount for Dentist's service as billed by the dental office,
        /// including taxes (GST and PST) where applicable
        /// </summary>
        [IgnoreSetDefault]
        public double DentistsFeeClaimed
        {
            get { return F12; }
            internal set { F12 = value; }
        }

        /// <summary>
        /// Procedure Code for Lab Procedure 1
        /// </summary>
        [SetOnlyIfExistInTxn("04:01,04:07,04:03")]
        public string F34 { get; internal set; }

        /// <summary>
        /// Procedure Code for Lab Procedure 1
        /// </summary>
        [IgnoreSetDefault]
        [SetOnlyIfExistInTxn("04:01,04:07,04:03")]
        public string LabProcedureCode1
        {
            get { return F34; }
            internal set { F34 = value; }
        }

        /// <summary>
        /// Lab procedure fee including GST and PST where applicable
        /// </summary>
        public double F13 { get; internal set; }

        /// <summary>
        /// Lab procedure fee including GST and PST where applicable
        /// </summary>
        [IgnoreSetDefault]
        public double LabFee
        {
            get { return F13; }
            internal set { F13 = value; }
        }

        /// <summary>
        /// Lab procedure fee including GST and PST where applicable
        /// </summary>
        [IgnoreSetDefault]
        public double LabProcedureFee1
        {
            get { return F13; }
            internal set { F13 = value; }
        }

        /// <summary>
        /// Time involved in performing the procedure when required(Examples: general
        /// anaesthesia, IV sedation, tissue grafting, root canal
        /// </summary>
        /// <exceptions>
        /// This Unit of Time is a medical time. Medical time is billed in 15-minute
        /// units. If a dentist spends 10 minutes in general anaesthesia, he would
        /// claim one unit. If he were to spend 38 minutes, he would claim(and should
        /// be reimbursed for) two units.
        /// </exceptions>
        [SetOnlyIfExistInTxn("02:01,02:03")]
        public double F14 { get; internal set; }

        /// <summary>
        /// Time involved in performing the procedure when required(Examples: general
        /// anaesthesia, IV sedation, tissue grafting, root canal
        /// </summary>
        /// <exceptions>
        /// This Unit of Time is a medical time. Medical time is billed in 15-minute
        /// units. If a dentist spends 10 minutes in general anaesthesia, he would
        /// claim one unit. If he were to spend 38 minutes, he would claim(and should
        /// be reimbursed for) two units.
        /// </exceptions>
        [IgnoreSetDefault]
        [SetOnlyIfExistInTxn("02:01,02:03")]
        public TimeSpan UnitofTime
        {
            // Throws if F14 is not a multiple of 0.25, so a raw value like 0.3 makes this getter
            // fail.
            get { return F14.DoubleToTimeSpan(); }
            // Partial units are dropped: 38 minutes becomes 2 units, 0.5 hours, not a rounded-up
            // value.
            internal set { F14 = value.TimeSpanToDouble(); }
        }

        /// <summary>
        /// Code describing the type of procedure performed, such as
        /// limited/intermediate/comprehensive oral evaluation, or Removable appliance
        /// type:
        /// </summary>
        /// <example>
        /// 0100 Fabrication 0500 Retention
        /// 0125 Mouthguard 0547 Removal
        /// 0150 Orthodontic 0590 Repair
        /// 0300 Preliminary 0600 Resin
        /// </example>
        /// <exceptions>
        ///This field is defined as a three-digit numeric data type, but it is an
        ///ALPHA/NUMERIC, and should be treated as text
        /// </exceptions>
        [SetOnlyIfExistInTxn("04:01,04:07,04:03")]
        public string F16 { get; internal set; }

        /// <summary>
        /// Code describing the type of procedure performed, such as
        /// limited/intermediate/comprehensive oral evaluation, or Removable appliance
        /// type:
        /// </summary>
        /// <example>
        /// 0100 Fabrication 0500 Retention
        /// 0125 Mouthguard 0547 Removal
        /// 0150 Orthodontic 0590 Repair
        /// 0300 Preliminary 0600 Resin
        /// </example>
        /// <exceptions>
        ///This field is defined as a three-digit numeric data type, but it is an
        ///ALPHA/NUMERIC, and should be treated as text
        /// </exceptions>
        [IgnoreSetDefault]
        [SetOnlyIfExistInTxn("04:01,04:07,04:03")]
        public string ProcedureTypeCodes
        {
            get { return F16; }
            internal set { F16 = value; }
        }

        /// <summary>
        /// Remarks that could relate to the description and cost of the procedure:
        /// </summary>
        /// <example>
        /// 0 No remarks
        /// 1 Implant related to pre-initial demonstration
        /// 2 Implant related to non-removable appliance
        /// </example>
        [SetOnlyIfExistInTxn("04:01,04:07,04:03")]
        public int F17 { get; internal set; }

        /// <summary>
        /// Remarks that could relate to the description and cost of the procedure:
        /// </summary>
        /// <example>
        /// 0 No remarks
        /// 1 Implant related to pre-initial demonstration
        /// 2 Implant related to non-removable appliance
        /// </example>
        [IgnoreSetDefault]
        [SetOnlyIfExistInTxn("04:01,04:07,04:03")]
        public int RemarksCode
        {
            get { return F17; }
            internal set { F17 = value; }
        }

        /// <summary>
        /// Procedure Code for Lab Procedure 2
        /// </summary>
        [SetOnlyIfExistInTxn("04:01,04:07,04:03")]
        public string F35 { get; internal set; }

        /// <summary>
        /// Procedure Code for Lab Procedure 2
        /// </summary>
        [IgnoreSetDefault]
        [SetOnlyIfExistInTxn("04:01,04:07,04:03")]
        public string LabProcedureCode2
        {
            get { return F35; }
            internal set { F35 = value; }
        }

        /// <summary>
        /// Second lab procedure fee including GST and PST where applicable
        /// </summary>
        [SetOnlyIfExistInTxn("04:01,04:07,04:03")]
        public double F36 { get; internal set; }

        /// <summary>
        /// Second lab procedure fee including GST and PST where applicable
        /// </summary>
        [IgnoreSetDefault]
        [SetOnlyIfExistInTxn("04:01,04:07,04:03")]
        public double LabProcedureFee2
        {
            get { return F36; }
            internal set { F36 = value; }
        }
    }
}
