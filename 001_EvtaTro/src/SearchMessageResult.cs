using System;
using System.Collections.Generic;
using System.Linq;
using SecureSendLibrary;

namespace EvtaTro
{
    /// <summary>
    /// One message of a sent or received search, built from the file rows that share its
    /// MessageId. The grids bind Recipient, Subject, SentDate and MessageType.
    /// </summary>
    public class SearchMessageResult
    {
        public Guid MessageId { get; set; }
        public string MessageType { get; set; }
        public string Recipient { get; set; }
        public string RecipientName { get; set; }
        public string SenderName { get; set; }
        public string SenderPhoneNumber { get; set; }
        public string Subject { get; set; }
        public string SentDate { get; set; }
        public string DownloadBaseURL { get; set; }
        public List<MessageFileDetails> MessageDetails { get; set; }

        /// <summary>
        /// A message is expired once the expiry date of its rows has passed. Dates come from the
        /// server in UTC, as SentDate does.
        /// </summary>
        public bool IsExpired()
        {
            return MessageDetails != null && MessageDetails.Any(d => d.ExpiryDate.ToLocalTime() < DateTime.Now);
        }
    }
}
