/*
 * Holds one activity-log entry as plain strings and derives display text from them: an actor
 * label, a reformatted timestamp and a sentence describing the logged action.
 */
using System;
using System.Globalization;

namespace SecureSendLibrary
{
	public class ActivityLog
	{
		public string Name { get; set; }
		public string OnBehalfOf { get; set; }
		public string ActivityLogID { get; set; }
		public string ProviderId { get; set; }
		public string OfficeId { get; set; }

		public string Action { get; set; }
		public string IpAddress { get; set; }
		public string Time { get; set; }
		public string StatusFr { get; set; }
		public string StatusEn { get; set; }
		public string RequestResponse { get; set; }
		public string ConversationId { get; set; }

		/// <summary>
		/// Blank parts become empty through TrimIfNotNull, so when every part is missing the result
		/// is " -".
		/// </summary>
		public string Actor => $"{Name.TrimIfNotNull()} {ProviderId.TrimIfNotNull()}-{OfficeId.TrimIfNotNull()}";
		/// <summary>
		/// Time must match the month/day/year 12-hour pattern exactly, or ParseExact throws.
		/// </summary>
		public string Date => DateTime.ParseExact(Time, "M/d/yyyy h:mm:ss tt", CultureInfo.InvariantCulture).ToString("dd MMM h:mm tt, yyyy");

		public string ActivityDetails
		{
			get
			{
				// Matching is exact and case-sensitive, so any other value, including null, gives
				// the default text.
				switch (Action)
				{
					case "GetSessionToken": return "Logged into profile.";
					case "SendMessage": return $"Sent message {ConversationId}.";
					case "DownloadMessage": return $"Downloaded attachments from message {ConversationId}.";
					case "DownloadFile": return $"Downloaded file from message {ConversationId}.";
					case "ArchiveMessage": return $"Archived the message {ConversationId}.";
					default: return $"Unknown entry";
				}
			}
		}
	}
}
