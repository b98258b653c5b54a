/*
 * Holds an external recipient's name and email and joins a list of them into a comma-separated
 * "Name<Email>" string.
 */
using System.Collections.Generic;

namespace SecureSendLibrary
{

	public class NonMemberRecipient
	{
		public string Name { get; set; }
		public string Email { get; set; }

		public override string ToString() => $"{Name}<{Email}>";

		public static string GetRecipientDetails(IList<NonMemberRecipient> recipients)
		{
			var details = "";
			foreach (var i in recipients)
			{
				details += $"{i},";
			}

			// Drops the last comma. An empty list gives "".
			return details.TrimEnd(',');
		}
	}
}
