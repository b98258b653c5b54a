using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using ZENLELIX.Common;
using ZENLELIX.Common.Logging;

namespace TORVATEC2.Core.Certificate
{
    /// <summary>
    /// Picks the provider certificates of the user out of a certificate store.
    /// </summary>
    public class CertificateStoreHelper
    {
        private readonly string _issuedBy;
        private readonly Logger _logger;
        private readonly WindowsCertificateStore _certificateStore;

        /// <param name="issuedBy">Comma-separated names (CN) of the issuers whose certificates count</param>
        public CertificateStoreHelper(string issuedBy, Logger logger, WindowsCertificateStore certificateStore)
        {
            _issuedBy = issuedBy;
            _logger = logger;
            _certificateStore = certificateStore;
        }

        /// <summary>
        /// Reloads the store and returns, for each provider-office pair, the certificate that
        /// expires last among those that have a private key, were issued by one of the issuers,
        /// have not expired and name a provider and an office in their subject.
        /// </summary>
        public List<CertificateDetail> GetMostRecentUserCertificatesFromCertificateStore()
        {
            var listConfigIssuedBy = _issuedBy.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            var userCertificates = new List<(X509Certificate2 Certificate, ZENLELIX.Common.CertificateDetail Detail)>();

            _certificateStore.ReloadAllCertificates();

            foreach (var cert in _certificateStore.Certificates)
            {
                // The issuer is compared without its leading "CN=".
                if (cert.HasPrivateKey &&
                    listConfigIssuedBy.Any(issuer => cert.Issuer.Substring(3).ToLower().Equals(issuer.Trim().ToLower())) &&
                    cert.NotAfter > DateTime.Now)
                {
                    var certificateDetail = CertificateHelper.GetCertificateDetails(cert);
                    if (!string.IsNullOrWhiteSpace(certificateDetail.ProviderNumber) &&
                        !string.IsNullOrWhiteSpace(certificateDetail.OfficeNumber))
                    {
                        userCertificates.Add((cert, certificateDetail));
                    }
                }
            }

            var mostRecent = userCertificates
                .GroupBy(c => new { c.Detail.ProviderNumber, c.Detail.OfficeNumber })
                .Select(g => g.OrderByDescending(c => c.Certificate.NotAfter).First().Detail)
                .Select(d => new CertificateDetail
                {
                    ProviderId = d.ProviderNumber,
                    OfficeId = d.OfficeNumber,
                    Name = d.Name,
                    CertName = $"{d.Name} ({d.ProviderNumber}-{d.OfficeNumber})"
                })
                .ToList();

            _logger.Info($"Found {mostRecent.Count} provider certificate(s) in the certificate store.");
            return mostRecent;
        }
    }
}
