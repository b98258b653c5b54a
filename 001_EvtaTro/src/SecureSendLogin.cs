using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvtaTro
{
    /// <summary>
    /// The Secure Send sign-in page: user name and password. A successful sign-in stores the
    /// session and opens the Secure Send page.
    /// </summary>
    public class SecureSendLogin : Form
    {
        private readonly TextBox UserNameTextBox = new TextBox { Name = "UserNameTextBox", Location = new Point(150, 20), Size = new Size(190, 20) };
        private readonly TextBox PasswordTextBox = new TextBox { Name = "PasswordTextBox", Location = new Point(150, 55), Size = new Size(190, 20), UseSystemPasswordChar = true };
        private readonly Button SignInButton = new Button { Name = "SignInButton", Location = new Point(215, 95), Size = new Size(125, 28) };

        public SecureSendLogin()
        {
            Text = Localization.GetString("SecureSendLogin");
            ClientSize = new Size(360, 140);
            SignInButton.Text = Localization.GetString("SignIn");
            SignInButton.Click += new EventHandler(SignInButton_Click);
            AcceptButton = SignInButton;
            Controls.Add(new Label { Text = Localization.GetString("UserName"), Location = new Point(20, 23), AutoSize = true });
            Controls.Add(new Label { Text = Localization.GetString("Password"), Location = new Point(20, 58), AutoSize = true });
            Controls.Add(UserNameTextBox);
            Controls.Add(PasswordTextBox);
            Controls.Add(SignInButton);
        }

        /// <summary>
        /// An empty field is refused before any server call. A refused sign-in has already been
        /// told to the user by SecureSendHelper; the password is cleared either way.
        /// </summary>
        private void SignInButton_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(UserNameTextBox.Text) || PasswordTextBox.Text.Length == 0)
            {
                MessageBox.Show(Localization.GetString("EnterUserNameAndPassword"), Localization.GetString("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            Cursor = Cursors.WaitCursor;
            var signedIn = SecureSend.secureSendHelper.GetSessionToken(UserNameTextBox.Text.Trim(), PasswordTextBox.Text, out var session);
            Cursor = Cursors.Default;
            PasswordTextBox.Clear();
            if (signedIn)
            {
                SecureSend.SetSession(session);
                Program.FormMethods.ShowPage(typeof(SecureSend), null);
            }
        }
    }
}
