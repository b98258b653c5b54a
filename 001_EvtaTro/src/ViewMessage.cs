using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SecureSendLibrary;
using TORVATEC2.Core.Certificate;

namespace EvtaTro
{
    /// <summary>
    /// Shows one message of a search: sender, recipient, subject, date, note and its files, each
    /// file downloadable on its own.
    /// </summary>
    public class ViewMessage : Form
    {
        private readonly CertificateDetail certificateDetail;
        private readonly SearchMessageResult message;
        private readonly DataGridView filesDataGridView = new DataGridView();

        public ViewMessage(CertificateDetail certificateDetail, SearchMessageResult message)
        {
            this.certificateDetail = certificateDetail;
            this.message = message;
            // The note is taken from the first row; with no rows it shows empty.
            var firstFile = message.MessageDetails?.FirstOrDefault();
            var details = new[]
            {
                new[] { "From", $"{message.SenderName} {message.SenderPhoneNumber}".Trim() },
                new[] { "To", message.Recipient },
                new[] { "Subject", message.Subject },
                new[] { "Date", message.SentDate },
                new[] { "Note", firstFile?.Note }
            };
            // The size is set first, so that the anchored grid keeps its margins.
            ClientSize = new Size(584, 12 + details.Length * 24 + 220);
            // Five rows of 24 pixels from y 12 end at y 132, and the grid gets the rest: 12 + 5 ×
            // 24 + 220 = 352.
            var top = 12;
            foreach (var detail in details)
            {
                // Each first entry doubles as the resource key of its caption.
                Controls.Add(new Label { Text = Localization.GetString(detail[0]), Location = new Point(12, top), AutoSize = true });
                // AutoEllipsis cuts a long value to the 460-pixel width instead of wrapping it
                // over the next row.
                Controls.Add(new Label { Text = detail[1], Location = new Point(110, top), Size = new Size(460, 20), AutoEllipsis = true });
                top += 24;
            }

            filesDataGridView.Location = new Point(12, top + 6);
            filesDataGridView.Size = new Size(560, 200);
            // Anchored on all sides, the grid takes any growth of the window.
            filesDataGridView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            // Rows can be viewed only: they cannot be added, deleted or edited.
            filesDataGridView.AllowUserToAddRows = false;
            filesDataGridView.AllowUserToDeleteRows = false;
            filesDataGridView.ReadOnly = true;
            filesDataGridView.RowHeadersVisible = false;
            filesDataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            filesDataGridView.Columns.Add("FileNameColumn", Localization.GetString("Files"));
            filesDataGridView.Columns.Add("FileSizeColumn", Localization.GetString("Size"));
            filesDataGridView.Columns.Add(new DataGridViewLinkColumn { Name = "DownloadColumn", HeaderText = Localization.GetString("Download") });
            // A message without files still has one row; it holds no file reference.
            foreach (var file in message.MessageDetails?.Where(f => !f.FileReference.IsNullOrWhiteSpace()) ?? Enumerable.Empty<MessageFileDetails>())
            {
                // FileSize is widened to long for FormatBytes, e.g. 1536 shows as "1.5 KB".
                var index = filesDataGridView.Rows.Add(file.OriginalFileName, ((long)file.FileSize).FormatBytes(), Localization.GetString("Download"));
                // The click handler reads the file back from the row's Tag.
                filesDataGridView.Rows[index].Tag = file;
            }
            filesDataGridView.CellContentClick += FilesDataGridView_CellContentClick;
            Controls.Add(filesDataGridView);

            Text = message.Subject;
            StartPosition = FormStartPosition.CenterScreen;
        }

        /// <summary>
        /// Asks for a folder the way the Secure Send page does, starting in the last one used,
        /// then downloads the clicked file there.
        /// </summary>
        private void FilesDataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header cells and cells outside the link column are ignored.
            if (!SecureSendHelper.IsANonHeaderLinkCell(filesDataGridView, e))
            {
                return;
            }
            // Expiry is checked at click time, so a message that expires while it is open is
            // refused too.
            if (message.IsExpired())
            {
                MessageBox.Show(Localization.GetString("MessageExpired"), Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            var file = (MessageFileDetails)filesDataGridView.Rows[e.RowIndex].Tag;
            using (var fbd = new FolderBrowserDialog())
            {
                // A blank remembered folder leaves the dialog at its own starting folder.
                if (!SecureSend.DownloadLocation.IsNullOrWhiteSpace())
                {
                    fbd.SelectedPath = SecureSend.DownloadLocation;
                }
                // Cancelling, or a blank choice, downloads nothing and keeps the remembered
                // folder.
                if (fbd.ShowDialog() != DialogResult.OK || fbd.SelectedPath.IsNullOrWhiteSpace())
                {
                    return;
                }
                // The choice becomes the start folder for the next download, here and on the
                // Secure Send page.
                SecureSend.DownloadLocation = fbd.SelectedPath;
            }
            using (Common.UI.UIBlock.BeginWaitCursorBlock())
            {
                // Only a successful download is reported here.
                if (SecureSend.secureSendHelper.DownloadFile(certificateDetail.Name, certificateDetail.ProviderId, certificateDetail.OfficeId,
                    file.FileReference, message.MessageId, message.DownloadBaseURL, SecureSend.DownloadLocation, out var fullFilePath))
                {
                    MessageBox.Show(Localization.GetString("MessageDownloaded") + " at " + fullFilePath, Localization.GetString("Information"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }
    }
}
