/*
 * Holds a notification whose ISO text timestamp is parsed as UTC and shown in local time.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace SecureSendLibrary
{
	public class NotificationDetail
	{
		public Guid Id { get; set; }
		public string Message { get; set; }
		public string Created { get; set; }

		/// <summary>
		/// Not serialized. Created must end in Z or parsing throws.
		/// </summary>
		[JsonIgnore]
		public DateTime NotificationTime => DateTime.ParseExact(Created, "yyyy-MM-ddTHH:mm:ss.FFFZ", CultureInfo.InvariantCulture).ToLocalTime();
	}
}
