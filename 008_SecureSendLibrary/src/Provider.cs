namespace SecureSendLibrary
{
	/// <summary>
	/// A provider of the SecureSend directory (UIN and OfficeID), or a non-member recipient known
	/// only by Name and Email. Filled by RestSharp from the service's JSON fields of the same names.
	/// </summary>
	public class Provider
	{
		public string UIN { get; set; }
		public string OfficeID { get; set; }
		public string Name { get; set; }
		public string Email { get; set; }

		/// <summary>
		/// The text shown for a recipient: "Name UIN-OfficeID" for a member, "Name&lt;Email&gt;"
		/// (as NonMemberRecipient writes it) for a non-member.
		/// </summary>
		public string GetRecipientDetail()
		{
			return UIN.IsNullOrWhiteSpace() && OfficeID.IsNullOrWhiteSpace()
				? $"{Name.TrimIfNotNull()}<{Email.TrimIfNotNull()}>"
				: $"{Name.TrimIfNotNull()} {UIN.TrimIfNotNull()}-{OfficeID.TrimIfNotNull()}";
		}
	}
}
