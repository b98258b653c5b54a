/*
 * Loads a PEM certificate from the test data and checks that GetCertificateDetails fills in the
 * holder's name, email and issuer. It also checks the provider and office numbers with each one's
 * own issuer value, and that Signature equals the certificate's thumbprint.
 */
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Xunit;
using ZENLELIX.Common;

namespace EvtaTro.Tests.Common
{
    public class CertificateHelperTests
    {
        [Fact]
        public void GetCertificateDetails_ReadsTheHolderAndSplitsProviderAndOffice()
        {
            // The path is relative to the working directory, so the Data folder must be present
            // there.
            var certificate = new X509Certificate2(Path.Combine("Data", "Common", "ProviderCertificate.pem"));

            var detail = CertificateHelper.GetCertificateDetails(certificate);

            Assert.Equal("Dr. Ada Tooth", detail.Name);
            Assert.Equal("ada@example.com", detail.Email);
            Assert.Equal("EvtaTro Test", detail.Issuer);
            Assert.Equal("123456789", detail.ProviderNumber);
            Assert.Equal("1.2.3.4.5", detail.PartyIssuer);
            Assert.Equal("1234", detail.OfficeNumber);
            Assert.Equal("1.2.3.4.6", detail.SiteIssuer);
            Assert.Equal(certificate.Thumbprint, detail.Signature);
        }
    }
}
