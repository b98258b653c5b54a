using System;
using System.IO;
using System.Windows.Forms;

namespace EvtaTro
{
    /// <summary>
    /// The main window. It holds one page at a time (see FormMethods.ShowPage) and opens on the
    /// Secure Send sign-in page.
    /// </summary>
    public class EvtaTroForm : Form
    {
        public EvtaTroForm()
        {
            StartPosition = FormStartPosition.CenterScreen;
            Load += (sender, e) => Program.FormMethods.ShowPage(typeof(SecureSendLogin), null);
        }

        /// <summary>
        /// Identifies this installation in push-notification registrations. It is made once and
        /// kept in the user's local application data folder, so it stays the same between starts.
        /// </summary>
        public static string GetInstallationId()
        {
            var idFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "EvtaTro", "InstallationId.txt");
            if (!File.Exists(idFile))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(idFile));
                File.WriteAllText(idFile, Guid.NewGuid().ToString("N"));
            }
            return File.ReadAllText(idFile).Trim();
        }
    }
}
