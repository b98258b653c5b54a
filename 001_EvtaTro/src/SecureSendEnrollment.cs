using System.Drawing;
using System.Windows.Forms;

namespace EvtaTro
{
    /// <summary>
    /// Shown when the server answers 401: Secure Send is not enabled for the certificate used.
    /// </summary>
    public class SecureSendEnrollment : Form
    {
        /// <summary>
        /// The OK button carries DialogResult.OK, so it closes the form when the form is shown with
        /// ShowDialog.
        /// </summary>
        public SecureSendEnrollment()
        {
            var messageLabel = new Label
            {
                Text = Localization.GetString("SecureSendNotEnabled"),
                Location = new Point(12, 12),
                Size = new Size(360, 60)
            };
            var okButton = new Button
            {
                Text = Localization.GetString("MsgBox_OK"),
                DialogResult = DialogResult.OK,
                Location = new Point(297, 80)
            };
            Controls.Add(messageLabel);
            Controls.Add(okButton);
            AcceptButton = okButton;
            Text = Localization.GetString("Information");
            // Leaves room for the 60-pixel-high label at y 12 and the button at y 80.
            ClientSize = new Size(384, 115);
            // A fixed border with no maximize or minimize box keeps the 384 by 115 layout
            // unchanged.
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            // CenterParent takes effect when the form is shown as a dialog.
            StartPosition = FormStartPosition.CenterParent;
        }
    }
}
