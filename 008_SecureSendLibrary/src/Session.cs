using System;
using System.Collections.Generic;

namespace SecureSendLibrary
{
	/// <summary>
	/// A session returned by GetSessionToken(username, password) and RenewSession: the token (a
	/// GUID as text), when it expires, and the providers the signed-in user may act for.
	/// </summary>
	public class Session
	{
		public string Token { get; set; }
		public DateTime Expiry { get; set; }
		public List<Provider> ArrayOfProviders { get; set; }
	}
}
