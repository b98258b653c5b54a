/*
 * Builds, parses and renders the V.02 request for outstanding transactions. This fixed-width
 * message is made of header fields A01 to A04, the software system ID A06, and the trailer fields
 * A07, B01 and B02. LoadMessage reads fields at offsets that match the widths ToString writes: A06
 * at 22, A07 at 25, B01 at 29 and B02 at 38, for 42 characters in all. ToString and
 * GetDeIdentifiedVersion both write a placeholder in place of A07 and patch in the final length
 * once the rest is built.
 */
using CDAnetMessage;
using System;
using System.Text;

namespace CDAnetMessage.Version2
{
    public class RequestForOutstandingTransactions : CDAnetMessage
    {
        public RequestForOutstandingTransactions() : base() { }

        public RequestForOutstandingTransactions(string quatavioProviderNumber,
                                                 string providerOfficeNumber,
                                                 int carrierIdentificationNumber,
                                                 int officeSequenceNumber,
                                                 string softwareSystemId,
                                                 string prefix = "HD*")
                                                 : base(quatavioProviderNumber, providerOfficeNumber, carrierIdentificationNumber, officeSequenceNumber, prefix)
        {
            SoftwareSystemID = softwareSystemId;
            // Called last so the stored length reflects the fields just set.
            SetMessageLength();
        }

        public override string A03 => "02";

        public override string A04 => "04";

        /// <summary>
        /// A06
        /// </summary>
        public string A06 { get; private set; }
        /// <summary>
        /// A06
        /// </summary>
        [IgnoreSetDefault]
        public string SoftwareSystemID
        {
            get { return A06; }
            // Every assignment goes through the A06 validator, so the constructor and callers
            // store only what ParseAndValidateAN returns.
            set { A06 = ParseAndValidateAN(value, FieldValidators.A06Validator); }
        }

        public override void LoadMessage(string payload)
        {
            base.LoadMessage(payload);

            // The offsets follow the widths ToString writes: 12+6+2+2 puts A06 at 22, and each
            // later field starts where the previous one ends.
            A06 = ParseAndValidateAN(payload, 22, FieldValidators.A06Validator);
            A07 = ParseAndValidateN(payload, 25, FieldValidators.A07V2Validator);
            B01 = ParseAndValidateAN(payload, 29, FieldValidators.B01Validator);
            B02 = ParseAndValidateAN(payload, 38, FieldValidators.B02Validator);
        }

        public override void Validate()
        {
            base.Validate();

        }

        public override string ToString()
        {
            StringBuilder messageBuilder = new StringBuilder();

            // Header
            messageBuilder.Append(OutputAN(A01, 12));
            messageBuilder.Append(OutputN(A02, 6));
            messageBuilder.Append(OutputAN(A03, 2));
            messageBuilder.Append(OutputAN(A04, 2));

            // Message body
            messageBuilder.Append(OutputAN(A06, 3));

            // Message trailer
            messageBuilder.Append(OutputTempMsgLength("****", 4));
            messageBuilder.Append(OutputAN(B01, 9));
            messageBuilder.Append(OutputAN(B02, 4));

            // Replace searches only positions 25 to 28, the A07 slot after 12+6+2+2+3 characters.
            // If an earlier field came out at another width, the placeholder would be left
            // unreplaced.
            int length = messageBuilder.Length;
            // Replace temp message length with actual (A07)
            return messageBuilder.Replace("****", OutputN(length, 4), 25, 4).ToString();
        }

        /// <summary>
        /// Pairs each CodeDictionary field label with the same output ToString writes and wraps the
        /// list in a header and footer only when includeHeaderFooter is set. Unlike ToString, it
        /// shows the stored A07 rather than recomputing it.
        /// </summary>
        public override string GetParsedVersion(Language language, bool includeHeaderFooter = true)
        {
            StringBuilder parsedVersion = new StringBuilder();

            if (includeHeaderFooter)
            {
                parsedVersion.Append(CodeDictionary.GetParsedVersionHeader(language));
            }

            // Header
            parsedVersion.Append(CodeDictionary.GetParsingInfo("A01", language) + OutputAN(A01, 12));
            parsedVersion.Append(CodeDictionary.GetParsingInfo("A02", language) + OutputN(A02, 6));
            parsedVersion.Append(CodeDictionary.GetParsingInfo("A03", language) + OutputAN(A03, 2));
            parsedVersion.Append(CodeDictionary.GetParsingInfo("A04", language) + OutputAN(A04, 2));

            // Message body
            parsedVersion.Append(CodeDictionary.GetParsingInfo("A06", language) + OutputAN(A06, 3));

            // Message trailer
            parsedVersion.Append(CodeDictionary.GetParsingInfo("A07", language) + OutputN(A07, 4));
            parsedVersion.Append(CodeDictionary.GetParsingInfo("B01", language) + OutputAN(B01, 9));
            parsedVersion.Append(CodeDictionary.GetParsingInfo("B02", language) + OutputAN(B02, 4));

            if (includeHeaderFooter)
            {
                parsedVersion.Append(CodeDictionary.GetParsedVersionFooter(language));
            }

            return parsedVersion.ToString();
        }

        public override string GetDeIdentifiedVersion()
        {
            StringBuilder messageBuilder = new StringBuilder();

            // Header
            messageBuilder.Append(OutputAN(A01, 12));
            // Writes a fixed 000001 in place of A02 while keeping its six-character width.
            messageBuilder.Append("000001");
            messageBuilder.Append(OutputAN(A03, 2));
            messageBuilder.Append(OutputAN(A04, 2));

            // Message body
            messageBuilder.Append(OutputAN(A06, 3));

            // Message trailer
            messageBuilder.Append(OutputTempMsgLength("****", 4));
            messageBuilder.Append(OutputAN(B01, 9));
            messageBuilder.Append(OutputAN(B02, 4));

            int length = messageBuilder.Length;
            // Replace temp message length with actual (A07)
            return messageBuilder.Replace("****", OutputN(length, 4), 25, 4).ToString();
        }
    }
}
