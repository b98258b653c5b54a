using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SecureSendLibrary;

namespace EvtaTro
{
    /// <summary>
    /// Shows the program's pages inside the main window and asks the user's confirmations.
    /// </summary>
    public class FormMethods
    {
        /// <summary>
        /// The open pages with the client size each was designed with.
        /// </summary>
        private readonly Dictionary<Form, Size> pages = new Dictionary<Form, Size>();

        /// <summary>
        /// Shows the page of the given type inside the main window and hides the others. An open
        /// page of that type is reused, so it keeps its state; a page that closed itself is dropped
        /// and made anew next time. The parameter is put in the page's Tag.
        /// </summary>
        public void ShowPage(Type pageType, object parameter)
        {
            var mainWindow = Application.OpenForms.OfType<EvtaTroForm>().First();
            var page = pages.Keys.FirstOrDefault(p => p.GetType() == pageType);
            if (page == null)
            {
                page = (Form)Activator.CreateInstance(pageType);
                pages.Add(page, page.ClientSize);
                page.TopLevel = false;
                page.FormBorderStyle = FormBorderStyle.None;
                page.Dock = DockStyle.Fill;
                page.FormClosed += (sender, e) =>
                {
                    pages.Remove((Form)sender);
                    mainWindow.Controls.Remove((Form)sender);
                };
                mainWindow.Controls.Add(page);
            }
            foreach (var otherPage in pages.Keys.Where(p => p != page))
            {
                otherPage.Hide();
            }
            page.Tag = parameter;
            mainWindow.Text = page.Text;
            mainWindow.ClientSize = pages[page];
            // The window takes the page's size, so it is centred again to stay on the screen.
            var screen = Screen.FromControl(mainWindow).WorkingArea;
            mainWindow.Location = new Point(screen.Left + Math.Max(0, (screen.Width - mainWindow.Width) / 2),
                screen.Top + Math.Max(0, (screen.Height - mainWindow.Height) / 2));
            page.Show();
            page.BringToFront();
        }

        public static bool ConfirmMessageDelete(SearchMessageResult message)
        {
            return MessageBox.Show(string.Format(Localization.GetString("ConfirmMessageDelete"), message.Subject), Localization.GetString("Delete"),
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        public static bool ConfirmDeleteExistingRecipient(Provider recipient)
        {
            return MessageBox.Show(string.Format(Localization.GetString("ConfirmDeleteExistingRecipient"), recipient.GetRecipientDetail()), Localization.GetString("Remove"),
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }
    }
}
