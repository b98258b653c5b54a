using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using ZENLELIX.Common;

namespace QuariVio.Common
{
    /// <summary>
    /// Static holder for the ICD.ini settings. If loading fails in the static constructor,
    /// Configuration stays null and every getter throws.
    /// </summary>
    public class ICDConfigurationManager
    {
        public static IConfiguration Configuration = null;
        public static IConfigurationBuilder Builder = null;
        static ICDConfigurationManager()
        {
            try
            {
                // ICD.ini is resolved against the application base directory, not the working
                // directory. A missing file throws because the file is not marked optional.
                Builder = new ConfigurationBuilder()
                .AddIniFile("ICD.ini");
                Configuration = Builder.Build();
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// This call is to be used with caution . It will update the central memeory stored configuration variables with the configuration files , 
        /// but DOES NOT save anything to the configuration file.
        /// Also it will not update any global variable in code or any static function . So those var or functions still need to be updated or called explicitly
        /// </summary>
        /// <returns></returns>
        public static bool ReloadICDConfigurations()
        {
            try
            {
                // Configuration is assigned only after Build succeeds, so on failure the
                // previously loaded values are kept.
                Builder = new ConfigurationBuilder()
                .AddIniFile("ICD.ini");
                 Configuration = Builder.Build();
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Loads the given ini file from the program's folder into <see cref="Configuration"/>.
        /// </summary>
        public static void Init(string fileName)
        {
            // Unlike the static constructor, Init lets load errors reach the caller.
            Builder = new ConfigurationBuilder()
            .AddIniFile(fileName);
            Configuration = Builder.Build();
        }

        public static string GetValue(string key)
        {
            return Configuration.GetSection(key).Value;
        }
        
        //Get basic key value
        public static string GetValueFromSection(string section, string key)
        {
            // Returns null when the section or key is missing.
            return Configuration.GetSection(section)[key];
        }
        //Get an integer value, or the default when the key is missing or not a number
        public static int GetValueOrDefault(string section, string key, int defaultValue)
        {
            // Example: "42" gives 42, while a missing value, "" or "4.2" gives defaultValue.
            return int.TryParse(GetValueFromSection(section, key), out var value) ? value : defaultValue;
        }
        //get array from root function
        public static IEnumerable<string> GetArray(string key)
        {
            return Configuration.GetSection(key)
              .GetChildren()
              .Select(a => a.Value);
        }
        //get array inside subsection
        public static IEnumerable<string> GetArrayFromSection(string section , string key)
        {
            // Array items are the numbered child keys, such as section:key:0 and section:key:1.
            return Configuration.GetSection(section + ":" + key)
              .GetChildren()
              .Select(a => a.Value);
        }
        public static IConfigurationSection GetSection(string key)
        {
            return Configuration.GetSection(key);
        }

        public static string WriteValueToSection(string section, string key)
        {
            return Configuration.GetSection(section)[key];
        }

    }
}
