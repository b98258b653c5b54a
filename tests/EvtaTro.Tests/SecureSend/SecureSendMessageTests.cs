/*
 * Drives SecureSendLibrary.SecureSend against the server at the fixture's BaseUrl, using two
 * clients that each act for one provider and each sign in once in the constructor. xUnit shares
 * one fixture across the class but builds a new instance for each test, so the server keeps
 * messages from other tests, and each test uses its own subject to find its messages. Tests send
 * through SendToBen or SendMessage, then check listing, search, downloads, archiving, deletion,
 * refusals, frequent recipients, reply links, the activity log and push notifications. Refusals
 * come either as a returned HttpStatusCode or as an HttpException whose GetHttpCode holds the
 * status, depending on the method.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Web;
using SecureSendLibrary;
using Xunit;
using static SecureSendLibrary.SecureSend;

namespace EvtaTro.Tests.SecureSend
{
	/// <summary>
	/// Messages through SecureSendLibrary.SecureSend against the stand-in: dentist1 (Dr. Ada Tooth,
	/// 123456789-1234) sends, dentist2 (Dr. Ben Molar, 987654321-5678) receives.
	/// </summary>
	public class SecureSendMessageTests : IClassFixture<SecureSendServerFixture>, IDisposable
	{
		private readonly SecureSendServerFixture _server;
		/// <summary>
		/// A Guid in the folder name gives each test instance its own temporary folder, so files
		/// written by different tests cannot collide.
		/// </summary>
		private readonly string _folder = Path.Combine(Path.GetTempPath(), "SecureSendMessageTests-" + Guid.NewGuid().ToString("N"));
		private readonly SecureSendLibrary.SecureSend _ada, _ben;
		private readonly Guid _adaToken, _benToken;
		private readonly List<string> _files;
		/// <summary>
		/// This is the recipient provider for SendToBen and for the frequent-recipient removals; it
		/// matches the provider numbers the second client was built with.
		/// </summary>
		private static readonly Provider Ben = new Provider { UIN = "987654321", OfficeID = "5678" };

		public SecureSendMessageTests(SecureSendServerFixture server)
		{
			_server = server;
			// The two clients differ only in the provider number and office they act for; calls
			// then succeed or are refused depending on whether the token and provider agree.
			_ada = new SecureSendLibrary.SecureSend(server.BaseUrl, null, 60, "123456789", "1234");
			_ben = new SecureSendLibrary.SecureSend(server.BaseUrl, null, 60, "987654321", "5678");
			// Tokens are fetched once per instance and parsed as Guids, which is the form every
			// later call takes.
			_adaToken = Guid.Parse(_ada.GetSessionToken("dentist1", "Secret#1").Token);
			_benToken = Guid.Parse(_ben.GetSessionToken("dentist2", "Secret#2").Token);
			Directory.CreateDirectory(_folder);
			_files = new List<string> { Path.Combine(_folder, "xray.txt"), Path.Combine(_folder, "chart.txt") };
			File.WriteAllText(_files[0], "x-ray of tooth 36");
			File.WriteAllText(_files[1], "periodontal chart");
		}

		/// <summary>
		/// Deletion is recursive, so downloads, zips and reports written under the folder go with
		/// it.
		/// </summary>
		public void Dispose() => Directory.Delete(_folder, true);

		/// <summary>Sends the two files from Ada to Ben and gives Ben's received records of that message.</summary>
		private List<MessageFileDetails> SendToBen(string subject)
		{
			// SendMessage returns a status rather than throwing. The recipient sees one record per
			// attached file, so a two-file send gives two records that share a MessageId.
			Assert.Equal(HttpStatusCode.OK, _ada.SendMessage(_adaToken, _files, Ben, subject, "Member", "see attached", ""));
			return _ben.GetReceivedMessagesInformation(_benToken).Where(m => m.Subject == subject).ToList();
		}

		[Fact]
		public void SendMessage_WithTwoFiles_ReachesTheRecipient_AndListsAndSearchesFindIt()
		{
			var received = SendToBen("Referral 1");

			// Sorting makes the check independent of the order in which the server lists the
			// records.
			Assert.Equal(new[] { "chart.txt", "xray.txt" }, received.Select(m => m.OriginalFileName).OrderBy(n => n));
			var first = received[0];
			Assert.Equal(("Dr. Ada Tooth", "123456789", "1234", 2), (first.SenderName, first.SenderProviderId, first.SenderOfficeId, first.FileCount));
			Assert.Equal("From Dr. Dr. Ada Tooth 123456789-1234 Tooth Dental 1 Main St Ottawa", first.SenderInformation);
			Assert.InRange(first.SentDate.ToUniversalTime(), DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow);
			Assert.Equal(2, _ada.GetSentMessagesInformation(_adaToken).Count(m => m.Subject == "Referral 1"));
			// The subject search matches "referral 1" regardless of case; a date range starting
			// tomorrow, two lines down, finds nothing.
			Assert.Equal(2, _ada.SearchSentMessages(_adaToken, DateTime.Today, DateTime.MinValue, 0, MessageStatus.Any, MessageCriteria.Any, "referral 1").Count);
			Assert.Empty(_ada.SearchSentMessages(_adaToken, DateTime.Today.AddDays(1), DateTime.Today.AddDays(2), 0, MessageStatus.Any, MessageCriteria.Any, "Referral 1"));
			// With NotDownloaded and More, the value 30 matches both new records, while 35 with
			// Equal matches none.
			Assert.Equal(2, _ben.SearchReceivedMessages(_benToken, DateTime.MinValue, DateTime.MinValue, 30, MessageStatus.NotDownloaded, MessageCriteria.More, "Referral 1").Count);
			Assert.Empty(_ben.SearchReceivedMessages(_benToken, DateTime.MinValue, DateTime.MinValue, 35, MessageStatus.Any, MessageCriteria.Equal, "Referral 1"));
			Assert.Equal(2, _ben.SearchMessage(_benToken, Guid.Parse(first.MessageId)).Count);
		}

		[Fact]
		public void Downloads_GiveTheFiles_AndMarkTheMessageViewedAndDownloaded()
		{
			var received = SendToBen("Referral 2");
			var messageId = Guid.Parse(received[0].MessageId);
			var xray = received.Single(m => m.OriginalFileName == "xray.txt");
			// Before any download the sender sees the message as not viewed.
			Assert.False(_ada.IsMessageViewed(_adaToken, messageId));

			Assert.Equal("x-ray of tooth 36", File.ReadAllText(_ben.DownloadFile(_benToken, Path.Combine(_folder, "one"), xray)));
			// Every download variant must deliver the same file content: by received record, or by
			// file reference, message id and download base URL.
			Assert.Equal("x-ray of tooth 36", File.ReadAllText(_ben.DownloadFile(_benToken, xray.FileReference, messageId, Path.Combine(_folder, "two"), xray.DownloadBaseURL)));
			// A whole message arrives as a zip holding both files, whether it is asked for by
			// message id or through one of its records.
			Assert.Equal(new[] { "chart.txt", "xray.txt" }, ZipNames(_ben.DownloadMessage(_benToken, messageId, Path.Combine(_folder, "all"), null)));
			Assert.Equal(new[] { "chart.txt", "xray.txt" }, ZipNames(_ben.DownloadMessage(_benToken, Path.Combine(_folder, "all2"), xray)));
			// Chosen files come as a zip holding only those files, whether they are named by
			// record or by reference and file-name pairs.
			Assert.Equal(new[] { "xray.txt" }, ZipNames(_ben.DownloadMessageFiles(_benToken, Path.Combine(_folder, "some"), new[] { xray })));
			Assert.Equal(new[] { "xray.txt" }, ZipNames(_ben.DownloadMessageFiles(_benToken, messageId,
				new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>(xray.FileReference, "xray.txt") }, Path.Combine(_folder, "some2"), null)));
			Assert.Contains("Downloaded: yes", File.ReadAllText(_ada.GetMessageReport(_adaToken, messageId, Path.Combine(_folder, "report"))));

			// After the downloads the sender sees the message as viewed, and a search for
			// Downloaded status finds both file records.
			Assert.True(_ada.IsMessageViewed(_adaToken, messageId));
			Assert.Equal(2, _ada.SearchSentMessages(_adaToken, DateTime.MinValue, DateTime.MinValue, 0, MessageStatus.Downloaded, MessageCriteria.Any, "Referral 2").Count);
			var wrongFile = Assert.Throws<HttpException>(() => _ben.DownloadMessageFiles(_benToken, messageId,
				new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>(xray.FileReference, "other.txt") }, _folder, null));
			// A file reference paired with a name that is not its own is refused with 406.
			Assert.Equal(406, wrongFile.GetHttpCode());

			// A download host that cannot be reached fails that download alone; later calls still go to the API.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			var downHost = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			Assert.Equal(503, Assert.Throws<HttpException>(() => _ben.DownloadFile(_benToken, xray.FileReference, messageId, _folder, downHost)).GetHttpCode());
			// After the failed download the same client still reaches the API and lists the
			// message.
			Assert.Contains(_ben.GetReceivedMessagesInformation(_benToken), m => m.MessageId == messageId.ToString());
		}

		private static string[] ZipNames(string zipPath)
		{
			using (var zip = ZipFile.OpenRead(zipPath))
				return zip.Entries.Select(e => e.FullName).OrderBy(n => n).ToArray();
		}

		[Fact]
		public void ArchiveMessage_HidesItFromTheReceivedList_AndDeleteMessage_RemovesIt()
		{
			var messageId = Guid.Parse(SendToBen("Referral 3")[0].MessageId);

			// Archiving takes a batch of message ids and returns true; an empty batch is refused
			// with 400.
			Assert.True(_ben.ArchiveMessage(_benToken, new[] { messageId }));
			Assert.DoesNotContain(_ben.GetReceivedMessagesInformation(_benToken), m => m.MessageId == messageId.ToString());
			// Archived messages drop out of the received list, but SearchMessage still returns
			// them with Archived set.
			Assert.All(_ben.SearchMessage(_benToken, messageId), m => Assert.True(m.Archived));
			Assert.Equal(400, Assert.Throws<HttpException>(() => _ben.ArchiveMessage(_benToken, new Guid[0])).GetHttpCode());

			Assert.True(_ada.DeleteMessage(_adaToken, messageId));
			var gone = Assert.Throws<HttpException>(() => _ada.DeleteMessage(_adaToken, messageId));
			// Deleting the same message a second time gives 404 with this exact message, and an
			// empty Guid is refused with 400 before any lookup.
			Assert.Equal((404, "MessageId provided not found."), (gone.GetHttpCode(), gone.Message));
			Assert.Equal(400, Assert.Throws<HttpException>(() => _ada.DeleteMessage(_adaToken, Guid.Empty)).GetHttpCode());
		}

		[Fact]
		public void Calls_ForAnotherProviderOrWithABadToken_AreRefused()
		{
			// This third provider has no signed-in client, so the second client is a party to none
			// of its messages.
			var cleo = new Provider { UIN = "555000111", OfficeID = "4321" };
			Assert.Equal(HttpStatusCode.OK, _ada.SendMessage(_adaToken, _files, cleo, "To Cleo", "Member", "", ""));
			var toCleo = Guid.Parse(_ada.SearchSentMessages(_adaToken, DateTime.MinValue, DateTime.MinValue, 0, MessageStatus.Any, MessageCriteria.Any, "To Cleo")[0].MessageId);

			// Asking about a message the provider is not a party to gives 401. SendMessage reports
			// a token that belongs to another provider as Unauthorized, and an unknown recipient
			// as BadRequest.
			Assert.Equal(401, Assert.Throws<HttpException>(() => _ben.IsMessageViewed(_benToken, toCleo)).GetHttpCode());
			Assert.Equal(HttpStatusCode.Unauthorized, _ben.SendMessage(_adaToken, _files, cleo, "Not as Ben", "Member", "", ""));
			Assert.Equal(HttpStatusCode.BadRequest, _ada.SendMessage(_adaToken, _files, new Provider { UIN = "1", OfficeID = "2" }, "Unknown", "Member", "", ""));
			Assert.Equal(404, Assert.Throws<HttpException>(() => _ada.IsMessageViewed(_adaToken, Guid.NewGuid())).GetHttpCode());
			// A token the server never issued gives 403, for message lookups and listings alike.
			Assert.Equal(403, Assert.Throws<HttpException>(() => _ada.IsMessageViewed(Guid.NewGuid(), toCleo)).GetHttpCode());
			Assert.Equal(403, Assert.Throws<HttpException>(() => _ada.GetSentMessagesInformation(Guid.NewGuid())).GetHttpCode());
		}

		[Fact]
		public void SendMessageToNonMembers_AddsThemToTheFrequentRecipients_UntilRemoved()
		{
			var friends = new List<NonMemberRecipient> { new NonMemberRecipient { Name = "Pat Patient", Email = "pat@example.test" }, new NonMemberRecipient { Name = "Lab", Email = "lab@example.test" } };
			// Each non-member recipient gets a record of its own, as the RecipientName check below
			// shows; a malformed e-mail address makes the single-recipient overload return
			// BadRequest.
			Assert.Equal(HttpStatusCode.OK, _ada.SendMessageToNonMember(_adaToken, _files, friends, "Results", "your results", "pw", true));
			Assert.Equal(HttpStatusCode.BadRequest, _ada.SendMessageToNonMember(_adaToken, _files, "Nobody", "not-an-email", "Results", ""));
			SendToBen("Referral 5");

			Assert.Equal(new[] { "Lab", "Pat Patient" }, _ada.SearchSentMessages(_adaToken, DateTime.MinValue, DateTime.MinValue, 0, MessageStatus.Any, MessageCriteria.Any, "Results")
				.Select(m => m.RecipientName).Distinct().OrderBy(n => n));
			var frequent = _ada.GetMostFrequentRecipients(_adaToken);
			// Frequent recipients include both non-members and members, and GetRecipientDetail
			// formats them differently.
			Assert.Contains(frequent, p => p.GetRecipientDetail() == "Pat Patient<pat@example.test>");
			Assert.Contains(frequent, p => p.GetRecipientDetail() == "Dr. Ben Molar 987654321-5678");

			// Removal finds a non-member by e-mail and a member by provider number and office. A
			// second removal gives 404, and a provider number without an office gives 400.
			Assert.True(_ada.RemoveFrequentRecipient(_adaToken, new Provider { Email = "pat@example.test" }));
			Assert.True(_ada.RemoveFrequentRecipient(_adaToken, Ben));
			Assert.DoesNotContain(_ada.GetMostFrequentRecipients(_adaToken), p => p.Email == "pat@example.test" || p.UIN == Ben.UIN);
			Assert.Equal(404, Assert.Throws<HttpException>(() => _ada.RemoveFrequentRecipient(_adaToken, Ben)).GetHttpCode());
			Assert.Equal(400, Assert.Throws<HttpException>(() => _ada.RemoveFrequentRecipient(_adaToken, new Provider { UIN = "987654321" })).GetHttpCode());
		}

		[Fact]
		public void NonMemberReplyLink_StaysTheSameUntilRenewedOrExpired()
		{
			var link = _ada.GetNonMemberReplyLink(_adaToken, "123456789", "1234");

			Assert.StartsWith(_server.BaseUrl + "reply/", link);
			// Repeated requests return the same link until it is renewed with true, which issues a
			// new one.
			Assert.Equal(link, _ada.GetNonMemberReplyLink(_adaToken, "123456789", "1234"));
			var renewed = _ada.GetNonMemberReplyLink(_adaToken, "123456789", "1234", true);
			Assert.NotEqual(link, renewed);
			Assert.Equal(HttpStatusCode.OK, _ada.ExpireNonMemberReplyLink(_adaToken, "123456789", "1234"));
			// Expiring works once; a second expiry reports NotFound, and the next request issues a
			// link different from the expired one.
			Assert.Equal(HttpStatusCode.NotFound, _ada.ExpireNonMemberReplyLink(_adaToken, "123456789", "1234"));
			Assert.NotEqual(renewed, _ada.GetNonMemberReplyLink(_adaToken, "123456789", "1234"));
			// Asking for another provider's link gives 401.
			Assert.Equal(401, Assert.Throws<HttpException>(() => _ada.GetNonMemberReplyLink(_adaToken, "987654321", "5678")).GetHttpCode());
		}

		[Fact]
		public void ActivityLog_HoldsTheSignInAndEachSendAndDownload()
		{
			var received = SendToBen("Referral 6");
			var messageId = received[0].MessageId;
			_ben.DownloadFile(_benToken, _folder, received[0]);

			// The range from today to today includes today's entries; the last argument filters by
			// the actor's user name.
			var adaLog = _ada.GetActivityLog(_adaToken, DateTime.Today, DateTime.Today, "dentist1");
			Assert.Contains(adaLog, a => a.Action == "GetSessionToken" && a.ActivityDetails == "Logged into profile.");
			// The send entry's ConversationId is the message id, and its Date text starts with the
			// day and the abbreviated month.
			var sent = adaLog.Single(a => a.ConversationId == messageId);
			Assert.Equal(("SendMessage", "dentist1 123456789-1234", "Sent message " + messageId + "."), (sent.Action, sent.Actor, sent.ActivityDetails));
			Assert.Equal(DateTime.Today.ToString("dd MMM"), sent.Date.Substring(0, 6));
			Assert.Equal("DownloadFile", _ben.GetActivityLog(_benToken).Single(a => a.ConversationId == messageId).Action);
			Assert.Empty(_ada.GetActivityLog(_adaToken, DateTime.Today.AddDays(-3), DateTime.Today.AddDays(-1)));
			Assert.Equal(sent.ActivityLogID, _ada.GetActivityLog(_adaToken, Guid.Parse(sent.ActivityLogID)).Single().ActivityLogID);
			// Looking up an entry by id returns it only to its own provider; another provider gets
			// an empty list, not an error.
			Assert.Empty(_ben.GetActivityLog(_benToken, Guid.Parse(sent.ActivityLogID)));
			// A client built with only the base URL has no provider numbers, so the server answers
			// 400 with this message.
			var noProvider = Assert.Throws<HttpException>(() => new SecureSendLibrary.SecureSend(_server.BaseUrl).GetActivityLog(_adaToken));
			Assert.Equal((400, "No values specified for providerValues parameter."), (noProvider.GetHttpCode(), noProvider.Message));
		}

		[Fact]
		public void PushNotifications_GiveEachMessageToTheRegisteredProviderOnce()
		{
			// A Guid makes the registration unique, because the shared server keeps registrations
			// from earlier tests.
			var registration = "987654321-5678-" + Guid.NewGuid();
			Assert.True(_ben.RegisterPushNotifications(_benToken, "ICD", registration, "FR"));

			SendToBen("Referral 7");

			// The notification is worded in the language given at registration. A second fetch is
			// empty, so each notification is delivered only once.
			var notification = Assert.Single(_ben.GetNotifications(_benToken, registration));
			Assert.Equal("Nouveau message de Dr. Ada Tooth : Referral 7", notification.Message);
			Assert.InRange(notification.NotificationTime.ToUniversalTime(), DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow);
			Assert.Empty(_ben.GetNotifications(_benToken, registration));
			// Another provider's token gives 401 and an unknown registration 404. The platform
			// name must be one the server accepts, as the "fcm" case shows.
			Assert.Equal(401, Assert.Throws<HttpException>(() => _ada.GetNotifications(_adaToken, registration)).GetHttpCode());
			Assert.Equal(404, Assert.Throws<HttpException>(() => _ben.GetNotifications(_benToken, "unknown")).GetHttpCode());
			Assert.Equal("Invalid Parameter: Platform.", Assert.Throws<HttpException>(() => _ben.RegisterPushNotifications(_benToken, "fcm", registration)).Message);
		}
	}
}
