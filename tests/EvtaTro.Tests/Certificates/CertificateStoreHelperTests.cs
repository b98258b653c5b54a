using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using TORVATEC2.Core.Certificate;
using Xunit;
using ZENLELIX.Common.Logging;

namespace EvtaTro.Tests.Certificates
{
    /// <summary>
    /// Data/Certificates holds certificates made once with openssl the way
    /// stubs/provider-certificate/install.sh makes its own (3DES .pfx, password "test"):
    /// ada-old and ada-new (provider 123456789, office 1234, "Dr. A. Tooth" and "Dr. Ada Tooth",
    /// valid until 2125 and 2126) and, for provider 987654321, office 5678, expired, other-issuer
    /// (issued by "Other Test CA") and no-key (a .cer only); no-dot, whose "ID OID" part has no
    /// "." before its provider number 555000111, so it names no provider. They go into a store of
    /// the tests' own, so "My" keeps its certificates.
    /// </summary>
    public class CertificateStoreHelperTests : IDisposable
    {
        private const string TestStoreName = "EvtaTroTest";
        private static readonly string DataFolder = Path.Combine(AppContext.BaseDirectory, "Data", "Certificates");

        public CertificateStoreHelperTests()
        {
            using (var store = new X509Store(TestStoreName, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                foreach (var pfx in Directory.GetFiles(DataFolder, "*.pfx"))
                {
                    // Mono keeps a private key only when certmgr imports it; the key is found by
                    // its certificate's hash, whatever store holds the certificate.
                    using (var certmgr = Process.Start(new ProcessStartInfo("certmgr", $"-importKey -c -p test My \"{pfx}\"") { UseShellExecute = false, RedirectStandardOutput = true }))
                    {
                        certmgr.StandardOutput.ReadToEnd();
                        certmgr.WaitForExit();
                    }
                    store.Add(new X509Certificate2(pfx, "test"));
                }
                store.Add(new X509Certificate2(Path.Combine(DataFolder, "no-key.cer")));
            }
        }

        public void Dispose()
        {
            using (var store = new X509Store(TestStoreName, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                store.RemoveRange(new X509Certificate2Collection(store.Certificates));
            }
        }

        [Theory]
        [InlineData("EvtaTro Test Provider CA", "Dr. Ada Tooth 123456789-1234")]
        [InlineData("Other Test CA, evtatro test provider ca", "Dr. Ada Tooth 123456789-1234|Dr. Ben Molar 987654321-5678")]
        public void GetMostRecentUserCertificatesFromCertificateStore_ReturnsTheNewestCurrentCertificateWithKeyPerPair(string issuedBy, string expected)
        {
            var logger = new Logger("CertificateTests", Path.Combine(Path.GetTempPath(), "EvtaTroCertificateTests"));
            var helper = new CertificateStoreHelper(issuedBy, logger, new WindowsCertificateStore(TestStoreName, StoreLocation.CurrentUser, logger, 5));

            var certificates = helper.GetMostRecentUserCertificatesFromCertificateStore();

            Assert.Equal(expected.Split('|'), certificates.Select(c => $"{c.Name} {c.ProviderId}-{c.OfficeId}").OrderBy(c => c));
        }
    }
}
