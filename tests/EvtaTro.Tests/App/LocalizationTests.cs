/*
 * Checks that Localization picks its language from the thread's UI culture, and that the English
 * and French resource sets define the same non-blank keys. Each culture case runs in a new
 * AppDomain, which is unloaded afterwards. The culture goes in through one named data slot, and
 * the language and text come back through two others.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Threading;
using Xunit;

namespace EvtaTro.Tests.App
{
    public class LocalizationTests
    {
        /// <summary>
        /// The language is fixed when the class is first touched, so each culture gets a fresh
        /// application domain.
        /// </summary>
        [Theory]
        [InlineData("en-CA", "English", "The passwords do not match.")]
        [InlineData("fr-CA", "French", "Les mots de passe ne correspondent pas.")]
        public void Localization_AnswersInTheLanguageOfTheUICulture(string culture, string language, string expected)
        {
            // Copying the current domain's setup gives the new domain the same application base,
            // so it can load the test and program assemblies.
            var domain = AppDomain.CreateDomain(culture, null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.SetData("culture", culture);
                // DoCallBack runs the static method inside the new domain. It returns nothing, so
                // results cross back only through the data slots read below.
                domain.DoCallBack(ReadPasswordShouldMatch);
                Assert.Equal(language, domain.GetData("language"));
                Assert.Equal(expected, domain.GetData("text"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void ReadPasswordShouldMatch()
        {
            var domain = AppDomain.CurrentDomain;
            // This must be set before either Localization member below is first read in this
            // domain.
            Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo((string)domain.GetData("culture"));
            domain.SetData("language", Localization.language.ToString());
            domain.SetData("text", Localization.GetString("PasswordShouldMatch"));
        }

        /// <summary>
        /// A key that one language lacks comes back null, and formatting it fails.
        /// </summary>
        [Fact]
        public void EnglishAndFrench_HoldTheSameKeys()
        {
            Assert.Equal(ReadKeys("EvtaTro.EnglishLocalization"), ReadKeys("EvtaTro.FrenchLocalization"));
        }

        private static string[] ReadKeys(string baseName)
        {
            // With tryParents false, only the invariant resources under that base name are read,
            // with no fallback to another culture.
            var resources = new ResourceManager(baseName, typeof(Localization).Assembly).GetResourceSet(CultureInfo.InvariantCulture, true, false);
            // A key whose value is blank counts as missing. Sorting makes the two key arrays
            // comparable element by element.
            return resources.Cast<DictionaryEntry>().Where(e => !string.IsNullOrWhiteSpace((string)e.Value))
                .Select(e => (string)e.Key).OrderBy(k => k).ToArray();
        }
    }
}
