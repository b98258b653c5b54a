/*
 * Carries the metadata of a sent message and its attachment: sender and recipient identity, sent
 * and expiry dates, file facts and status flags. It also builds one-line "From Dr." and "To Dr."
 * summaries from the identity fields.
 */
using System;

namespace SecureSendLibrary
{
    public class MessageFileDetails
    {
        public string MessageId { get; set; }
        public string Subject { get; set; }
        public string SenderName { get; set; }
        public string SenderProviderId { get; set; }
        public string SenderOfficeId { get; set; }
        public string SenderCompany { get; set; }
        public string SenderCity { get; set; }
        public string SenderAddress { get; set; }
        public string SenderPhoneNumber { get; set; }
        public string RecipientName { get; set; }
        public string RecipientProviderId { get; set; }
        public string RecipientOfficeId { get; set; }
        public string RecipientCompany { get; set; }
        public string RecipientCity { get; set; }
        public string RecipientAddress { get; set; }
        public string Note { get; set; }

        public DateTime SentDate { get; set; }
        public DateTime ExpiryDate { get; set; }

        /// <summary>
        /// Each part is trimmed, or made empty if blank. The hyphen appears only when the provider
        /// id or the office id has text. The final Trim removes only leading and trailing spaces,
        /// so a blank middle part still leaves a double space. For example, with only a name set,
        /// the text "From Dr. " + name + five trailing spaces trims to "From Dr. " + name.
        /// </summary>
        public string SenderInformation =>
            $"From Dr. {SenderName.TrimIfNotNull()} {SenderProviderId.TrimIfNotNull()}{(string.IsNullOrWhiteSpace(SenderProviderId) && string.IsNullOrWhiteSpace(SenderOfficeId) ? "" : "-")}{SenderOfficeId.TrimIfNotNull()} {SenderCompany.TrimIfNotNull()} {SenderAddress.TrimIfNotNull()} {SenderCity.TrimIfNotNull()}".Trim();

        /// <summary>
        /// Built the same way as SenderInformation, from the recipient fields.
        /// </summary>
        public string RecipientInformation =>
            $"To Dr. {RecipientName?.TrimIfNotNull()} {RecipientProviderId.TrimIfNotNull()}{(string.IsNullOrWhiteSpace(RecipientProviderId) && string.IsNullOrWhiteSpace(RecipientOfficeId) ? "" : "-")}{RecipientOfficeId.TrimIfNotNull()} {RecipientCompany.TrimIfNotNull()} {RecipientAddress.TrimIfNotNull()} {RecipientCity.TrimIfNotNull()}".Trim();

		public decimal FileSize { get; set; }
        public int FileCount { get; set; }
        public string FileReference { get; set; }
        public string OriginalFileName { get; set; }
        public bool ViewedByRecipient { get; set; }
        public bool Archived { get; set; }
        public string RequestResponse { get; set; }
        public string PreviousMessageId { get; set; }
        public bool MessageReportRead { get; set; }
        public string DownloadBaseURL { get; set; }
		/// <summary>
		/// A string rather than a bool, so callers must compare its text.
		/// </summary>
		public string IsProcessing { get; set; }
    }
}
