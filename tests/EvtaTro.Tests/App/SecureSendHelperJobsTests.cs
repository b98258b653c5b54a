/*
 * Drives SecureSendHelper's send, search, download, delete, activity log, frequent-recipient and
 * push-notification jobs, plus the recipient search dialog, against the server that
 * SecureSendServerFixture runs. xUnit builds a new instance per test, so each test gets its own
 * temporary folder, two small files and a unique subject. Every search passes that subject, which
 * keeps messages that other tests leave on the shared server out of the results. The constructor
 * installs the test certificate before it builds the helper. Dispose disposes the helper and
 * deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EvtaTro.Tests.SecureSend;
using Microsoft.Extensions.Configuration;
using QuariVio.Common;
using SecureSendLibrary;
using Xunit;
using MessageType = SecureSendLibrary.SecureSend.MessageType;
using SecureSendPage = EvtaTro.SecureSend;

namespace EvtaTro.Tests.App
{
    /// <summary>
    /// The Secure Send page's jobs through SecureSendHelper against the SecureSend stand-in, as
    /// Dr. Ada Tooth signed in with the test certificate. Dr. Ben Molar, who has no certificate
    /// here, writes to her through the library with his password session.
    /// </summary>
    public class SecureSendHelperJobsTests : IClassFixture<SecureSendServerFixture>, IDisposable
    {
        /// <summary>
        /// The issuer name given to both the helper and the library. The dialog test puts the same
        /// value into configuration.
        /// </summary>
        private const string Issuer = "EvtaTro Test Provider CA";
        private const string Ada = "Dr. Ada Tooth", AdaId = "123456789", AdaOffice = "1234";
        private readonly SecureSendServerFixture server;
        private readonly SecureSendHelper helper;
        /// <summary>
        /// A hyphen-free GUID keeps repeated or concurrent runs from sharing a folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "SecureSendHelperJobs-" + Guid.NewGuid().ToString("N"));
        private readonly List<string> files;
        /// <summary>
        /// A unique subject is what lets each search below expect exactly this test's messages.
        /// </summary>
        private readonly string subject = "Subject " + Guid.NewGuid().ToString("N");

        public SecureSendHelperJobsTests(SecureSendServerFixture server)
        {
            this.server = server;
            Certificates.CertificateSignInTests.InstallTestCertificate();
            helper = new SecureSendHelper(server.BaseUrl, Issuer, 60, ZENLELIXLoggerManager.Logger, 20);
            Directory.CreateDirectory(Path.Combine(folder, "out"));
            // files[0] must stay the x-ray file, because the download test reads it back by name
            // and content.
            files = new List<string> { Path.Combine(folder, "xray.txt"), Path.Combine(folder, "chart.txt") };
            File.WriteAllText(files[0], "x-ray of 36");
            File.WriteAllText(files[1], "chart");
        }

        public void Dispose()
        {
            helper.Dispose();
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Each read returns a new Provider, so no test can alter a shared instance. Matching
        /// elsewhere goes by UIN.
        /// </summary>
        private static Provider Ben => new Provider { UIN = "987654321", OfficeID = "5678", Name = "Dr. Ben Molar" };

        /// <summary>
        /// Asserting success here fails a test at the call itself, rather than later on an empty
        /// list.
        /// </summary>
        private List<SearchMessageResult> Search(MessageType type, DateTime? fromDate = null, DateTime? toDate = null)
        {
            Assert.True(helper.SearchMessages(Ada, AdaId, AdaOffice, type, subject, out var found, fromDate, toDate));
            return found;
        }

        private void BenSendsToAda()
        {
            // Opens a password session for the second test user. Its Token string is parsed as a
            // Guid for SendMessage.
            var session = new SecureSendLibrary.SecureSend(server.BaseUrl).GetSessionToken("dentist2", "Secret#2");
            // Builds the library under the second provider's UIN and office and sends the same two
            // files with this test's subject, so the signed-in provider's Received search finds
            // it.
            new SecureSendLibrary.SecureSend(server.BaseUrl, Issuer, 60, Ben.UIN, Ben.OfficeID).SendMessage(Guid.Parse(session.Token), files,
                new Provider { UIN = AdaId, OfficeID = AdaOffice }, subject, "Dentist", "", "", "");
        }

        /// <summary>
        /// One message per recipient, each with both files; the non-member is shown by name.
        /// </summary>
        [Fact]
        public void Send_WithTwoFilesToAMemberAndToANewNonMember()
        {
            Assert.True(helper.SendMessage(AdaId, AdaOffice, Ada, files, Ben, subject, "Dentist", "note", "", "pw"));
            Assert.True(helper.SendMessageToNonMember(AdaId, AdaOffice, Ada, files, "Pat Patient", "pat@example.test", subject, "note", "", false));

            var sent = Search(MessageType.Sent);
            // Sorted because the order of the search results isn't fixed. The member's entry
            // carries clinic and address text that comes from the server's provider record, not
            // from Ben.
            Assert.Equal(new[] { "Dr. Ben Molar - Molar Clinic 22 King St", "Pat Patient" }, sent.Select(m => m.Recipient).OrderBy(r => r));
            Assert.All(sent, m => Assert.Equal(new[] { "chart.txt", "xray.txt" }, m.MessageDetails.Select(f => f.OriginalFileName).OrderBy(n => n)));
        }

        /// <summary>
        /// A received message is found within its dates and not in a range that ended before.
        /// </summary>
        [Fact]
        public void Search_ReceivedMessagesByDates()
        {
            BenSendsToAda();

            // Assert.Single both checks that there is one result and returns it. A window from
            // yesterday to tomorrow contains today's send.
            var received = Assert.Single(Search(MessageType.Received, DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1)));
            // A tuple compares all three values in one assertion. MessageType holds the localized
            // label, not the enum.
            Assert.Equal(("Dr. Ben Molar", Localization.GetString("Received"), false), (received.SenderName, received.MessageType, received.IsExpired()));
            // This window ends two days ago, so today's message must not appear.
            Assert.Empty(Search(MessageType.Received, DateTime.Today.AddDays(-30), DateTime.Today.AddDays(-2)));
        }

        [Fact]
        public void Download_AMessageAndOneOfItsFiles()
        {
            BenSendsToAda();
            var message = Search(MessageType.Received).Single();
            var xray = message.MessageDetails.Single(f => f.OriginalFileName == "xray.txt");
            var outFolder = Path.Combine(folder, "out");

            // The single-file download must reproduce the original bytes. The whole-message
            // download is only checked for a non-empty file.
            Assert.True(helper.DownloadFile(Ada, AdaId, AdaOffice, xray.FileReference, message.MessageId, message.DownloadBaseURL, outFolder, out var filePath));
            Assert.True(helper.DownloadMessage(Ada, AdaId, AdaOffice, message.MessageId, message.DownloadBaseURL, outFolder, out var messagePath));

            Assert.Equal("x-ray of 36", File.ReadAllText(filePath));
            Assert.True(new FileInfo(messagePath).Length > 0);
        }

        [Fact]
        public void Delete_RemovesTheMessageFromTheSearch()
        {
            BenSendsToAda();
            var message = Search(MessageType.Received).Single();

            Assert.True(helper.DeleteMessage(Ada, AdaId, AdaOffice, message.MessageId));
            Assert.Empty(Search(MessageType.Received));
        }

        /// <summary>
        /// Each entry names its action in the program's language, followed by the message id.
        /// </summary>
        [Fact]
        public void ActivityLog_ListsTheSentMessage()
        {
            // The same call as in the send test, but with empty note and password arguments.
            Assert.True(helper.SendMessage(AdaId, AdaOffice, Ada, files, Ben, subject, "Dentist", "", "", ""));
            var messageId = Search(MessageType.Sent).Single().MessageId;

            Assert.True(helper.GetActivityLog(Ada, AdaId, AdaOffice, DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1), "", out var log));

            // Example: the entry reads as the localized SendMessage label, a space, then the id
            // found by the search.
            Assert.Contains(log, a => a.Activity == Localization.GetString("SendMessage") + " " + messageId && a.Name == Ada);
        }

        /// <summary>
        /// A recipient written to becomes frequent; a picked or new one joins the local list once;
        /// removal drops it on the server and locally.
        /// </summary>
        [Fact]
        public void FrequentRecipients_AddedOnceAndRemoved()
        {
            Assert.True(helper.SendMessage(AdaId, AdaOffice, Ada, files, Ben, subject, "Dentist", "", "", ""));
            // Sending to Ben above is what puts him on the server's frequent list.
            Assert.True(helper.GetMostFrequentRecipients(Ada, AdaId, AdaOffice, out var recipients));
            var ben = Assert.Single(recipients, r => r.UIN == Ben.UIN);
            // ToList snapshots the list before any recipient is added.
            var before = recipients.ToList();
            var zoe = new Provider { Name = "Zoe Visitor", Email = "zoe@example.test" };
            var cleo = new Provider { UIN = "555000111", OfficeID = "4321", Name = "Dr. Cleo Canine" };
            // The third entry differs from zoe only in case and surrounding spaces, and Ben is
            // already listed. So the local list should grow by exactly zoe and then cleo.
            foreach (var recipient in new[] { zoe, cleo, new Provider { Name = " zoe visitor ", Email = "ZOE@example.test" }, Ben })
            {
                Assert.True(helper.AddNewRecentRecipient(AdaId, AdaOffice, recipient));
            }
            // The local list is kept per provider and office pair.
            var local = helper.RecentRecipients.Single(r => r.ProviderId == AdaId && r.OfficeId == AdaOffice).RecentRecipients;
            Assert.Equal(before.Concat(new[] { zoe, cleo }), local);

            Assert.True(helper.RemoveFrequentRecipient(Ada, AdaId, AdaOffice, ben));

            // local is the list object read earlier, so this passes only if removal edits that
            // list in place.
            Assert.Equal(before.Where(r => r != ben).Concat(new[] { zoe, cleo }), local);
            Assert.True(helper.GetMostFrequentRecipients(Ada, AdaId, AdaOffice, out recipients));
            Assert.DoesNotContain(recipients, r => r.UIN == Ben.UIN);
        }

        [Fact]
        public void Notifications_ForAMessageReceivedAfterRegistration()
        {
            // Registers before the message is sent, so the notification arrives after
            // registration.
            Assert.True(helper.RegisterPushNotifications(new Provider { UIN = AdaId, OfficeID = AdaOffice, Name = Ada }, "installation", out var registrationToken));
            BenSendsToAda();

            Assert.True(helper.GetNotifications(AdaId, AdaOffice, Ada, registrationToken, out var notifications));

            // Example: "123456789-1234-installation", made from UIN, office ID and installation
            // name.
            Assert.Equal(AdaId + "-" + AdaOffice + "-installation", registrationToken);
            Assert.Contains(notifications, n => n.Message.Contains(subject));
        }

        /// <summary>
        /// The page lists the stand-in's provinces and specialties, each after a blank entry that
        /// searches any, and finds providers by the fields SearchProviders takes.
        /// </summary>
        [Fact]
        public void SearchForRecipientPage_ListsProvincesAndSpecialtiesAndFindsProviders()
        {
            // The dialog reads the issuer and base URL from configuration. The finally block
            // reloads the real configuration.
            ICDConfigurationManager.Configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
            {
                ["QuariVio:ProviderCertIssuedBy"] = Issuer,
                ["SecureSend:WebApiBaseUrl"] = server.BaseUrl
            }).Build();
            // The page's static helper is set so the dialog searches through this test's helper.
            SecureSendPage.secureSendHelper = helper;
            // A static call, made before the dialog is built.
            SearchForRecipient.SetProviderPair(AdaId, AdaOffice, Ada);
            try
            {
                using (var page = new SearchForRecipient())
                {
                    page.Show();
                    // The first combo box lists provinces and the second lists specialties, in
                    // control order.
                    var lists = page.Controls.OfType<ComboBox>().ToList();
                    Assert.Equal(new[] { "", "Alberta" }, lists[0].Items.Cast<object>().Take(2).Select(i => lists[0].GetItemText(i)));
                    Assert.True(lists[1].Items.Count > 1);

                    // FindStringExact gives Ontario's index. Clicking the accept button runs the
                    // search.
                    lists[0].SelectedIndex = lists[0].FindStringExact("Ontario");
                    ((Button)page.AcceptButton).PerformClick();

                    var results = page.Controls.OfType<ListBox>().Single();
                    // Both providers are expected in Ontario. Each detail reads as the name, a
                    // space, then UIN-office.
                    Assert.Equal(new[] { "Dr. Ada Tooth 123456789-1234", "Dr. Ben Molar 987654321-5678" },
                        results.Items.Cast<Provider>().Select(p => p.GetRecipientDetail()));
                }
            }
            finally
            {
                ICDConfigurationManager.ReloadICDConfigurations();
            }
        }
    }
}
