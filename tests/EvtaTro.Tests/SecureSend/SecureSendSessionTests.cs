using System;
using System.Linq;
using System.Web;
using SecureSendLibrary;
using Xunit;

namespace EvtaTro.Tests.SecureSend
{
	/// <summary>Sign-in (password, external token, certificate) and session calls of SecureSendLibrary.SecureSend against the stand-in.</summary>
	public class SecureSendSessionTests : IClassFixture<SecureSendServerFixture>
	{
		/// <summary>
		/// xunit builds this fixture once per test class and passes the same instance to each
		/// test's constructor.
		/// </summary>
		private readonly SecureSendServerFixture _server;

		public SecureSendSessionTests(SecureSendServerFixture server) => _server = server;

		/// <summary>
		/// Provider and office ids default to null: password sign-in and session calls use the bare
		/// client, while external-token sign-in and the provider search set the ids.
		/// </summary>
		private SecureSendLibrary.SecureSend Client(string providerId = null, string officeId = null) =>
			new SecureSendLibrary.SecureSend(_server.BaseUrl, "EvtaTro Test Provider CA", 60, providerId, officeId);

		[Fact]
		public void PasswordSignIn_GivesTheAccountsProviders_AndAWrongPasswordIsRefused()
		{
			var session = Client().GetSessionToken("dentist1", "Secret#1");

			Assert.NotEqual(Guid.Empty, Guid.Parse(session.Token));
			// Expects an expiry about twenty minutes after sign-in, in local time, with a minute
			// of slack either side.
			Assert.InRange(session.Expiry, DateTime.Now.AddMinutes(19), DateTime.Now.AddMinutes(21));
			var provider = Assert.Single(session.ArrayOfProviders);
			Assert.Equal(("123456789", "1234", "Dr. Ada Tooth"), (provider.UIN, provider.OfficeID, provider.Name));
			var refused = Assert.Throws<HttpException>(() => Client().GetSessionToken("dentist1", "wrong"));
			Assert.Equal((403, "Invalid credentials."), (refused.GetHttpCode(), refused.Message));
		}

		[Fact]
		public void ExternalTokenSignIn_GivesATokenForTheProvider_AndAnotherAccountsProviderIsRefused()
		{
			var accountToken = Client().GetSessionToken("dentist1", "Secret#1").Token;

			// Trades dentist1's account token for a new token tied to provider 123456789 at office
			// 1234, the provider this account's password sign-in lists.
			var token = Client("123456789", "1234").GetSessionToken("Ada Tooth", "SecureSend", accountToken, "dentist1");

			Assert.NotEqual(Guid.Parse(accountToken), token);
			// A client with no ids accepting the new token for a directory call shows the token
			// works on its own.
			Assert.Equal(13, Client().GetProvinces(token).Count);
			// Provider 987654321 is listed under dentist2, so dentist1's token is refused with
			// 401.
			var refused = Assert.Throws<HttpException>(() => Client("987654321", "5678").GetSessionToken("Ada Tooth", "SecureSend", accountToken, "dentist1"));
			Assert.Equal(401, refused.GetHttpCode());
		}

		/// <summary>
		/// Each row blanks one argument with whitespace, an empty string or null; the last row
		/// leaves providerId unset on the client instead.
		/// </summary>
		[Theory]
		[InlineData(" ", "SecureSend", "t", "dentist1", "123456789", "Invalid Parameter: Name.")]
		[InlineData("Ada", "", "t", "dentist1", "123456789", "Invalid Parameter: Type.")]
		[InlineData("Ada", "SecureSend", null, "dentist1", "123456789", "Invalid Parameter: AuthenticationToken.")]
		[InlineData("Ada", "SecureSend", "t", " ", "123456789", "Invalid Parameter: AuthenticationName.")]
		[InlineData("Ada", "SecureSend", "t", "dentist1", null, "Invalid Parameter: ProviderId AND/OR OfficeId.")]
		public void ExternalTokenSignIn_RefusesABlankArgumentBeforeAnyCall(string name, string type, string authenticationToken, string authenticationName, string providerId, string message)
		{
			// The port 1 client would fail with 503 if a request were sent.
			var client = new SecureSendLibrary.SecureSend("http://127.0.0.1:1/", null, 60, providerId, "1234");

			// A 400 here rather than the 503 from port 1 shows the arguments were checked before
			// any request was sent.
			var refused = Assert.Throws<HttpException>(() => client.GetSessionToken(name, type, authenticationToken, authenticationName));

			Assert.Equal((400, message), (refused.GetHttpCode(), refused.Message));
		}

		[Fact]
		public void CertificateSignIn_WithNoCertificateInTheStore_IsNotFound()
		{
			var refused = Assert.Throws<HttpException>(() => Client("987654321", "5678").GetSessionToken("Dr. Ben Molar"));

			Assert.Equal((404, "Certificate not found."), (refused.GetHttpCode(), refused.Message));
		}

		[Fact]
		public void RenewSession_ExtendsTheSameToken_AndEndSession_EndsIt()
		{
			var session = Client().GetSessionToken("dentist2", "Secret#2");
			var token = Guid.Parse(session.Token);

			// Renewing through a different client instance keeps the token and never moves the
			// expiry earlier.
			var renewed = Client().RenewSession(token);
			Assert.Equal(session.Token, renewed.Token);
			Assert.True(renewed.Expiry >= session.Expiry);
			Assert.Equal("987654321", renewed.ArrayOfProviders.Single().UIN);

			Assert.True(Client().EndSession(token));
			// Once the session has ended, the token is refused with 403 both for renewal and for
			// ordinary calls.
			Assert.Equal(403, Assert.Throws<HttpException>(() => Client().RenewSession(token)).GetHttpCode());
			Assert.Equal(403, Assert.Throws<HttpException>(() => Client().GetSpecialties(token)).GetHttpCode());
		}

		[Fact]
		public void ProvincesSpecialtiesAndProviderSearch_ListTheDirectory()
		{
			var token = Guid.Parse(Client().GetSessionToken("dentist1", "Secret#1").Token);
			var client = Client("123456789", "1234");

			var ontario = client.GetProvinces(token).Single(p => p.Id == 9);
			Assert.Equal(("Ontario", "Ontario"), (ontario.NameEn, ontario.NameFr));
			Assert.Equal("Parodontie", client.GetSpecialties(token).Single(s => s.Id == 2).NameFr);
			// The "molar" filter together with province 9 and specialty 2 narrows the results to a
			// single provider.
			var found = Assert.Single(client.SearchForProvider(token, "", "", "molar", "", "", "", "", 9, 2, ""));
			Assert.Equal(("987654321", "5678", "Dr. Ben Molar", "ben.molar@example.test"), (found.UIN, found.OfficeID, found.Name, found.Email));
			// With every filter blank or null, four providers come back.
			Assert.Equal(4, client.SearchForProvider(token, "", "", "", "", "", "", "", null, null, "").Count);
			// The same name filter in province 11 finds nobody, which shows the province filter
			// also applies.
			Assert.Empty(client.SearchForProvider(token, "", "", "molar", "", "", "", "", 11, null, ""));
		}
	}
}
