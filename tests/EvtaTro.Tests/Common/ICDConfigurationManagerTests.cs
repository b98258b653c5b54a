/*
 * Loads a test INI file into the static ICDConfigurationManager and checks section and key
 * lookups, arrays, and numeric defaults. Each test reloads the normal configuration in finally, so
 * the test file never stays loaded for the process-wide configuration that other tests read.
 */
using System.IO;
using QuariVio.Common;
using Xunit;

namespace EvtaTro.Tests.Common
{
    public class ICDConfigurationManagerTests
    {
        [Fact]
        public void Init_LoadsTheFileFromTheProgramFolder()
        {
            try
            {
                ICDConfigurationManager.Init(Path.Combine("Data", "Common", "Test.ini"));

                Assert.Equal("FR", ICDConfigurationManager.GetValueFromSection("QuariVio", "Language"));
                // A key that does not exist gives null rather than an exception.
                Assert.Null(ICDConfigurationManager.GetValueFromSection("QuariVio", "Missing"));
                // The Issuers value comes back as a two-element array, in the order of the file.
                Assert.Equal(new[] { "First CA", "Second CA" }, ICDConfigurationManager.GetArrayFromSection("SecureSend", "Issuers"));
            }
            finally
            {
                ICDConfigurationManager.ReloadICDConfigurations();
            }
        }

        /// <summary>
        /// Timeout reads as 45 from the file. Missing and Retries both give the default of 60, so a
        /// key that is absent and a key that does not parse as a number behave the same way.
        /// </summary>
        [Theory]
        [InlineData("Timeout", 45)]
        [InlineData("Missing", 60)]
        [InlineData("Retries", 60)]
        public void GetValueOrDefault_FallsBackWhenTheKeyIsMissingOrNotANumber(string key, int expected)
        {
            try
            {
                ICDConfigurationManager.Init(Path.Combine("Data", "Common", "Test.ini"));

                Assert.Equal(expected, ICDConfigurationManager.GetValueOrDefault("SecureSend", key, 60));
            }
            finally
            {
                ICDConfigurationManager.ReloadICDConfigurations();
            }
        }
    }
}
