/*
 * Runs a bash script that installs a test provider certificate. It then finds that certificate in
 * the current user's "My" store through CertificateStoreHelper and uses its provider and office to
 * get a session token from the SecureSend server of the shared class fixture. Calling GetProvinces
 * with that token and getting 13 provinces back shows the sign-in succeeded.
 * InstallTestCertificate is internal static so that other tests can run the same installation.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using EvtaTro.Tests.SecureSend;
using TORVATEC2.Core.Certificate;
using Xunit;
using ZENLELIX.Common.Logging;

namespace EvtaTro.Tests.Certificates
{
    public class CertificateSignInTests : IClassFixture<SecureSendServerFixture>
    {
        private readonly SecureSendServerFixture _server;

        public CertificateSignInTests(SecureSendServerFixture server) => _server = server;

        [Fact]
        public void TheInstalledTestCertificate_IsListedAndSignsIn()
        {
            InstallTestCertificate();
            var logger = new Logger("CertificateTests", Path.Combine(Path.GetTempPath(), "EvtaTroCertificateTests"));
            var certificates = new CertificateStoreHelper("EvtaTro Test Provider CA", logger,
                new WindowsCertificateStore("My", StoreLocation.CurrentUser, logger, 5)).GetMostRecentUserCertificatesFromCertificateStore();
            // Assert.Single with a predicate fails when no certificate, or more than one, has
            // provider 123456789 and office 1234.
            var ada = Assert.Single(certificates, c => c.ProviderId == "123456789" && c.OfficeId == "1234");

            // The certificate's Name is what requests the session token, and the client is
            // configured with the same issuer name as the store helper.
            var token = new SecureSendLibrary.SecureSend(_server.BaseUrl, "EvtaTro Test Provider CA", 60, ada.ProviderId, ada.OfficeId).GetSessionToken(ada.Name);

            Assert.Equal("Dr. Ada Tooth", ada.Name);
            Assert.Equal(13, new SecureSendLibrary.SecureSend(_server.BaseUrl).GetProvinces(token).Count);
        }

        /// <summary>
        /// Runs stubs/provider-certificate/install.sh, which leaves an installed certificate as it is.
        /// </summary>
        internal static void InstallTestCertificate()
        {
            var folder = new DirectoryInfo(AppContext.BaseDirectory);
            // Walks up from the build output folder until it reaches the folder that holds the
            // script, which then serves as the script's working directory.
            while (!File.Exists(Path.Combine(folder.FullName, "stubs", "provider-certificate", "install.sh")))
                folder = folder.Parent;
            using (var install = Process.Start(new ProcessStartInfo("bash", "stubs/provider-certificate/install.sh") { WorkingDirectory = folder.FullName, UseShellExecute = false, RedirectStandardOutput = true }))
            {
                // Reading the output to its end before WaitForExit stops a full output pipe from
                // blocking the script. An exit code of 0 is required.
                install.StandardOutput.ReadToEnd();
                install.WaitForExit();
                Assert.Equal(0, install.ExitCode);
            }
        }
    }
}
