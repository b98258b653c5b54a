using System.Globalization;
using System.Resources;
using System.Threading;

namespace EvtaTro
{
    /// <summary>
    /// The program's own strings, in English and in French.
    /// </summary>
    public static class Localization
    {
        public enum Language
        {
            English, French
        }

        /// <summary>
        /// The language is fixed once, from the UI culture of the thread that first touches this
        /// class; Program.Main sets en-CA or fr-CA before that. Only fr-CA picks French.
        /// </summary>
        static Localization()
        {
            if (Thread.CurrentThread.CurrentUICulture.Equals(CultureInfo.GetCultureInfo("fr-CA")))
            {
                resources = new ResourceManager("EvtaTro.FrenchLocalization", typeof(Localization).Assembly);
                language = Language.French;
            }
            else
            {
                resources = new ResourceManager("EvtaTro.EnglishLocalization", typeof(Localization).Assembly);
                language = Language.English;
            }
        }

        public static readonly Language language;
        private static readonly ResourceManager resources;

        /// <summary>
        /// Returns null for a key missing from the resources.
        /// </summary>
        public static string GetString(string key)
        {
            return resources.GetString(key);
        }
    }
}
