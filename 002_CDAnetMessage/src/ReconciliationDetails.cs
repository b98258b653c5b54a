namespace CDAnetMessage
{
    /// <summary>
    /// Payment reconciliation line; B02 and B03 are defaulted only for transaction 04:16.
    /// </summary>
    public class ReconciliationDetails
    {
        public ReconciliationDetails(string version, string type)
        {
            ReflectionHelper.SetDefaultValue(this, version, type);
        }

        /// <summary>
        /// Sequence number for use in Package Exceptions and to uniquely identify
        /// transactions, together with Transaction Code and Office Tracking
        /// Identification of the submitter's QUATAVIO Provider Number.
        /// </summary>
        public int A02 { get; internal set; }

        /// <summary>
        /// Sequence number for use in Package Exceptions and to uniquely identify
        /// transactions, together with Transaction Code and Office Tracking
        /// Identification of the submitter's QUATAVIO Provider Number.
        /// </summary>
        [IgnoreSetDefault]
        public int OfficeSequenceNumber
        {
            get { return A02; }
            internal set { A02 = value; }
        }

        /// <summary>
        /// Identification number of the carrier (insurer).
        /// </summary>
        public int A05 { get; internal set; }

        /// <summary>
        /// Identification number of the carrier (insurer).
        /// </summary>
        [IgnoreSetDefault]
        public int CarrierIdentificationNumber
        {
            get { return A05; }
            internal set { A05 = value; }
        }

        /// <summary>
        /// QUATAVIO Dental provider identification number for the dentist submittring the
        /// claim
        /// </summary>
        public string B01 { get; internal set; }

        /// <summary>
        /// QUATAVIO Dental provider identification number for the dentist submittring the
        /// claim
        /// </summary>
        [IgnoreSetDefault]
        public string QUATAVIOProviderNumber
        {
            get { return B01; }
            internal set { B01 = value; }
        }

        /// <summary>
        /// Identification number the service provider's assignment for the additional
        /// practice unit in which service was provided. This number is used when the
        /// service provider is associated with more than one practitioner profile
        /// (practice location, or dba Doing Business as)
        /// </summary>
        [SetOnlyIfExistInTxn("04:16")]
        public string B02 { get; internal set; }

        /// <summary>
        /// Identification number the service provider's assignment for the additional
        /// practice unit in which service was provided. This number is used when the
        /// service provider is associated with more than one practitioner profile
        /// (practice location, or dba Doing Business as)
        /// </summary>
        [IgnoreSetDefault]
        [SetOnlyIfExistInTxn("04:16")]
        public string ProviderOfficeNumber
        {
            get { return B02; }
            internal set { B02 = value; }
        }
        /// <summary>
        /// QUATAVIO Dental number for billing provider. On the standard claim form, the
        /// billing provider is the Professional Corporation number of the dental
        /// corporation if the dentist billing is an employee of that corporation. The
        /// Service Bureau identifies the appropriate number to use from the contract
        /// with the Provider
        /// </summary>
        [SetOnlyIfExistInTxn("04:16")]
        public string B03 { get; internal set; }

        /// <summary>
        /// QUATAVIO Dental number for billing provider. On the standard claim form, the
        /// billing provider is the Professional Corporation number of the dental
        /// corporation if the dentist billing is an employee of that corporation. The
        /// Service Bureau identifies the appropriate number to use from the contract
        /// with the Provider
        /// </summary>
        [IgnoreSetDefault]
        [SetOnlyIfExistInTxn("04:16")]
        public string BillingProviderNumber
        {
            get { return B03; }
            internal set { B03 = value; }
        }

        /// <summary>
        /// The dentist's serial number for the procedure, is used with the Carrier
        /// Identification number, to uniquely identify the transaction
        /// </summary>
        /// <example>
        /// This is used to track the dentist service transaction, incase of recycled
        /// isssue the dentist offices can refer to transaction accordingly
        /// </example>
        public string G01 { get; internal set; }

        /// <summary>
        /// The dentist's serial number for the procedure, is used with the Carrier
        /// Identification number, to uniquely identify the transaction
        /// </summary>
        /// <example>
        /// This is used to track the dentist service transaction, incase of recycled
        /// isssue the dentist offices can refer to transaction accordingly
        /// </example>
        [IgnoreSetDefault]
        public string TransactionReferenceNumber
        {
            get { return G01; }
            internal set { G01 = value; }
        }

        /// <summary>
        ///  Total amount that is paid to the provider
        /// </summary>
        public double G38 { get; internal set; }

        /// <summary>
        ///  Total amount that is paid to the provider
        /// </summary>
        [IgnoreSetDefault]
        public double TransactionPayment
        {
            get { return G38; }
            internal set { G38 = value; }
        }
    }
}
