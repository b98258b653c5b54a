using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SecureSendLibrary;

namespace EvtaTro
{
    /// <summary>
    /// The page that searches the provider directory for a recipient. The provider-office pair
    /// whose token is used is set beforehand by the Secure Send page. Picking a provider adds it
    /// to that pair's recent recipients and returns to the Secure Send page with it selected.
    /// </summary>
    public class SearchForRecipient : Form
    {
        /// <summary>
        /// Static, so SetProviderPair can run before the page exists; every instance shares the one
        /// pair.
        /// </summary>
        private static string providerId;
        private static string officeId;
        private static string name;

        private readonly TextBox firstNameTextBox = new TextBox();
        private readonly TextBox middleNameTextBox = new TextBox();
        private readonly TextBox lastNameTextBox = new TextBox();
        private readonly TextBox cityTextBox = new TextBox();
        private readonly TextBox phoneTextBox = new TextBox();
        private readonly TextBox companyTextBox = new TextBox();
        private readonly ComboBox provinceComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox specialtyComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ListBox resultsListBox = new ListBox { FormattingEnabled = true };
        private readonly Label resultCountLabel = new Label { AutoSize = true };

        /// <summary>
        /// Sets the provider-office pair (and the certificate name for its token) that searches
        /// and picks are made for.
        /// </summary>
        public static void SetProviderPair(string providerId, string officeId, string name)
        {
            SearchForRecipient.providerId = providerId;
            SearchForRecipient.officeId = officeId;
            // A reused page keeps the province and specialty lists from its first Load, while
            // searches and picks use the pair set here.
            SearchForRecipient.name = name;
        }

        public SearchForRecipient()
        {
            // The size is set first, so that the anchored controls keep their margins.
            ClientSize = new Size(604, 412);
            // Laid out two fields per row in this order: the left column at x 12, the right one at
            // x 312.
            var fields = new (string Key, Control Control)[]
            {
                ("FirstName", firstNameTextBox), ("MiddleName", middleNameTextBox), ("LastName", lastNameTextBox),
                ("City", cityTextBox), ("Phone", phoneTextBox), ("Company", companyTextBox),
                ("Province", provinceComboBox), ("Specialty", specialtyComboBox)
            };
            for (var i = 0; i < fields.Length; i++)
            {
                // e.g. field 5 (Company) goes to left 312 and top 12 + 2 × 30 = 72.
                var left = 12 + i % 2 * 300;
                var top = 12 + i / 2 * 30;
                // The label sits 3 pixels lower so that its text lines up with the text box's
                // text.
                Controls.Add(new Label { Text = Localization.GetString(fields[i].Key), Location = new Point(left, top + 3), Size = new Size(100, 20) });
                fields[i].Control.Location = new Point(left + 105, top);
                fields[i].Control.Size = new Size(180, 21);
                Controls.Add(fields[i].Control);
            }
            // The Search button sits below the fourth row, which ends at y 102 + 21 = 123.
            var searchButton = new Button { Text = Localization.GetString("Search"), Location = new Point(497, 132), Size = new Size(95, 25) };
            searchButton.Click += SearchButton_Click;
            resultCountLabel.Location = new Point(12, 140);
            resultsListBox.Location = new Point(12, 165);
            resultsListBox.Size = new Size(580, 200);
            // Anchored on all sides, the list grows with the window while the bottom buttons stay
            // at the bottom right.
            resultsListBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            // The items stay Provider objects; Format changes only the text shown.
            resultsListBox.Format += (s, e) => e.Value = ((Provider)e.ListItem).GetRecipientDetail();
            // A double-click runs the same handler as Select, which returns when nothing is
            // selected.
            resultsListBox.DoubleClick += SelectButton_Click;
            var selectButton = new Button { Text = Localization.GetString("Select"), Location = new Point(396, 375), Size = new Size(95, 25), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            selectButton.Click += SelectButton_Click;
            var cancelButton = new Button { Text = Localization.GetString("MsgBox_Cancel"), Location = new Point(497, 375), Size = new Size(95, 25), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            // Cancel goes back to the Secure Send page without adding a recent recipient.
            cancelButton.Click += (s, e) => Program.FormMethods.ShowPage(typeof(SecureSend), null);
            Controls.AddRange(new Control[] { searchButton, resultCountLabel, resultsListBox, selectButton, cancelButton });
            // Enter in any field runs the search.
            AcceptButton = searchButton;
            Text = Localization.GetString("SearchForRecipient");
            // Load runs once for each page instance, not on every ShowPage.
            Load += SearchForRecipient_Load;
        }

        /// <summary>
        /// Fills the province and specialty lists; the first entry of each searches any value.
        /// </summary>
        private void SearchForRecipient_Load(object sender, EventArgs e)
        {
            // The wait cursor covers both server calls.
            using (Common.UI.UIBlock.BeginWaitCursorBlock())
            {
                SecureSend.secureSendHelper.GetProvinces(name, providerId, officeId, out var provinces);
                SecureSend.secureSendHelper.GetSpecialties(name, providerId, officeId, out var specialties);
                SetListItems(provinceComboBox, provinces);
                SetListItems(specialtyComboBox, specialties);
            }
        }

        private static void SetListItems(ComboBox comboBox, List<SecureSendLibrary.Localization> values)
        {
            var french = Localization.language == Localization.Language.French;
            // The blank first entry has a null value, so the search leaves that criterion open.
            var items = new List<ListItem> { new ListItem { Text = "", Value = null } };
            items.AddRange(values.Select(v => new ListItem { Text = french ? v.NameFr : v.NameEn, Value = v.Id }));
            // DisplayMember and ValueMember are set before DataSource, so the items bind with them
            // at once.
            comboBox.DisplayMember = "Text";
            comboBox.ValueMember = "Value";
            comboBox.DataSource = items;
        }

        private void SearchButton_Click(object sender, EventArgs e)
        {
            using (Common.UI.UIBlock.BeginWaitCursorBlock())
            {
                if (!SecureSend.secureSendHelper.SearchProviders(providerId, officeId, name,
                    firstNameTextBox.Text, middleNameTextBox.Text, lastNameTextBox.Text, cityTextBox.Text,
                    phoneTextBox.Text, (int?)provinceComboBox.SelectedValue, (int?)specialtyComboBox.SelectedValue,
                    companyTextBox.Text, out var providers))
                {
                    // On failure the earlier results and count stay shown.
                    return;
                }
                // The results replace the list's source; Count gives the number shown in the
                // label.
                resultsListBox.DataSource = providers;
                resultCountLabel.Text = ExtensionMethods.FormatRowCount(providers.Count);
            }
        }

        /// <summary>
        /// The picked provider joins the local recent recipients only; the server learns of it
        /// when a message is sent to it.
        /// </summary>
        private void SelectButton_Click(object sender, EventArgs e)
        {
            // Nothing happens when no provider is selected or when the helper does not add it.
            if (!(resultsListBox.SelectedItem is Provider provider)
                || !SecureSend.secureSendHelper.AddNewRecentRecipient(providerId, officeId, provider))
            {
                return;
            }
            // The Secure Send page is shown first, so it exists when RefreshRecipients selects the
            // new provider.
            Program.FormMethods.ShowPage(typeof(SecureSend), null);
            // ?. skips the refresh when no SecureSend form is found in OpenForms.
            Application.OpenForms.OfType<SecureSend>().FirstOrDefault()?.RefreshRecipients(provider);
        }

        /// <summary>
        /// Text and Value are the DisplayMember and ValueMember names; renaming them breaks the
        /// binding.
        /// </summary>
        private class ListItem
        {
            public string Text { get; set; }
            public int? Value { get; set; }
        }
    }
}
