using System;

namespace CDAnetMessage
{
    public static class ExtensionMethods
    {
        public static bool IsNullOrWhiteSpace(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// <para>
        /// Indicates whether the specified string is Base64 encoded.
        /// </para>
        /// This method is based on the accepted answer for the following question on stackoverflow: http://stackoverflow.com/questions/6309379/how-to-check-for-a-valid-base-64-encoded-string
        /// </summary>
        /// <param name="value">The string to test for being Base64 encoded.</param>
        /// <returns></returns>
        public static bool IsBase64String(this string value)  
        {
            try
            {
                // Only whether decoding throws matters; the decoded bytes are discarded.
                Convert.FromBase64String(value);
                return true;
            }
            catch
            {
                return false;
            } 
        }   
 
        /// <summary>
        /// Returns a string that represents the current DateTime in the YYYYMM01 format.
        /// </summary>
        /// <param name="value">The DateTime to return the de-identified string representation for.</param>
        /// <returns></returns>
        public static string DeIdentifyDay(this DateTime value)
        {
            // An unset date gives eight zeros rather than year 0001.
            if (value == DateTime.MinValue)
            {
                return "00000000";
            }
            else
            {
                // The day is always forced to 01, e.g. 2015-07-23 becomes "20150701"; padding
                // keeps eight digits.
                return value.Year.ToString().PadLeft(4, '0') + value.Month.ToString().PadLeft(2, '0') + "01";
            }
        }

        /// <summary>
        /// Returns a string that represents the current DateTime in the YYYY0101 format.
        /// </summary>
        /// <param name="value">The DateTime to return the de-identified string representation for.</param>
        /// <returns></returns>
        public static string DeIdentifyDayAndMonth(this DateTime value)
        {
            // An unset date gives eight zeros rather than year 0001.
            if (value == DateTime.MinValue)
            {
                return "00000000";
            }
            else
            {
                // Month and day are always forced to 0101, e.g. 2015-07-23 becomes "20150101".
                return value.Year.ToString().PadLeft(4, '0') + "0101";
            }
        }


        /// <summary>
        /// Gets the current postal code with the last four charaters obscured (replaced by 'H0H0 in V2 or H0H0   in V4.
        /// </summary>
        /// <param name="value">The current string containing the postal code value.</param>
        /// <param name="version">The version of the QUATAVIONet message being constructed.</param>
        /// <returns></returns>
        public static string DeIdentifyPostalCode(this string value, int version)
        {
            // Values shorter than two characters cannot keep a prefix, so the whole code is
            // replaced.
            if (value.IsNullOrWhiteSpace() || value.Length<2)
            {
                switch (version)
                {
                    case 2:
                        return "H0H0H0";
                    case 4:
                        return "H0H0H0   ";
                    default:
                        // Only versions 2 and 4 are accepted; any other version throws even for a
                        // blank value.
                        throw new ArgumentException(string.Format("Invalid version: {0} received in DeIdentifyPostalCode method.", version));
                }
                
            }
            else
            {
                switch (version)
                {
                    case 2:
                        // The first two characters are kept and the rest replaced, e.g. "K1A0B1"
                        // becomes "K1H0H0".
                        return value.Substring(0, 2) + "H0H0";
                    case 4:
                        return value.Substring(0, 2) + "H0H0   "; //V4 is three spaces longer
                    default:
                        throw new ArgumentException(string.Format("Invalid version: {0} received in DeIdentifyPostalCode method.", version));
                }
            }
        }      
    }
}
