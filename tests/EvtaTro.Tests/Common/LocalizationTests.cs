/*
 * Checks the text that QUATAVIOCommonLocalization returns for each UI culture, and how
 * ServiceManagement turns an InvalidOperationException into a message. Each culture is read inside
 * its own application domain, and the culture and the resulting text pass between the domains
 * through SetData and GetData. Only fr-CA gives French; en-CA and fr-FR both give the English
 * text.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using EvtaTro.Common;
using Xunit;

namespace EvtaTro.Tests.Common
{
    public class LocalizationTests
    {
        private const string EnglishAdminText = "Administrator privileges are required to change the service.";

        /// <summary>
        /// The language is fixed when the class is first touched, so each culture gets a fresh
        /// application domain.
        /// </summary>
        [Theory]
        [InlineData("en-CA", EnglishAdminText)]
        [InlineData("fr-FR", EnglishAdminText)]
        [InlineData("fr-CA", "Des privilèges d'administrateur sont requis pour modifier le service.")]
        public void QUATAVIOCommonLocalization_AnswersInFrenchOnlyForFrCA(string culture, string expected)
        {
            // The new domain reuses the current setup information, so it loads the same assemblies
            // from the same folder.
            var domain = AppDomain.CreateDomain(culture, null, AppDomain.CurrentDomain.SetupInformation);
            // The caller's UI culture is saved and restored in finally, so the culture set in the
            // callback does not stay on this thread.
            var uiCulture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                domain.SetData("culture", culture);
                // DoCallBack runs a static method that cannot return a value, so the text comes
                // back through the domain's "text" slot.
                domain.DoCallBack(ReadAdminPrivilegesRequired);
                Assert.Equal(expected, domain.GetData("text"));
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = uiCulture;
                AppDomain.Unload(domain);
            }
        }

        private static void ReadAdminPrivilegesRequired()
        {
            var domain = AppDomain.CurrentDomain;
            // The culture is set before the localization class is first used in this domain, since
            // that first use fixes the language.
            Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo((string)domain.GetData("culture"));
            domain.SetData("text", QUATAVIOCommonLocalization.GetString("AdminPrivilegesRequired"));
        }

        [Fact]
        public void HandleInvalidOperationException_MapsTheWin32ErrorOfTheServiceManager()
        {
            // Win32 error 5 maps to AdminPrivilegesRequired and error 1069 to ServiceLogonFailure.
            // Any other inner code gives the inner exception's message, and with no inner
            // exception the outer message is returned.
            Assert.Equal(QUATAVIOCommonLocalization.GetString("AdminPrivilegesRequired"),
                ServiceManagement.HandleInvalidOperationException(new InvalidOperationException("outer", new Win32Exception(5))));
            Assert.Equal(QUATAVIOCommonLocalization.GetString("ServiceLogonFailure"),
                ServiceManagement.HandleInvalidOperationException(new InvalidOperationException("outer", new Win32Exception(1069))));
            Assert.Equal("inner", ServiceManagement.HandleInvalidOperationException(new InvalidOperationException("outer", new Win32Exception(2, "inner"))));
            Assert.Equal("outer", ServiceManagement.HandleInvalidOperationException(new InvalidOperationException("outer")));
        }
    }
}
