/*
 * Derives three one-way tokens from a dental claim, one from the patient's name, one from policy
 * and subscriber identifiers, and one from the subscriber's address, each anchored on the
 * patient's birth date. Each public method accepts a claim of either message version, picks
 * version-specific fields, strips spaces and upper-cases them, then concatenates them in a fixed
 * order. The joined text goes to GenerateHash, which appends a constant salt and returns a
 * lowercase hex SHA-256 digest. Identical inputs always give identical tokens, so two claims can
 * be matched without comparing raw personal data.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using CDAnetMessage;
using CDAnetMessage.Version2;
using CDAnetMessage.Version4;

namespace TORVATEC.RLIToken
{
    public class TokenGenerator
    {
        /// <summary>
        /// Version 2 and 4 branches build the same string, so a patient yields one token whichever
        /// version carried the claim. Example: birthday 1980-03-05, first "Mary Ann", last "lee"
        /// gives "19800305MARYANNLEE", which is then hashed.
        /// </summary>
        public static string GetPrimaryToken(CDAnetMessage.CDAnetMessage claim)
        {
            if (claim is CDAnetMessage.Version2.Claim c2)
            {
                var birthdayToken = c2.PatientsBirthday.ToString("yyyyMMdd");
                // Removing spaces and upper-casing makes "mary ann" and "MaryAnn" produce the same
                // token; a name the check flags as blank contributes nothing.
                var firstNameToken = c2.PatientsFirstName.IsNullOrWhiteSpace() ? "" : c2.PatientsFirstName.Replace(" ", "").ToUpper();
                var lastNameToken = c2.PatientsLastName.IsNullOrWhiteSpace() ? "" : c2.PatientsLastName.Replace(" ", "").ToUpper();

                return GenerateHash(birthdayToken + firstNameToken + lastNameToken);
            }

            if (claim is CDAnetMessage.Version4.Claim c4)
            {
                var birthdayToken = c4.PatientsBirthday.ToString("yyyyMMdd");
                var firstNameToken = c4.PatientsFirstName.IsNullOrWhiteSpace() ? "" : c4.PatientsFirstName.Replace(" ", "").ToUpper();
                var lastNameToken = c4.PatientsLastName.IsNullOrWhiteSpace() ? "" : c4.PatientsLastName.Replace(" ", "").ToUpper();

                return GenerateHash(birthdayToken + firstNameToken + lastNameToken);
            }

            // Any message that is neither claim type lands here; the version and transaction code
            // in the text identify what arrived.
            throw new ArgumentException($"GetPrimaryToken: Invalid claim Received. Version: {claim.FormatVersionNumber}, Type: {claim.TransactionCode}");
        }

        /// <summary>
        /// Field order is birthday, office number, carrier id, policy number, subscriber id;
        /// changing the order or the normalisation changes every token already produced.
        /// </summary>
        public static string GetSubscriberIdToken(CDAnetMessage.CDAnetMessage claim)
        {

            if (claim is CDAnetMessage.Version2.Claim c2)
            {
                var birthdayToken = c2.PatientsBirthday.ToString("yyyyMMdd");
                var officeNumberToken = c2.ProviderOfficeNumber.IsNullOrWhiteSpace() ? "" : c2.ProviderOfficeNumber.Replace(" ", "").ToUpper();
                // The carrier number is rendered with its own ToString, with no space stripping or
                // case change applied.
                var carrierIdentiferToken = c2.CarrierIdentificationNumber.ToString();
                var policyNumberToken = c2.PrimaryPolicyPlanNumber.IsNullOrWhiteSpace() ? "" : c2.PrimaryPolicyPlanNumber.Replace(" ", "").ToUpper();
                var subscriberIdToken = c2.SubscriberIdentificationNumber.IsNullOrWhiteSpace() ? "" : c2.SubscriberIdentificationNumber.Replace(" ", "").ToUpper();

                return GenerateHash(birthdayToken + officeNumberToken + carrierIdentiferToken + policyNumberToken + subscriberIdToken);
            }

            if (claim is CDAnetMessage.Version4.Claim c4)
            {
                var birthdayToken = c4.PatientsBirthday.ToString("yyyyMMdd");
                var officeNumberToken = c4.ProviderOfficeNumber.IsNullOrWhiteSpace() ? "" : c4.ProviderOfficeNumber.Replace(" ", "").ToUpper();
                var carrierIdentiferToken = c4.CarrierIdentificationNumber.ToString();
                var policyNumberToken = c4.PrimaryPolicyPlanNumber.IsNullOrWhiteSpace() ? "" : c4.PrimaryPolicyPlanNumber.Replace(" ", "").ToUpper();
                var subscriberIdToken = c4.SubscriberIdentificationNumber.IsNullOrWhiteSpace() ? "" : c4.SubscriberIdentificationNumber.Replace(" ", "").ToUpper();

                return GenerateHash(birthdayToken + officeNumberToken + carrierIdentiferToken + policyNumberToken + subscriberIdToken);
            }

            throw new ArgumentException($"GetSubscriberIdToken: Invalid claim Received. Version: {claim.FormatVersionNumber}, Type: {claim.TransactionCode}");
        }

        /// <summary>
        /// Both branches hash birthday, then province or state code, then postal code.
        /// </summary>
        public static string GetSubscriberAddressToken(CDAnetMessage.CDAnetMessage claim)
        {

            if (claim is CDAnetMessage.Version2.Claim c2)
            {
                var birthdayToken = c2.PatientsBirthday.ToString("yyyyMMdd");
                var postalProvinceToken = c2.SubscribersProvinceCode.IsNullOrWhiteSpace() ? "" : c2.SubscribersProvinceCode.Replace(" ", "").ToUpper();
                var postalCodeToken = c2.SubscribersPostalCode.IsNullOrWhiteSpace() ? "" : c2.SubscribersPostalCode.Replace(" ", "").ToUpper();

                return GenerateHash(birthdayToken + postalProvinceToken + postalCodeToken);
            }

            if (claim is CDAnetMessage.Version4.Claim c4)
            {
                var birthdayToken = c4.PatientsBirthday.ToString("yyyyMMdd");
                // Version 4 reads the province/state and postal/ZIP fields, which play the role of
                // the version 2 province and postal code fields.
                var postalProvinceToken = c4.SubscribersProvinceStateCode.IsNullOrWhiteSpace() ? "" : c4.SubscribersProvinceStateCode.Replace(" ", "").ToUpper();
                var postalCodeToken = c4.SubscribersPostalZIPCode.IsNullOrWhiteSpace() ? "" : c4.SubscribersPostalZIPCode.Replace(" ", "").ToUpper();

                return GenerateHash(birthdayToken + postalProvinceToken + postalCodeToken);
            }

            throw new ArgumentException($"GetSubscriberAddressToken: Invalid claim Received. Version: {claim.FormatVersionNumber}, Type: {claim.TransactionCode}");
        }



        private static readonly Encoding EncodingToUseForHashing = Encoding.UTF8;
        /// <summary>
        /// Appended to every message before hashing, so altering it invalidates all stored tokens.
        /// </summary>
        private const string Salt = "SALT_PLACEHOLDER";

        /// <summary>
        /// SHA-256 yields 32 bytes, so the result is always 64 lowercase hex characters.
        /// </summary>
        private static string GenerateHash(string message)
        {
            // Create a StringBuilder to store our hashed string
            var builder = new StringBuilder();

            using (var sha256 = SHA256.Create())
            {
                // Convert our message into an array of bytes
                var hashed = sha256.ComputeHash(EncodingToUseForHashing.GetBytes(message + Salt));

                // Convert each byte to a hexadecimal value
                foreach (var bits in hashed)
                {
                    // "x2" pads to two digits, so byte 10 becomes "0a", keeping every byte at a
                    // fixed width.
                    builder.Append(bits.ToString("x2"));
                }
            }

            return builder.ToString();
        }

    }
}
