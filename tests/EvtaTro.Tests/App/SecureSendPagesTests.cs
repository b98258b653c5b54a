/*
 * Opens the Secure Send page, the enrollment dialog and the message viewer without a server
 * session. It checks that no label, button, tab page or grid column header is left without text,
 * and it checks a few specific texts. BlankTexts walks the whole control tree and returns the
 * names of the controls that fail, so a failing assertion shows which ones lack text. The page
 * test also loads the notification icon straight from the page's resources.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Extensions.Configuration;
using QuariVio.Common;
using SecureSendLibrary;
using TORVATEC2.Core.Certificate;
using Xunit;
using SecureSendPage = EvtaTro.SecureSend;

namespace EvtaTro.Tests.App
{
    /// <summary>
    /// The Secure Send page and the dialogs it opens show every text their resources hold.
    /// Run under Xvfb.
    /// </summary>
    public class SecureSendPagesTests
    {
        /// <summary>
        /// Labels, buttons and tabs whose text is missing from the resources stay blank. Result
        /// count labels are blank until a search runs.
        /// </summary>
        private static List<string> BlankTexts(Control control)
        {
            var blank = new List<string>();
            foreach (Control child in control.Controls)
            {
                if ((child is Label || child is ButtonBase || child is TabPage) && string.IsNullOrEmpty(child.Text)
                    && !child.Name.EndsWith("ResultCountLabel"))
                {
                    blank.Add(child.Name);
                }
                // Grid column headers are not child controls, so they are checked separately by
                // column name.
                if (child is DataGridView grid)
                {
                    blank.AddRange(grid.Columns.Cast<DataGridViewColumn>().Where(c => string.IsNullOrEmpty(c.HeaderText)).Select(c => c.Name));
                }
                // Recursion reaches controls nested inside panels, group boxes and tab pages.
                blank.AddRange(BlankTexts(child));
            }
            return blank;
        }

        [Fact]
        public void SecureSendPage_OpensWithEveryTextAndTheNotificationIcon()
        {
            // No session: the page calls no server while it opens.
            ICDConfigurationManager.Configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
            {
                ["QuariVio:ProviderCertIssuedBy"] = "EvtaTro Test Provider CA",
                ["SecureSend:WebApiBaseUrl"] = "http://127.0.0.1:9/"
            }).Build();
            using (var page = new SecureSendPage())
            {
                page.Show();
                // An empty list means every checked text was found in the resources.
                Assert.Empty(BlankTexts(page));
                Assert.NotEmpty(page.Text);
            }
            // Reads the icon by its resource key, without needing the page's tray icon to be
            // shown.
            Assert.IsType<Icon>(new ComponentResourceManager(typeof(SecureSendPage)).GetObject("PushNotificationIcon.Icon"));
        }

        [Fact]
        public void EnrollmentDialog_TellsSecureSendIsNotEnabled()
        {
            using (var dialog = new SecureSendEnrollment())
            {
                dialog.Show();
                Assert.Empty(BlankTexts(dialog));
                // The localized not-enabled text must be the text of one of the dialog's top-level
                // controls.
                Assert.Contains(Localization.GetString("SecureSendNotEnabled"), dialog.Controls.Cast<Control>().Select(c => c.Text));
            }
        }

        /// <summary>
        /// The row without a file reference (a message without files has one) lists no file.
        /// </summary>
        [Fact]
        public void ViewMessage_ListsTheMessageDetailsAndEachFile()
        {
            // The third file has no FileReference, so the grid should show only two rows.
            var message = new SearchMessageResult
            {
                MessageId = Guid.NewGuid(), SenderName = "Dr. Ben Molar", SenderPhoneNumber = "416-555-0102",
                Recipient = "Dr. Ada Tooth - Tooth Dental 1 Main St", Subject = "X-rays", SentDate = "2026-12-01 10:00",
                MessageDetails = new List<MessageFileDetails>
                {
                    new MessageFileDetails { FileReference = "f1", OriginalFileName = "a.txt", FileSize = 2048, Note = "Please review" },
                    new MessageFileDetails { FileReference = "f2", OriginalFileName = "b.pdf", FileSize = 10 },
                    new MessageFileDetails { OriginalFileName = "none" }
                }
            };
            // An empty CertificateDetail is enough here, because the view only displays the
            // message.
            using (var view = new ViewMessage(new CertificateDetail(), message))
            {
                view.Show();
                Assert.Empty(BlankTexts(view));
                var grid = view.Controls.OfType<DataGridView>().Single();
                // The first two cells of each row are joined with a space. 2048 bytes shows as "2
                // KB" and 10 bytes as "10 B".
                Assert.Equal(new[] { "a.txt 2 KB", "b.pdf 10 B" },
                    grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + " " + r.Cells[1].Value));
                // The first file's note appears as the text of a top-level control.
                Assert.Contains("Please review", view.Controls.Cast<Control>().Select(c => c.Text));
            }
        }
    }
}
