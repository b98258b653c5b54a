namespace TORVATEC2.Core.Certificate
{
    /// <summary>
    /// A provider certificate of the user's store as the program offers it: the provider and
    /// office it acts for, the holder's name, and the text shown in the certificate lists.
    /// </summary>
    public class CertificateDetail
    {
        public string ProviderId { get; set; }
        public string OfficeId { get; set; }
        public string Name { get; set; }
        public string CertName { get; set; }
    }
}
