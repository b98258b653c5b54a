/*
 * Holds the fields that CertificateHelper reads from one X.509 certificate, including the provider
 * and office numbers it splits off the end of the issuer identifiers.
 */
using System;

namespace ZENLELIX.Common
{
    public class CertificateDetail
    {
        public string Name { get; set; }
        public string Email { get; set; }
        public string Issuer { get; set; }
        public string ProviderNumber { get; set; }
        public string OfficeNumber { get; set; }
        public string SerialNumber { get; set; }
        public string PartyType { get; set; }
        public string PartyIssuer { get; set; }
        public string SiteIssuer { get; set; }
        public string AdditionalPartyId { get; set; }
        public string Signature { get; set; }
        public DateTime Expiry { get; set; }
        /// <summary>
        /// Null properties become empty text in the interpolated statement. When CertificateHelper
        /// fills the object, Signature holds the certificate thumbprint.
        /// </summary>
        public string GetCertificateCreatedStatement(string accessCode)
        {
            return $"Certificate created using {accessCode} for {ProviderNumber}-{OfficeNumber} with {Signature}";
        }
    }
}
