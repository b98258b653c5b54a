/*
 * Chooses one resource set, French or English, from the UI culture of the thread that first uses
 * the class, and GetString reads every key from that set.
 */
using System;
using System.Globalization;
using System.Resources;
using System.Threading;

namespace EvtaTro.Common
{
    /// <summary>
    /// Utility class to help set up localization
    /// </summary>
    public static class QUATAVIOCommonLocalization
    {
        public enum Language
        {
            English, French
        }
        /// <summary>
        /// Runs only once, so changing the UI culture later does not switch the language.
        /// </summary>
        static QUATAVIOCommonLocalization()
        {
            CultureInfo ci = Thread.CurrentThread.CurrentUICulture;
            CultureInfo fr = CultureInfo.GetCultureInfo("fr-CA");

            // Only an exact fr-CA match selects French; fr-FR, for example, gets English.
            if (ci.Equals(fr))
            {
                resources = new ResourceManager(typeof(CommonFrenchLocalization));
                language = Language.French;
            }
            else
            {
                resources = new ResourceManager(typeof(CommonEnglishLocalization));
                language = Language.English;
            }
        }

        public static readonly Language language;
        private static readonly ResourceManager resources;

        public static string GetString(string key)
        {
            // Returns null when the key is not in the chosen set.
            return resources.GetString(key);
        }
    }
}
