using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using EvtaTro.Tests.SecureSend;
using Microsoft.Extensions.Configuration;
using QuariVio.Common;
using Xunit;
using SecureSendPage = EvtaTro.SecureSend;

namespace EvtaTro.Tests.App
{
    /// <summary>
    /// The main window's sign-in page against the SecureSend stand-in. Run under Xvfb.
    /// </summary>
    public class SecureSendLoginTests : IClassFixture<SecureSendServerFixture>
    {
        private readonly SecureSendServerFixture server;

        public SecureSendLoginTests(SecureSendServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// Signing in opens the Secure Send page in place of the sign-in page; logging out closes
        /// it and shows the same sign-in page again, from which a new Secure Send page opens.
        /// </summary>
        [Fact]
        public void SignIn_OpensTheSecureSendPage_AndLogoutReturnsToTheSameSignInPage()
        {
            ICDConfigurationManager.Configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
            {
                ["QuariVio:ProviderCertIssuedBy"] = "EvtaTro Test Provider CA",
                ["SecureSend:ProviderCertIssuedBy"] = "EvtaTro Test Provider CA",
                ["SecureSend:WebApiBaseUrl"] = server.BaseUrl
            }).Build();
            // What SecureSend's static constructor does, again: another test may have run it first.
            SecureSendPage.secureSendHelper = new SecureSendHelper(server.BaseUrl, "EvtaTro Test Provider CA", 60, ZENLELIXLoggerManager.Logger, 20);
            Program.FormMethods = new FormMethods();
            try
            {
                using (var mainWindow = new EvtaTroForm())
                {
                    mainWindow.Show();
                    var login = mainWindow.Controls.OfType<SecureSendLogin>().Single();

                    var firstPage = SignIn(mainWindow, login);
                    ((Button)firstPage.Controls["LogoutButton"]).PerformClick();
                    Application.DoEvents();

                    Assert.False(SecureSendPage.IsSessionActive());
                    Assert.Same(login, mainWindow.Controls.OfType<Form>().Single());
                    Assert.True(login.Visible);
                    Assert.Empty(login.Controls["PasswordTextBox"].Text);
                    var secondPage = SignIn(mainWindow, login);
                    Assert.NotSame(firstPage, secondPage);
                    // Logged out again, so that no session is left for the pages of other tests.
                    ((Button)secondPage.Controls["LogoutButton"]).PerformClick();
                    Application.DoEvents();
                }
            }
            finally
            {
                ICDConfigurationManager.ReloadICDConfigurations();
            }
        }

        private static SecureSendPage SignIn(EvtaTroForm mainWindow, SecureSendLogin login)
        {
            login.Controls["UserNameTextBox"].Text = "dentist1";
            login.Controls["PasswordTextBox"].Text = "Secret#1";
            ((Button)login.Controls["SignInButton"]).PerformClick();
            Application.DoEvents();

            Assert.True(SecureSendPage.IsSessionActive());
            Assert.False(login.Visible);
            var page = mainWindow.Controls.OfType<SecureSendPage>().Single();
            Assert.True(page.Visible);
            Assert.Equal(page.Text, mainWindow.Text);
            return page;
        }
    }
}
