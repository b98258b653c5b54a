/*
 * String extension helpers: blank-text checks, case-insensitive equality, and uppercase hex output
 * for a SHA-256 digest of UTF-8 text or for any byte array.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace ZENLELIX.Common
{
    public static class ExtensionMethods
    {
        public static bool IsNullOrWhiteSpace(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        public static bool EqualsIgnoreCase(this string value, string valueToCompare)
        {
            // Calling this on a null string throws, because Equals is an instance call on value; a
            // null valueToCompare just returns false.
            return value.Equals(valueToCompare, StringComparison.InvariantCultureIgnoreCase);
        }

        public static string CalculateSHA256Hash(this string content)
        {
            using (SHA256 sha256Hash = SHA256.Create())
            {
                // The 32-byte digest becomes 64 hex characters: bytes 0xAB,0x01 print as "AB-01",
                // then lose the dash to give "AB01".
                return BitConverter.ToString(sha256Hash.ComputeHash(Encoding.UTF8.GetBytes(content))).Replace("-", "") ; 
            }
        }

        public static string ByteArrayToString(byte[] arrayContent)
        {
            return BitConverter.ToString(arrayContent).Replace("-", "");
        }
    }
}
