/*
 * A Windows Forms window that lets a user signed in to the secure messaging service send files to
 * recipients, search sent and received messages, read an activity log and manage reply links, all
 * through one shared static SecureSendHelper. A static session, set through SetSession, gates the
 * screen. RefreshUserCertificates fills every office combo box only with certificates that match a
 * provider in that session. Each combo box's SelectedIndexChanged then enables or disables its
 * tab's controls, depending on whether the helper holds a session token for that certificate. Two
 * UI timers run on the message loop: one logs out once the session lapses, and the other polls for
 * notifications for each registration token that RegisterPushNotifications stored from a
 * background task. Queued attachments live in FileDetails, and every add, remove and clear keeps
 * totalSize equal to their summed sizes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Resources;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using QuariVio.Common;
using TORVATEC2.Core.Certificate;
using SecureSendLibrary;
using MessageType = SecureSendLibrary.SecureSend.MessageType;

namespace EvtaTro
{
    /// <summary>
    /// Holds per-window state (attachments, child viewer forms, the certificate reader) alongside
    /// static state shared by every instance: the helper, the session, the two timers, the
    /// registration tokens and the last download folder.
    /// </summary>
    public class SecureSend : Form
    {
        /// <summary>
        /// Reads the user's certificate store; built in the constructor and used by
        /// RefreshUserCertificates to list the certificates offered in the office combo boxes.
        /// </summary>
        private CertificateStoreHelper certificateStoreHelper;
        /// <summary>
        /// Attachments queued for the next send, in the order chosen; bound to FilesDataGridView
        /// through RefreshFileList, so any change must be followed by that call before the grid
        /// shows it.
        /// </summary>
        private List<FileDetail> FileDetails = new List<FileDetail>();

        /// <summary>
        /// Viewer windows opened from the message grids; SecureSend_FormClosing closes each one
        /// when this window closes.
        /// </summary>
        public List<Form> SecureSendForms = new List<Form>();
        /// <summary>
        /// Created once by the static constructor and shared by all instances and the static
        /// methods; it also supplies the cached recent recipients, reply links and per-certificate
        /// session tokens read throughout this form.
        /// </summary>
        public static SecureSendHelper secureSendHelper;
        /// <summary>
        /// 2^30 bytes. The check uses &gt;=, so a file of exactly 1073741824 bytes is already
        /// refused.
        /// </summary>
        private const long maxSingleFileSize = 1073741824L; //1 GB
        /// <summary>
        /// 2^31 bytes, also compared with &gt;=: with 1.5 GiB (1610612736) already queued, adding a
        /// 600 MiB file (629145600) gives 2239758336, which is refused.
        /// </summary>
        private const long maxCombinedSize = 2147483648L; //2 GB
        /// <summary>
        /// Sum of FileSize over FileDetails; every path that adds, removes or clears an attachment
        /// adjusts it so the combined limit stays accurate.
        /// </summary>
        private long totalSize;

        /// <summary>
        /// Split on commas with empty entries dropped and compared case-insensitively, so an
        /// extension typed in upper case matches its lower-case entry. The constant it reads is
        /// declared below, but as a compile-time constant its position does not matter.
        /// </summary>
        public readonly HashSet<string> RestrictedFileExtensions = new HashSet<string>(RestrictedFileExtensionString.Split(new[] { "," },
            StringSplitOptions.RemoveEmptyEntries), StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Last folder chosen in DownloadMessageAction; static, so later downloads from any
        /// instance start in it.
        /// </summary>
        public static string DownloadLocation;
        /// <summary>
        /// Comma-separated extensions without dots; buttonSendChooseFiles_Click refuses any file
        /// whose extension is in the set built from this list.
        /// </summary>
        public const string RestrictedFileExtensionString = "a6p,ac,ace,acr,action,air,apk,app,applescript,awk,aas,bat,bin,cgi,chm,cmd,com,cpl,crt,csh,dek,dld,dll,dmg,drv,ds,ebm,elf,emf,esh,exe,ezs,fky,frs,fxp,gadget,gpe,gpu,hlp,hms,hta,icd,iim,ins,inx,ipa,ipf,isp,isu,jar,js,jse,jsp,jsx,kix,ksh,lib,lnk,mcr,mel,mem,mpkg,mpx,mrc,ms,msc,msi,msp,mst,mxe,obs,ocx,pas,pcd,pex,pif,pkg,pl,plsc,pm,prc,prg,ps1,psd1,psm1,pvd,pwc,py,pyc,pyo,qpx,rbx,reg,rgs,rox,rpj,scar,scpt,scr,script,sct,seed,sh,shb,shs,thm,tlb,tms,u3p,udf,url,vb,vbe,vbs,vbscript,vdo,vxd,wcm,widget,wmf,workflow,wpk,ws,wsc,wsf,wsh,xap,xqt,zlq,wim";

        /// <summary>
        /// Maps each registration token returned by the service to the certificate used when
        /// polling for it; written from the background task under Sync, cleared at logout under
        /// Sync and read by CheckNotifications on timer ticks.
        /// </summary>
        private static readonly Dictionary<string, CertificateDetail> PushNotificationRegistrationTokens = new Dictionary<string, CertificateDetail>();
        /// <summary>
        /// Static, so each new instance replaces the timer held here; Dispose stops and disposes
        /// whichever timer the field holds at that moment.
        /// </summary>
        private static Timer pushNotificationTimer;
        /// <summary>
        /// Lock object for writes to PushNotificationRegistrationTokens, which happen on a
        /// thread-pool thread as well as on the UI thread.
        /// </summary>
        private static object Sync = new object();

        /// <summary>
        /// Both timers start before the window is shown, so session checks and notification polling
        /// begin as soon as the form is constructed.
        /// </summary>
        public SecureSend()
        {
            InitializeComponent();
            InitializeSessionTimer();
            InitializePushNotificationTimer();
            // The tab control is owner-drawn (set in InitializeComponent), so this handler is what
            // paints the tab header text.
            tabControl.DrawItem += new DrawItemEventHandler(tabControl_DrawItem);

            var providerCertIssuedBy = ICDConfigurationManager.GetValueFromSection("QuariVio", "ProviderCertIssuedBy");
            var activIdCertStore = new WindowsCertificateStore("My", StoreLocation.CurrentUser, ZENLELIXLoggerManager.Logger, 5);
            // Opens the current user's personal certificate store and wraps it with the
            // provider-certificate issuer read from configuration.
            certificateStoreHelper = new CertificateStoreHelper(providerCertIssuedBy, ZENLELIXLoggerManager.Logger, activIdCertStore);
            
            // The Show and Hide buttons overlap; bringing Show to the front starts both password
            // boxes in the masked state that the Show handlers expect.
            ShowPasswordButton.BringToFront();
            ShowConfirmPasswordButton.BringToFront();
            // With no attachments queued yet, this leaves the password inputs disabled.
            RefreshPasswordControls();
        }

        /// <summary>
        /// Runs once, before the first use of the type, and builds secureSendHelper from
        /// configuration. A missing Timeout falls back to "60" and a missing TokenLifetimeInMinutes
        /// to "20". A value that is present but not an integer makes int.Parse throw; because this
        /// is a static constructor, the type then fails with a TypeInitializationException on every
        /// later use.
        /// </summary>
        static SecureSend()
        {
            if (secureSendHelper == null)
            {
                var baseUrl = ICDConfigurationManager.GetValueFromSection("SecureSend", "WebApiBaseUrl");
                var sTimeout = ICDConfigurationManager.GetValueFromSection("SecureSend", "Timeout") ?? "60"; //60 default timeout
                var timeout = int.Parse(sTimeout);
                var providerCertIssuedBy = ICDConfigurationManager.GetValueFromSection("SecureSend", "ProviderCertIssuedBy");
                var sTokenLifetimeInMinutes = ICDConfigurationManager.GetValueFromSection("SecureSend", "TokenLifetimeInMinutes") ?? "20"; //20 minutes, for max WebApi configurations (42 min)
                var tokenLifeTimeInMinutes = int.Parse(sTokenLifetimeInMinutes);
                secureSendHelper = new SecureSendHelper(baseUrl, providerCertIssuedBy, timeout, ZENLELIXLoggerManager.Logger, tokenLifeTimeInMinutes);
            }
        }

        /// <summary>
        /// Uses the Windows Forms timer, so OnTimedEvent runs on the UI thread and may touch
        /// controls and close the form directly.
        /// </summary>
        private void InitializeSessionTimer()
        {
            sessionTimer = new Timer();
            // Interval in milliseconds: 60000 ms means a lapsed session is noticed at most about a
            // minute late.
            sessionTimer.Interval = 60000; //1 minute
            sessionTimer.Tick += new EventHandler(OnTimedEvent);
            sessionTimer.Start();
        }

        /// <summary>
        /// Fires every minute; once IsSessionActive is false (no session, or its Expiry has passed)
        /// it performs the full logout, which also closes this window.
        /// </summary>
        private void OnTimedEvent(Object source, EventArgs e)
        {
            //Session Expires or SecureSend midlayer is restarted
            if (!SecureSend.IsSessionActive())
            {
                LogoutFromSecureSend();
            }
        }

        /// <summary>
        /// Called from Dispose. Both timers are static, so this stops whichever timer objects the
        /// fields currently reference.
        /// </summary>
        private void DisposeSessionTimer()
        {
            sessionTimer?.Stop();
            sessionTimer?.Dispose();
            pushNotificationTimer?.Stop();
            pushNotificationTimer?.Dispose();
        }

        /// <summary>
        /// Static and shared by all windows; assigned in InitializeSessionTimer.
        /// </summary>
        private static Timer sessionTimer;
        /// <summary>
        /// Shared session set by SetSession and cleared by LogoutFromSecureSend; null means logged
        /// out. IsSessionActive and RefreshUserCertificates read it to decide whether anything may
        /// be shown.
        /// </summary>
        private static Session SecureSendSession = null;

        /// <summary>
        /// Entry point after sign-in. The session is stored first because RegisterPushNotifications
        /// reads its provider list on a background task.
        /// </summary>
        public static void SetSession(Session session)
        {
            SecureSendSession = session;
            RegisterPushNotifications();
        }

        /// <summary>
        /// The configured interval is in minutes; the default of 5 gives 5 × 60 × 1000 = 300000 ms
        /// between polls.
        /// </summary>
        private void InitializePushNotificationTimer()
        {
            var notificationCheckInterval = ICDConfigurationManager.GetValueOrDefault("SecureSend", "PushNotificationCheckInterval", 5); //5 minutes
            pushNotificationTimer = new Timer();
            pushNotificationTimer.Interval = notificationCheckInterval * 60 * 1000;
            pushNotificationTimer.Tick += new EventHandler(CheckNotifications);
            pushNotificationTimer.Start();
        }

        /// <summary>
        /// On each poll, asks the service for pending notifications for every stored registration
        /// token and shows one tray balloon per notification, taking its icon settings from the
        /// resources of PushNotificationIcon. Clicking a balloon brings up this screen, or the
        /// login screen when the session has lapsed. It then switches to Received messages, selects
        /// the matching office and runs that tab's search. Any exception is logged and ends the
        /// poll; the next tick tries again.
        /// </summary>
        private void CheckNotifications(Object source, EventArgs e)
        {
            try
            {
                var resources = new ComponentResourceManager(typeof(SecureSend));
                foreach (var registrationToken in PushNotificationRegistrationTokens)
                {
                    var certDetail = registrationToken.Value;
                    // Only tokens whose call succeeds and returns at least one notification
                    // produce balloons; a failed call is not retried until the next tick.
                    if (secureSendHelper.GetNotifications(certDetail.ProviderId, certDetail.OfficeId, certDetail.Name, registrationToken.Key, out var notifications) &&
                        notifications.Any())
                    {
                        foreach (var notification in notifications)
                        {
                            // A separate NotifyIcon per notification, so several balloons can be
                            // pending; each one disposes itself when its balloon closes or is
                            // clicked, which removes its tray icon.
                            var pushNotification = new NotifyIcon();
                            resources.ApplyResources(pushNotification, "PushNotificationIcon");
                            pushNotification.Text = Localization.GetString("SecureSendMessage");
                            // The certificate is stored in Tag so the click handler can read back,
                            // through the sender, which provider and office the notification
                            // belongs to.
                            pushNotification.Tag = certDetail;
                            pushNotification.Visible = true;
                            // 3000 ms is the requested display time for the balloon.
                            pushNotification.ShowBalloonTip(3000, Localization.GetString("NewMessageReceived"),
                                notification.Message, ToolTipIcon.Info);
                            pushNotification.BalloonTipClosed += (sender, ev) =>
                            {
                                pushNotification.Dispose();
                            };
                            pushNotification.BalloonTipClicked += (sender, ev) =>
                            {
                                // With a live session the messaging page opens; otherwise the
                                // login page opens, and the rest of the handler still runs against
                                // this window's controls.
                                if (SecureSend.IsSessionActive())
                                {
                                    Program.FormMethods.ShowPage(typeof(SecureSend), null);
                                }
                                else
                                {
                                    Program.FormMethods.ShowPage(typeof(SecureSendLogin), null);
                                }
                                tabControl.SelectTab(ReceivedMessagesTabPage);
                                var certDetailFromNotification = ((NotifyIcon)sender).Tag as CertificateDetail;
                                // Matches on provider and office rather than display text; a
                                // result of -1 leaves the office selection and the grid unchanged.
                                var idx = GetMatchingCertIndex(RMSelectOfficeComboBox, (cert) => cert.Value.ProviderId == certDetailFromNotification.ProviderId &&
                                                                                                 cert.Value.OfficeId == certDetailFromNotification.OfficeId);
                                if (idx != -1)
                                {
                                    RMSelectOfficeComboBox.SelectedIndex = idx;
                                    // Runs the received-messages search as if its button had been
                                    // clicked, filling the grid for the selected office.
                                    RMSearchButton_Click(null, null);
                                }
                                pushNotification.Dispose();
                            };
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ZENLELIXLoggerManager.Logger.Info($"Exception occurred when checking for Notifications. Message: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Scans the items in order and returns the index of the first one the predicate accepts,
        /// or -1 when none matches or the box is empty. Every item must be a
        /// CertificateComboBoxItem, which holds for the office boxes filled by
        /// RefreshUserCertificates.
        /// </summary>
        private int GetMatchingCertIndex(ComboBox comboBox, Predicate<CertificateComboBoxItem> predicate)
        {
            for (var i = 0; i < comboBox.Items.Count; i++)
            {
                if (predicate((CertificateComboBoxItem)comboBox.Items[i]))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Registers each provider of the current session for notifications on a thread-pool task,
        /// so the caller returns at once. A provider is registered only when the user's certificate
        /// store holds a certificate with the same provider and office; otherwise it is logged and
        /// skipped. Each successful registration stores its token for CheckNotifications. Any
        /// exception, including the one raised when no session is set, is logged and ends the task.
        /// </summary>
        public static void RegisterPushNotifications()
        {
            Task.Run(() =>
            {
                try
                {
                    // A separate store and reader are built here because this method is static and
                    // runs off the UI thread, so it cannot use the instance's
                    // certificateStoreHelper.
                    var activIdCertStore = new WindowsCertificateStore("My", StoreLocation.CurrentUser, ZENLELIXLoggerManager.Logger, 5);
                    var certStoreHelper = new CertificateStoreHelper(ICDConfigurationManager.GetValueFromSection("QuariVio", "ProviderCertIssuedBy"),
                    ZENLELIXLoggerManager.Logger, activIdCertStore);
                    var certs = certStoreHelper.GetMostRecentUserCertificatesFromCertificateStore();
                    // The installation id is sent with every registration, together with the
                    // provider.
                    var installationId = EvtaTroForm.GetInstallationId();
                    foreach (var provider in SecureSendSession.ArrayOfProviders)
                    {
                        // The first certificate with a matching provider and office is used; any
                        // further matches are ignored.
                        var certDetail = certs.FirstOrDefault(c => c.ProviderId == provider.UIN && c.OfficeId == provider.OfficeID);
                        if (certDetail == null)
                        {
                            ZENLELIXLoggerManager.Logger.Info(provider.UIN + "-" + provider.OfficeID + " Provider certificate not found to register Push notifications.");
                        }
                        else if (secureSendHelper.RegisterPushNotifications(provider, installationId, out var registrationToken))
                        {
                            // A token seen before is overwritten with the latest certificate
                            // instead of added twice, which Dictionary.Add would reject with an
                            // exception.
                            lock (Sync)
                            {
                                if (PushNotificationRegistrationTokens.ContainsKey(registrationToken))
                                {
                                    PushNotificationRegistrationTokens[registrationToken] = certDetail;
                                }
                                else
                                {
                                    PushNotificationRegistrationTokens.Add(registrationToken, certDetail);
                                }
                            }
                            ZENLELIXLoggerManager.Logger.Info(provider.UIN + "-" + provider.OfficeID + " Push notifications successfully registered.");
                        }
                    }
                }
                catch (Exception ex)
                {
                    ZENLELIXLoggerManager.Logger.Error($"Exception occurred in RegisterPushNotifications method. Message: {ex.Message}", ex);
                }
            });
        }

        /// <summary>
        /// Expiry is compared with local time; a session counts as active only while it exists and
        /// its expiry lies strictly in the future.
        /// </summary>
        public static bool IsSessionActive()
        {
            return SecureSendSession != null && SecureSendSession.Expiry > DateTime.Now;
        }

        /// <summary>
        /// Owner-draw handler for the main tab headers. The selected tab is painted white with
        /// black text, and the others light gray with the item's foreground colour. The text is
        /// left-aligned, vertically centred in the tab rectangle and drawn with two leading spaces
        /// as padding.
        /// </summary>
        private void tabControl_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Get the item from the collection.
            Graphics g = e.Graphics;
            Brush _textBrush;
            var _tabPage = tabControl.TabPages[e.Index];
            var _tabBounds = tabControl.GetTabRect(e.Index);

            if (e.State == DrawItemState.Selected)
            {
                // Draw a different background color, and don't paint a focus rectangle.
                _textBrush = new SolidBrush(Color.Black);
                g.FillRectangle(Brushes.White, e.Bounds);
            }
            else
            {
                _textBrush = new System.Drawing.SolidBrush(e.ForeColor);
                g.FillRectangle(Brushes.LightGray, e.Bounds);
            }
            // GraphicsUnit.Pixel makes 10 a height in pixels rather than in points.
            Font font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Pixel);
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Near;
            sf.LineAlignment = StringAlignment.Center;
            g.DrawString("  " + _tabPage.Text, font, _textBrush, _tabBounds, new StringFormat(sf));
        }

        /// <summary>
        /// Runs once when the form loads. It hides the reply-link tab, turns off automatic grid
        /// columns so only the declared columns appear, and sets localized link texts. It then
        /// fills the office boxes and wires Enter to the search button of the current tab.
        /// </summary>
        private void SecureSend_Load(object sender, EventArgs e)
        {
            // Removing the page takes it out of the tab strip, but its controls still exist and
            // RLSelectOfficeComboBox is still filled by RefreshUserCertificates.
            tabControl.TabPages.Remove(ReplyLinkTabPage); //Hide reply link
            // With automatic columns off, each grid shows only its declared columns, which take
            // their values from the bound objects by DataPropertyName.
            FilesDataGridView.AutoGenerateColumns = false;
            RemoveColumn.Text = Localization.GetString("Remove");
            // Mono's link cells ignore UseColumnTextForLinkValue, which leaves them blank and unclickable.
            foreach (var grid in new[] { FilesDataGridView, SentMessagesDataGridView, ReceivedMessagesDataGridView, AdvancedSearchDataGridView })
                grid.CellFormatting += (s, ev) => { if (ev.ColumnIndex >= 0 && ((DataGridView)s).Columns[ev.ColumnIndex] is DataGridViewLinkColumn c && c.UseColumnTextForLinkValue) ev.Value = c.Text; };
            #region SendMessage
            comboBoxSendFrom.DisplayMember = "Text";
            comboBoxSendFrom.ValueMember = "Value";
            #endregion
            #region ActivityLog
            ActivityLogDataGridView.AutoGenerateColumns = false;
            ALOfficeDentistComboBox.DisplayMember = "Text";
            ALOfficeDentistComboBox.ValueMember = "Value";
            // The activity-log window defaults to the last 30 days: from midnight 30 days before
            // today until tomorrow's midnight minus one minute, which is today at 23:59.
            ALFromDateTimePicker.Value = DateTime.Today.AddDays(-30);
            ALToDateTimePicker.Value = DateTime.Today.AddDays(1).AddMinutes(-1);
            #endregion
            #region SentMessages
            SentMessagesDataGridView.AutoGenerateColumns = false;
            SMViewColumn.Text = Localization.GetString("View");
            SMDownloadColumn.Text = Localization.GetString("Download");
            SMDeleteColumn.Text = Localization.GetString("Delete");
            #endregion
            #region ReceivedMessages
            ReceivedMessagesDataGridView.AutoGenerateColumns = false;
            RMViewColumn.Text = Localization.GetString("View");
            RMDownloadColumn.Text = Localization.GetString("Download");
            RMDeleteColumn.Text = Localization.GetString("Delete");
            #endregion
            #region AdvancedSearch
            AdvancedSearchDataGridView.AutoGenerateColumns = false;
            ASViewColumn.Text = Localization.GetString("View");
            ASDownloadColumn.Text = Localization.GetString("Download");
            ASDeleteColumn.Text = Localization.GetString("Delete");
            SetAdvancedSearchDefaultSearchTimeframe();
            #endregion
            #region Send Message
            comboBoxSelectRecipient.DisplayMember = "Text";
            comboBoxSelectRecipient.ValueMember = "Value";

            #endregion
            // Filling the office boxes sets their data sources, which raises their
            // SelectedIndexChanged handlers and so enables or disables each tab's inputs for the
            // first office.
            RefreshUserCertificates();
            // AcceptButton makes Enter click the search button of the current tab; tabs without a
            // search, such as Send message, get none.
            tabControl.SelectedIndexChanged += new EventHandler((s, ev) =>
            {
                switch (((TabControl)s).SelectedTab.Name)
                {
                    case "SentMessagesTabPage":
                        AcceptButton = this.SMSearchButton;
                        break;
                    case "ReceivedMessagesTabPage":
                        AcceptButton = this.RMSearchButton;
                        break;
                    case "ActivityLogTabPage":
                        AcceptButton = this.ALSearchButton;
                        break;
                    case "AdvancedSearchTabPage":
                        AcceptButton = this.ASSearchButton;
                        break;
                    default:
                        AcceptButton = null;
                        break;
                }
            });
            // Blank until a search runs; after that each search writes a formatted row count here.
            SMResultCountLabel.Text = "";
            RMResultCountLabel.Text = "";
            ALResultCountLabel.Text = "";
            ASResultCountLabel.Text = "";
        }

        /// <summary>
        /// Refresh page from certificate store
        /// </summary>
        private void RefreshUserCertificates()
        {
            #region Setting combo boxes
            // Builds one list of the certificates that belong to a provider in the current
            // session, then gives each of the six office boxes its own array copy. The copies hold
            // the same item objects but are distinct data sources, so each box keeps its own
            // selection instead of sharing one position through the form's binding context. The
            // advanced-search links, which copy SelectedItem between boxes, rely on those shared
            // item objects.
            var certs = new List<CertificateComboBoxItem>();
            var mrCerts = certificateStoreHelper.GetMostRecentUserCertificatesFromCertificateStore();

            // With no session or an expired one, the boxes are left as they were and the
            // certificates read above go unused.
            if (SecureSendSession == null || SecureSendSession.Expiry < DateTime.Now)
            {
                return;
            }

            foreach (var cert in mrCerts)
            {
                // A certificate qualifies only when its provider id equals a session provider's
                // UIN and its office id equals that same provider's OfficeID.
                if (SecureSendSession.ArrayOfProviders.Any(p => p.UIN == cert.ProviderId && p.OfficeID == cert.OfficeId))
                {
                    certs.Add(new CertificateComboBoxItem { Text = cert.CertName, Value = cert });
                }
            }

            var myCertificates = new CertificateComboBoxItem[certs.Count];
            certs.CopyTo(myCertificates);
            // The data source is cleared and DisplayMember and ValueMember set again before
            // binding, so Text is displayed and the CertificateDetail in Value comes back through
            // SelectedValue.
            comboBoxSendFrom.Items.Clear();
            comboBoxSendFrom.DataSource = null;
            comboBoxSendFrom.DisplayMember = "Text";
            comboBoxSendFrom.ValueMember = "Value";
            comboBoxSendFrom.DataSource = myCertificates;

            var myCertificates1 = new CertificateComboBoxItem[certs.Count];
            certs.CopyTo(myCertificates1);
            ALOfficeDentistComboBox.Items.Clear();
            ALOfficeDentistComboBox.DataSource = null;
            ALOfficeDentistComboBox.DisplayMember = "Text";
            ALOfficeDentistComboBox.ValueMember = "Value";
            ALOfficeDentistComboBox.DataSource = myCertificates1;

            var myCertificates2 = new CertificateComboBoxItem[certs.Count];
            certs.CopyTo(myCertificates2);
            SMSelectOfficeComboBox.Items.Clear();
            SMSelectOfficeComboBox.DataSource = null;
            SMSelectOfficeComboBox.DisplayMember = "Text";
            SMSelectOfficeComboBox.ValueMember = "Value";
            SMSelectOfficeComboBox.DataSource = myCertificates2;

            var myCertificates3 = new CertificateComboBoxItem[certs.Count];
            certs.CopyTo(myCertificates3);
            RMSelectOfficeComboBox.Items.Clear();
            RMSelectOfficeComboBox.DataSource = null;
            RMSelectOfficeComboBox.DisplayMember = "Text";
            RMSelectOfficeComboBox.ValueMember = "Value";
            RMSelectOfficeComboBox.DataSource = myCertificates3;

            var myCertificates4 = new CertificateComboBoxItem[certs.Count];
            certs.CopyTo(myCertificates4);
            ASSelectOfficeComboBox.Items.Clear();
            ASSelectOfficeComboBox.DataSource = null;
            ASSelectOfficeComboBox.DisplayMember = "Text";
            ASSelectOfficeComboBox.ValueMember = "Value";
            ASSelectOfficeComboBox.DataSource = myCertificates4;

            var myCertificates5 = new CertificateComboBoxItem[certs.Count];
            certs.CopyTo(myCertificates5);
            // RLSelectOfficeComboBox is filled even though its tab was removed on load; its change
            // handler still runs and reads the reply link for the first office.
            RLSelectOfficeComboBox.Items.Clear();
            RLSelectOfficeComboBox.DataSource = null;
            RLSelectOfficeComboBox.DisplayMember = "Text";
            RLSelectOfficeComboBox.ValueMember = "Value";
            RLSelectOfficeComboBox.DataSource = myCertificates5;
            #endregion
        }

        /// <summary>
        /// Performs an action when "Select From" combo box index changes
        /// </summary>
        private void comboBoxSendFrom_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The recipient search page receives the chosen provider pair before the Send message
            // inputs are refreshed.
            SetProviderPairForSearch();
            var certificateDetail = (CertificateDetail)comboBoxSendFrom.SelectedValue;
            SetSendMessageUserInputs(certificateDetail);
        }

        /// <summary>
        /// Enables the whole Send message area when the helper has a session token for this
        /// certificate, then refreshes the password state and the recent-recipient list. Without a
        /// token the inputs are disabled and any queued attachments are dropped.
        /// </summary>
        public void SetSendMessageUserInputs(CertificateDetail certificateDetail)
        {
            // Only the success flag is used; the token itself is discarded.
            var hasAccessToken = secureSendHelper.GetSessionToken(certificateDetail, out _);
            if (hasAccessToken)
            {
                tabControl2.Enabled = true;
                textBoxSendSubject.Enabled = true;
                textBoxSendNote.Enabled = true;
                buttonSendChooseFiles.Enabled = true;
                RemoveAllButton.Enabled = true;
                FilesDataGridView.Enabled = true;
                buttonSend.Enabled = true;
                ReplyLinkCheckbox.Enabled = true;
                RefreshPasswordControls();
                RefreshRecipients();
            }
            else
            {
                tabControl2.Enabled = false;
                textBoxSendSubject.Enabled = false;
                textBoxSendNote.Enabled = false;
                buttonSendChooseFiles.Enabled = false;
                RemoveAllButton.Enabled = false;
                FilesDataGridView.Enabled = false;
                buttonSend.Enabled = false;
                ReplyLinkCheckbox.Enabled = false;
                // Empties FileDetails and resets totalSize, so attachments chosen under one office
                // are not carried over to an office without a session token.
                RemoveAllButton_Click(null, null);
            }
        }

        /// <summary>
        /// Rebuilds the recipient box. Index 0 is a placeholder whose Value is null, followed by
        /// the recent recipients of the selected sender. When providerToSelect is given, the item
        /// whose display text equals its recipient detail is selected, and when several match the
        /// last one wins. With no match the placeholder stays selected. Errors are shown in a
        /// message box and may leave the box with no data source.
        /// </summary>
        public void RefreshRecipients(Provider providerToSelect = null)
        {
            try
            {
                comboBoxSelectRecipient.DataSource = null;
                comboBoxSelectRecipient.DisplayMember = "Text";
                comboBoxSelectRecipient.ValueMember = "Value";
                var recipients = new List<RecipientComboBoxItem>();
                var certificateDetail = (CertificateDetail)comboBoxSendFrom.SelectedValue;
                var results = GetRecentRecipients(certificateDetail);
                recipients.Add(new RecipientComboBoxItem { Text = Localization.GetString("SelectARecentRecipient"), Value = null });
                int targetSelectedIndex = 0;
                // An empty string matches no item unless a recipient's detail text is itself
                // empty, so without providerToSelect the placeholder stays selected.
                var toSelect = providerToSelect == null ? "" : providerToSelect.GetRecipientDetail();
                foreach (var result in results)
                {
                    var rci = new RecipientComboBoxItem { Text = result.GetRecipientDetail(), Value = result };
                    recipients.Add(rci);
                    if (toSelect.Equals(rci.Text))
                    {
                        targetSelectedIndex = recipients.IndexOf(rci);
                    }
                }
                comboBoxSelectRecipient.DataSource = recipients;
                comboBoxSelectRecipient.SelectedIndex = targetSelectedIndex;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        //if the selected item is new recipient then its not deletable by definition
        private void RefreshDeleteExistingRecipientButton()
        {
            // The null-conditional chain also disables the button when the box or its selection is
            // null.
            DeleteExistingRecipientButton.Enabled = ((RecipientComboBoxItem)comboBoxSelectRecipient?.SelectedItem)?.Value != null;
        }

        /// <summary>
        /// Returns the helper's cached recent-recipient list for this provider and office when one
        /// exists; otherwise it asks the service for the most frequent recipients and returns
        /// whatever that call writes to its out parameter.
        /// </summary>
        private List<Provider> GetRecentRecipients(CertificateDetail certificateDetail)
        {
            var returnList = new List<Provider>();
            var localResult = secureSendHelper.RecentRecipients.FirstOrDefault(s => s.ProviderId == certificateDetail.ProviderId &&
                                            s.OfficeId == certificateDetail.OfficeId);
            if (localResult == null) //new installation of localmode, then only the web api call happens
            {
                secureSendHelper.GetMostFrequentRecipients(certificateDetail.Name, certificateDetail.ProviderId,
                                                     certificateDetail.OfficeId, out returnList);
            }
            else //existing installation of local mode, does local call insted of web api call
            {
                returnList = localResult.RecentRecipients;
            }
            return returnList;
        }

        /// <summary>
        /// Returns the reply link for the office selected in the reply-link box, or an empty string
        /// when no session token exists for it. A cached link is reused unless generateNewLink is
        /// true or nothing is cached. In those cases the service is called, with the flag passed
        /// on.
        /// </summary>
        private string GetNonMemberReplyLink(bool generateNewLink)
        {
            var certificateDetail = (CertificateDetail)RLSelectOfficeComboBox.SelectedValue;
            // Also enables or disables the reply-link controls as a side effect.
            var hasSession = SetReplyLinkUserInputs(certificateDetail);

            string returnValue = "";
            if (!hasSession)
            {
                return returnValue;
            }

            var localResult = secureSendHelper.ReplyLinkDetails.FirstOrDefault(s => s.ProviderId == certificateDetail.ProviderId &&
                                            s.OfficeId == certificateDetail.OfficeId);

            if (generateNewLink || localResult == null) //new installation of localmode, then only the web api call happens
            {
                secureSendHelper.GetNonMemberReplyLink(certificateDetail.Name, certificateDetail.ProviderId,
                                                       certificateDetail.OfficeId, generateNewLink, out returnValue);
            }
            else //repeated replylink generation, doesnt call webapi again
            {
                returnValue = localResult.ReplyLink;
            }
            return returnValue;
        }

        /// <summary>
        /// Validates the form in a fixed order and stops at the first failure with a warning: a
        /// sender is chosen, a recipient is given, the subject is not blank, and both password
        /// fields are at most 50 characters and identical. It then sends to a member or a
        /// non-member depending on the recipient and clears the form on success. The wait cursor
        /// stays on for the whole call, including the message boxes.
        /// </summary>
        private void buttonSend_Click(object sender, EventArgs e)
        {
            using (Common.UI.UIBlock.BeginWaitCursorBlock())
            {
                if (comboBoxSendFrom.SelectedItem == null)
                {
                    MessageBox.Show(Localization.GetString("SelectFromProvider"), Localization.GetString("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                if (tabControl2.SelectedTab.Name == "tabPageExistingRecipient")
                {
                    // The placeholder item has a null Value, so this rejects leaving the box at
                    // its prompt entry.
                    if (((RecipientComboBoxItem)comboBoxSelectRecipient.SelectedItem).Value == null)
                    {
                        MessageBox.Show(Localization.GetString("SelectAnExistingRecipient"), Localization.GetString("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
                else if (tabControl2.SelectedTab.Name == "tabPageNewRecipient")
                {
                    if (textBoxSendRecipientName.Text.IsNullOrWhiteSpace() || textBoxSendRecipientEmail.Text.IsNullOrWhiteSpace()) //pls give name or leave new recipient empty
                    {
                        MessageBox.Show(Localization.GetString("EnterANewRecipient"), Localization.GetString("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    else if (!textBoxSendRecipientEmail.Text.IsValidEmail())
                    {
                        MessageBox.Show(Localization.GetString("EnterValidRecipientEmail"), Localization.GetString("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
                else
                {
                    MessageBox.Show("This type of recipient tab is not implemented. Please contact customer support", Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (textBoxSendSubject.Text.IsNullOrWhiteSpace())
                {
                    MessageBox.Show(Localization.GetString("InvalidSubject"), Localization.GetString("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // Length counts UTF-16 code units, so the limit is 50 of those per box; an empty
                // password passes both this check and the match check.
                if (textBoxSendPassword.Text.Length > 50 || textBoxSendConfirmPassword.Text.Length > 50)
                {
                    MessageBox.Show(Localization.GetString("PasswordTooLong"), Localization.GetString("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // A case-sensitive comparison under invariant-culture rules; two empty boxes count
                // as a match.
                bool passwordsMatch = string.Equals(textBoxSendPassword.Text, textBoxSendConfirmPassword.Text, StringComparison.InvariantCulture);

                if (!passwordsMatch)
                {
                    MessageBox.Show(Localization.GetString("PasswordShouldMatch"), Localization.GetString("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }


                var certificateDetail = (CertificateDetail)comboBoxSendFrom.SelectedValue;
                // Only the full paths are passed on; the size and extension checks made when the
                // files were chosen are not repeated here.
                var filePaths = FileDetails.Select(f => f.FullPath).ToList();
                bool successfulSend = false;
                if (tabControl2.SelectedTab.Name == "tabPageExistingRecipient")
                {
                    var provider = (Provider)comboBoxSelectRecipient.SelectedValue;
                    // A saved recipient with neither a UIN nor an OfficeID is a non-member and is
                    // sent to by name and email; any other recipient goes through the member send
                    // with the Provider object.
                    if (provider.UIN.IsNullOrWhiteSpace() && provider.OfficeID.IsNullOrWhiteSpace()) //Non-Member Message
                    {
                        successfulSend = secureSendHelper.SendMessageToNonMember(certificateDetail.ProviderId, certificateDetail.OfficeId, certificateDetail.Name,
                                                                     filePaths, provider.Name, provider.Email,
                                                                     textBoxSendSubject.Text, textBoxSendNote.Text,
                                                                     textBoxSendPassword.Text, false);
                    }
                    else
                    {
                        // The literal "Dentist" and the empty string are passed to the helper as
                        // they stand.
                        successfulSend = secureSendHelper.SendMessage(certificateDetail.ProviderId, certificateDetail.OfficeId, certificateDetail.Name,
                                                  filePaths, provider, textBoxSendSubject.Text,
                                                  "Dentist", textBoxSendNote.Text, "", textBoxSendPassword.Text);
                    }

                    if (successfulSend)
                    {
                        MessageBox.Show(Localization.GetString("MessageSentSuccessfully"), Localization.GetString("Information"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                        ClearSendMessageControls();
                    }
                    else
                    {
                        MessageBox.Show(Localization.GetString("MessageSendingFailed"), Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else if (tabControl2.SelectedTab.Name == "tabPageNewRecipient")
                {
                    successfulSend = secureSendHelper.SendMessageToNonMember(certificateDetail.ProviderId, certificateDetail.OfficeId, certificateDetail.Name,
                                                                       filePaths, textBoxSendRecipientName.Text,
                                                                       textBoxSendRecipientEmail.Text, textBoxSendSubject.Text,
                                                                       textBoxSendNote.Text, textBoxSendPassword.Text, false);
                    if (successfulSend)
                    {
                        MessageBox.Show(Localization.GetString("MessageSentSuccessfully"), Localization.GetString("Information"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                        ClearSendMessageControls();
                    }
                    else
                    {
                        MessageBox.Show(Localization.GetString("MessageSendingFailed"), Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    // Called after the attempt whatever its outcome, so the typed name and email,
                    // trimmed, join the recent recipients even when the send failed.
                    secureSendHelper.AddNewRecentRecipient(certificateDetail.ProviderId, certificateDetail.OfficeId,
                        new Provider { Name = textBoxSendRecipientName.Text.Trim(), Email = textBoxSendRecipientEmail.Text.Trim() });
                }
                else
                {
                    MessageBox.Show("This type of recipient tab is not implemented. Please contact customer support", Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Resets the compose area after a successful send; the sender, the recipient selection and
        /// the recipient text boxes are kept. RefreshFileList runs after the list and totalSize are
        /// reset, which also disables the password boxes before they are cleared.
        /// </summary>
        private void ClearSendMessageControls()
        {
            textBoxSendSubject.Clear();
            textBoxSendNote.Clear();
            FileDetails.Clear();
            totalSize = 0;
            RefreshFileList();
            textBoxSendPassword.Clear();
            textBoxSendConfirmPassword.Clear();
        }

        /// <summary>
        /// Opens the recipient search page for the chosen sender; without a sender it only shows a
        /// warning.
        /// </summary>
        private void linkLabel2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (comboBoxSendFrom.SelectedItem == null)
            {
                MessageBox.Show(Localization.GetString("SelectFromProvider"), Localization.GetString("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            SetProviderPairForSearch();
            Program.FormMethods.ShowPage(typeof(SearchForRecipient), null);
        }

        /// <summary>
        /// Hands the sender's provider id, office id and certificate name to SearchForRecipient
        /// through its static setter. A sender must be selected, because the values are read
        /// straight from SelectedValue.
        /// </summary>
        private void SetProviderPairForSearch()
        {
            var certificateDetail = (CertificateDetail)comboBoxSendFrom.SelectedValue;
            SearchForRecipient.SetProviderPair(certificateDetail.ProviderId, certificateDetail.OfficeId, certificateDetail.Name);
        }

        /// <summary>
        /// Lets the user pick several files and adds each one that passes these checks in order. It
        /// must not already be queued (the same full path is skipped without a message), must be
        /// smaller than 1 GiB and must keep the combined size under 2 GiB. Its extension must not
        /// be restricted. Size failures warn once per file. Restricted extensions are collected,
        /// each listed once regardless of case, and reported together after the dialog closes.
        /// </summary>
        private void buttonSendChooseFiles_Click(object sender, EventArgs e)
        {
            var restrictedFiles = new List<string>();
            using (var ofd = new OpenFileDialog() { Multiselect = true })
            {
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    foreach (var file in ofd.FileNames)
                    {
                        var fileInfo = new FileInfo(file);

                        var exists = FileDetails.Any(f => f.FullPath == fileInfo.FullName);
                        if (exists)
                        {
                            continue;
                        }
                        else if (fileInfo.Length >= maxSingleFileSize)
                        {
                            MessageBox.Show(Localization.GetString("FileIsOverAGb"), Localization.GetString("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        else if (totalSize + fileInfo.Length >= maxCombinedSize)
                        {
                            MessageBox.Show(Localization.GetString("CombinedMaxFileSizeReached"), Localization.GetString("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        else
                        {
                            var isFileRestricted = RestrictedFileExtensions.Contains(fileInfo.GetFileExtension());
                            if (isFileRestricted)
                            {
                                var fileType = fileInfo.GetFileExtension();
                                // Case-insensitive, so the same extension written in different
                                // case appears only once in the final warning.
                                if (!restrictedFiles.Contains(fileType, StringComparer.InvariantCultureIgnoreCase))
                                {
                                    restrictedFiles.Add(fileType);
                                }
                                // Only the file name is logged, not its folder.
                                ZENLELIXLoggerManager.Logger.Info($"User tried attaching a restricted file type but was not added to file list. File Name: {Path.GetFileName(fileInfo.FullName)}");
                            }
                            else
                            {
                                var fileDetail = new FileDetail { FullPath = fileInfo.FullName, FileName = Path.GetFileName(fileInfo.FullName), FileSize = fileInfo.Length, Remove = Localization.GetString("Remove") };
                                FileDetails.Add(fileDetail);
                                totalSize += fileDetail.FileSize;
                            }
                        }
                    }

                    // Rebinds even when every pick was refused, so the grid and the password
                    // controls always reflect FileDetails.
                    RefreshFileList();
                }
            }
            if (restrictedFiles.Any())
            {
                MessageBox.Show(string.Format(Localization.GetString("RestrictedFileWarning"), string.Join(", ", restrictedFiles)), Localization.GetString("Warning"), MessageBoxButtons.OK,
                                                MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Wraps FileDetails in a new BindingList, which uses the list itself rather than a copy,
        /// and binds it through a fresh BindingSource so the grid shows the current contents. The
        /// password controls are refreshed after binding because they depend on the grid's row
        /// count.
        /// </summary>
        private void RefreshFileList()
        {
            var bindingSource = new BindingSource(new BindingList<FileDetail>(FileDetails), null);
            FilesDataGridView.DataSource = bindingSource;
            RefreshPasswordControls();
        }

        /// <summary>
        /// The files grid has one link column, Remove, so any link click removes the file in the
        /// current row. totalSize is reduced only when the item was actually found in FileDetails,
        /// which keeps it equal to the summed sizes.
        /// </summary>
        private void FilesDataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (SecureSendHelper.IsANonHeaderLinkCell(FilesDataGridView, e))
                {
                    var selectedRow = (FileDetail)FilesDataGridView.CurrentRow.DataBoundItem;
                    var removed = FileDetails.Remove(selectedRow);
                    if (removed)
                    {
                        totalSize -= selectedRow.FileSize;
                        RefreshFileList();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Also called by SetSendMessageUserInputs when no session token exists, with null
        /// arguments that are not used.
        /// </summary>
        private void RemoveAllButton_Click(object sender, EventArgs e)
        {
            FileDetails.Clear();
            totalSize = 0;
            RefreshFileList();
        }

        /// <summary>
        /// One queued attachment. FileName and Size feed the grid columns by DataPropertyName, and
        /// Size formats FileSize for display on each read.
        /// </summary>
        private class FileDetail
        {
            public string FileName { get; set; }
            public string FullPath { get; set; }
            public long FileSize { get; set; }
            /// <summary>
            /// Localized link text set when the item is created; the Remove column displays its own
            /// column text instead.
            /// </summary>
            public string Remove { get; set; }
            public string Size { get { return FileSize.FormatBytes(); } }
        }

        /// <summary>
        /// Item type of every office box; the property names match the DisplayMember "Text" and
        /// ValueMember "Value" strings, so renaming one requires changing the other.
        /// </summary>
        private class CertificateComboBoxItem
        {
            public string Text { get; set; }
            public CertificateDetail Value { get; set; }
        }

        /// <summary>
        /// Recipient box item; a null Value marks the placeholder at index 0.
        /// </summary>
        private class RecipientComboBoxItem
        {
            public string Text { get; set; }
            public Provider Value { get; set; }
        }


        /// <summary>
        /// Hides the reply-link checkbox on both recipient tabs; a tab with any other name shows an
        /// error instead.
        /// </summary>
        private void tabControl2_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tabControl2.SelectedTab.Name == "tabPageExistingRecipient")
            {
                ReplyLinkCheckbox.Visible = false;
            }
            else if (tabControl2.SelectedTab.Name == "tabPageNewRecipient")
            {
                ReplyLinkCheckbox.Visible = false;
            }
            else
            {
                MessageBox.Show("This type of recipient tab is not implemented. Please contact customer support", Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        /// <summary>
        /// Fetches the activity log for the selected office, date range and name filter. A failed
        /// call returns without touching the grid. An empty result shows a warning and returns,
        /// leaving the count label at the value written before binding.
        /// </summary>
        private void ALSearchButton_Click(object sender, EventArgs e)
        {
            using (Common.UI.UIBlock.BeginWaitCursorBlock())
            {
                var certificateDetail = (CertificateDetail)ALOfficeDentistComboBox.SelectedValue;
                if (certificateDetail == null)
                    return;

                var hasActivityDetails = secureSendHelper.GetActivityLog(certificateDetail.Name, certificateDetail.ProviderId,
                                                          certificateDetail.OfficeId, ALFromDateTimePicker.Value,
                                                          ALToDateTimePicker.Value,
                                                          ALNameTextBox.Text, out var result);

                if (!hasActivityDetails)
                    return;

                ActivityLogDataGridView.Rows.Clear();
                // The count label is refreshed before binding, so an empty result leaves it
                // showing the count taken right after the clear.
                ALResultCountLabel.Text = ExtensionMethods.FormatRowCount(ActivityLogDataGridView.RowCount);
                if (result.Any())
                {
                    var bindingSource = new BindingSource(new BindingList<ActivityDetail>(result), null);
                    ActivityLogDataGridView.DataSource = bindingSource;
                }
                else
                {
                    MessageBox.Show(Localization.GetString("NoMatchingActivityFound"), Localization.GetString("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                ALResultCountLabel.Text = ExtensionMethods.FormatRowCount(ActivityLogDataGridView.RowCount);
            }
        }

        /// <summary>
        /// Clears the subject filter and the rows, then sets the count label from the emptied grid.
        /// </summary>
        private void SMClearSearchButton_Click(object sender, EventArgs e)
        {
            SMSubjectTextBox.Clear();
            SentMessagesDataGridView.Rows.Clear();
            SMResultCountLabel.Text = ExtensionMethods.FormatRowCount(SentMessagesDataGridView.RowCount);
        }

        /// <summary>
        /// Searches the selected office's sent messages by subject, following the same flow as
        /// ALSearchButton_Click: a failed call returns silently, no matches produce a warning, and
        /// the count label is refreshed after binding.
        /// </summary>
        private void SMSearchButton_Click(object sender, EventArgs e)
        {
            using (Common.UI.UIBlock.BeginWaitCursorBlock())
            {
                var certificateDetail = (CertificateDetail)SMSelectOfficeComboBox.SelectedValue;
                if (certificateDetail == null)
                    return;

                var searchSucceeded = secureSendHelper.SearchMessages(certificateDetail.Name, certificateDetail.ProviderId,
                    certificateDetail.OfficeId, MessageType.Sent,
                                       SMSubjectTextBox.Text, out var result);

                if (!searchSucceeded)
                    return;

                SentMessagesDataGridView.Rows.Clear();
                SMResultCountLabel.Text = ExtensionMethods.FormatRowCount(SentMessagesDataGridView.RowCount);
                if (result.Any())
                {
                    var bindingSource = new BindingSource(new BindingList<SearchMessageResult>(result), null);
                    SentMessagesDataGridView.DataSource = bindingSource;
                }
                else
                {
                    MessageBox.Show(Localization.GetString("NoMatchingSentMessagesFound"), Localization.GetString("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                SMResultCountLabel.Text = ExtensionMethods.FormatRowCount(SentMessagesDataGridView.RowCount);
            }
        }

        /// <summary>
        /// Jumps to Advanced search set to sent messages for the same office. Setting SelectedItem
        /// works because both office boxes hold the same CertificateComboBoxItem objects, copied by
        /// reference into separate arrays.
        /// </summary>
        private void SMAdvancedSearchLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.SentMessagesRadioButton.Checked = true;
            this.tabControl.SelectedTab = this.AdvancedSearchTabPage;
            this.ASSelectOfficeComboBox.SelectedItem = this.SMSelectOfficeComboBox.SelectedItem;
        }

        /// <summary>
        /// Handles a link click according to its column. Download saves the message to a chosen
        /// folder, and View opens a viewer without blocking and records it for closing. Delete asks
        /// for confirmation, deletes the message on the service and then removes its row. Any
        /// exception ends the click with an error box.
        /// </summary>
        private void SentMessagesDataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (SecureSendHelper.IsANonHeaderLinkCell(SentMessagesDataGridView, e))
                {
                    var selectedMessage = (SearchMessageResult)SentMessagesDataGridView.CurrentRow.DataBoundItem;
                    var colName = SentMessagesDataGridView.Columns[e.ColumnIndex].Name;

                    // Column names, not indices, select the action, so the link columns' Name
                    // values must stay in step with these strings.
                    if (colName == "SMDownloadColumn")
                    {
                        var selectedOfficeDentist = (CertificateDetail)SMSelectOfficeComboBox.SelectedValue;
                        DownloadMessageAction(selectedMessage, selectedOfficeDentist);
                    }
                    else if (colName == "SMViewColumn")
                    {
                        var selectedOfficeDentist = (CertificateDetail)SMSelectOfficeComboBox.SelectedValue;
                        var message = (SearchMessageResult)SentMessagesDataGridView.CurrentRow.DataBoundItem;
                        var viewMessageForm = new ViewMessage(selectedOfficeDentist, message);
                        SecureSendForms.Add(viewMessageForm);
                        viewMessageForm.Show();
                    }
                    else if (colName == "SMDeleteColumn")
                    {

                        var selectedOfficeDentist = (CertificateDetail)SMSelectOfficeComboBox.SelectedValue;
                        var row = SentMessagesDataGridView.CurrentRow;
                        var message = (SearchMessageResult)row.DataBoundItem;
                        if (!FormMethods.ConfirmMessageDelete(message))
                            return;
                        // The row is removed only after the service reports success; a failed
                        // delete leaves the grid as it was without a message.
                        var messageDeleteSuccessfull = secureSendHelper.DeleteMessage(selectedOfficeDentist.Name, selectedOfficeDentist.ProviderId, selectedOfficeDentist.OfficeId, message.MessageId);
                        if (messageDeleteSuccessfull)
                        {
                            // Through the binding source: Mono's Rows.Remove on a bound grid hides another row.
                            ((BindingSource)SentMessagesDataGridView.DataSource).Remove(message);
                            SMResultCountLabel.Text = ExtensionMethods.FormatRowCount(SentMessagesDataGridView.RowCount);
                            ZENLELIXLoggerManager.Logger.Info($"{selectedOfficeDentist.ProviderId}-{selectedOfficeDentist.OfficeId} deleted a message successfully. MessageId: {message.MessageId}");
                        }
                    }
                    else
                    {
                        MessageBox.Show("No implementation found for " + colName + " column as a link. Please contact support.", Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Received-messages search; mirrors SMSearchButton_Click with MessageType.Received and
        /// this tab's controls. A notification balloon click also invokes it, with null arguments.
        /// </summary>
        private void RMSearchButton_Click(object sender, EventArgs e)
        {
            using (Common.UI.UIBlock.BeginWaitCursorBlock())
            {
                var certificateDetail = (CertificateDetail)RMSelectOfficeComboBox.SelectedValue;
                if (certificateDetail == null)
                    return;

                var searchSucceeded = secureSendHelper.SearchMessages(certificateDetail.Name, certificateDetail.ProviderId,
                    certificateDetail.OfficeId, MessageType.Received, RMSubjectTextBox.Text, out var result);

                if (!searchSucceeded)
                    return;

                ReceivedMessagesDataGridView.Rows.Clear();
                RMResultCountLabel.Text = ExtensionMethods.FormatRowCount(ReceivedMessagesDataGridView.RowCount);
                if (result.Any())
                {
                    var bindingSource = new BindingSource(new BindingList<SearchMessageResult>(result), null);
                    ReceivedMessagesDataGridView.DataSource = bindingSource;
                }
                else
                {
                    MessageBox.Show(Localization.GetString("NoMatchingReceivedMessagesFound"), Localization.GetString("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                RMResultCountLabel.Text = ExtensionMethods.FormatRowCount(ReceivedMessagesDataGridView.RowCount);
            }
        }

        /// <summary>
        /// Clears the rows and count first and the subject box last; the end state matches the sent
        /// tab's clear.
        /// </summary>
        private void RMClearSearchButton_Click(object sender, EventArgs e)
        {
            ReceivedMessagesDataGridView.Rows.Clear();
            RMResultCountLabel.Text = ExtensionMethods.FormatRowCount(ReceivedMessagesDataGridView.RowCount);
            RMSubjectTextBox.Clear();
        }

        /// <summary>
        /// Same link handling as the sent-messages grid, using the received tab's office box and
        /// column names.
        /// </summary>
        private void ReceivedMessagesDataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (SecureSendHelper.IsANonHeaderLinkCell(ReceivedMessagesDataGridView, e))
                {
                    var selectedMessage = (SearchMessageResult)ReceivedMessagesDataGridView.CurrentRow.DataBoundItem;
                    var colName = ReceivedMessagesDataGridView.Columns[e.ColumnIndex].Name;

                    if (colName == "RMDownloadColumn")
                    {
                        var selectedOfficeDentist = (CertificateDetail)RMSelectOfficeComboBox.SelectedValue;
                        DownloadMessageAction(selectedMessage, selectedOfficeDentist);
                    }
                    else if (colName == "RMViewColumn")
                    {
                        var selectedOfficeDentist = (CertificateDetail)RMSelectOfficeComboBox.SelectedValue;
                        var message = (SearchMessageResult)ReceivedMessagesDataGridView.CurrentRow.DataBoundItem;
                        var viewMessageForm = new ViewMessage(selectedOfficeDentist, message);
                        SecureSendForms.Add(viewMessageForm);
                        viewMessageForm.Show();
                    }
                    else if (colName == "RMDeleteColumn")
                    {

                        var selectedOfficeDentist = (CertificateDetail)RMSelectOfficeComboBox.SelectedValue;
                        var row = ReceivedMessagesDataGridView.CurrentRow;
                        var message = (SearchMessageResult)row.DataBoundItem;
                        if (!FormMethods.ConfirmMessageDelete(message))
                            return;
                        var messageDeleteSuccessfull = secureSendHelper.DeleteMessage(selectedOfficeDentist.Name, selectedOfficeDentist.ProviderId, selectedOfficeDentist.OfficeId, message.MessageId);
                        if (messageDeleteSuccessfull)
                        {
                            // Through the binding source: Mono's Rows.Remove on a bound grid hides another row.
                            ((BindingSource)ReceivedMessagesDataGridView.DataSource).Remove(message);
                            RMResultCountLabel.Text = ExtensionMethods.FormatRowCount(ReceivedMessagesDataGridView.RowCount);
                            ZENLELIXLoggerManager.Logger.Info($"{selectedOfficeDentist.ProviderId}-{selectedOfficeDentist.OfficeId} deleted a message successfully. MessageId: {message.MessageId}");
                        }
                    }
                    else
                    {
                        MessageBox.Show("No implementation found for " + colName + " column as a link. Please contact support.", Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Jumps to Advanced search set to received messages for the same office, relying on the
        /// shared item objects just as SMAdvancedSearchLinkLabel_LinkClicked does.
        /// </summary>
        private void RMAdvancedSearchLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.ReceivedMessagesRadioButton.Checked = true;
            this.tabControl.SelectedTab = this.AdvancedSearchTabPage;
            this.ASSelectOfficeComboBox.SelectedItem = this.RMSelectOfficeComboBox.SelectedItem;
        }

        /// <summary>
        /// All three radio handlers recompute the panels from the current checked state. A switch
        /// raises CheckedChanged on both the old and the new button, and both calls end in the same
        /// result.
        /// </summary>
        private void AllMessagesRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            HandleRadioButtonChanges();
        }

        private void SentMessagesRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            HandleRadioButtonChanges();
        }

        private void ReceivedMessagesRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            HandleRadioButtonChanges();
        }

        /// <summary>
        /// All enables both name panels; Sent enables only the recipient names and Received only
        /// the sender names, matching the filters ASSearchButton_Click applies. With none checked,
        /// nothing changes.
        /// </summary>
        private void HandleRadioButtonChanges()
        {
            if (this.AllMessagesRadioButton.Checked)
            {
                this.RecipientPanel.Enabled = true;
                this.SenderPanel.Enabled = true;
            }
            else if (this.SentMessagesRadioButton.Checked)
            {
                this.RecipientPanel.Enabled = true;
                this.SenderPanel.Enabled = false;
            }
            else if (this.ReceivedMessagesRadioButton.Checked)
            {
                this.RecipientPanel.Enabled = false;
                this.SenderPanel.Enabled = true;
            }
        }

        /// <summary>
        /// Clears the grid and its count, then resets every filter, including the date range and
        /// the message-type choice.
        /// </summary>
        private void ASClearSearchButton_Click(object sender, EventArgs e)
        {
            this.AdvancedSearchDataGridView.Rows.Clear();
            ASResultCountLabel.Text = ExtensionMethods.FormatRowCount(AdvancedSearchDataGridView.RowCount);
            ClearAllAdvancedSearchFields();
        }

        /// <summary>
        /// Runs a sent search, a received search or both, using the subject and date range, narrows
        /// each list by the name boxes, then merges and sorts the results. A failed sent search
        /// returns without touching the grid; a failed received search simply contributes nothing.
        /// </summary>
        private void ASSearchButton_Click(object sender, EventArgs e)
        {
            using (Common.UI.UIBlock.BeginWaitCursorBlock())
            {
                var certificateDetail = (CertificateDetail)ASSelectOfficeComboBox.SelectedValue;
                if (certificateDetail == null)
                    return;

                var combinedResults = new List<SearchMessageResult>();

                if (this.AllMessagesRadioButton.Checked || this.SentMessagesRadioButton.Checked)
                {
                    var sentSearchSucceeded = secureSendHelper.SearchMessages(certificateDetail.Name, certificateDetail.ProviderId,
                    certificateDetail.OfficeId, messageType: MessageType.Sent,
                    subject: ASSubjectTextBox.Text, out var results1, fromDate: ASFromDateTimePicker.Value, toDate: ASToDateTimePicker.Value);

                    if (!sentSearchSucceeded)
                        return;

                    // Each non-blank box must occur in RecipientName as a case-insensitive
                    // substring, and the three filters run one after another, so all must match.
                    // For example, first name "an" and last name "ro" keep a name containing both
                    // substrings and drop one containing only "an".
                    if (this.ASRecipientFirstNameTextBox.Text.IsNullOrWhiteSpace() == false) results1 = results1.Where(m =>
                    m.RecipientName.ContainsIgnoreCase(this.ASRecipientFirstNameTextBox.Text)).ToList();

                    if (this.ASRecipientMiddleNameTextBox.Text.IsNullOrWhiteSpace() == false) results1 = results1.Where(m =>
                    m.RecipientName.ContainsIgnoreCase(this.ASRecipientMiddleNameTextBox.Text)).ToList();

                    if (this.ASRecipientLastNameTextBox.Text.IsNullOrWhiteSpace() == false) results1 = results1.Where(m =>
                    m.RecipientName.ContainsIgnoreCase(this.ASRecipientLastNameTextBox.Text)).ToList();

                    combinedResults.AddRange(results1);
                }


                // Sender names filter the received messages in the same way, with each non-blank
                // box required to occur in SenderName.
                if (this.AllMessagesRadioButton.Checked || this.ReceivedMessagesRadioButton.Checked)
                {
                    var receivedSearchSucceeded = secureSendHelper.SearchMessages(certificateDetail.Name, certificateDetail.ProviderId,
                                           certificateDetail.OfficeId, messageType: MessageType.Received,
                                           subject: ASSubjectTextBox.Text, out var results2, fromDate: ASFromDateTimePicker.Value, toDate: ASToDateTimePicker.Value);

                    if (receivedSearchSucceeded)
                    {
                        if (this.ASSenderFirstNameTextBox.Text.IsNullOrWhiteSpace() == false) results2 = results2.Where(m =>
                        m.SenderName.ContainsIgnoreCase(this.ASSenderFirstNameTextBox.Text)).ToList();

                        if (this.ASSenderMiddleNameTextBox.Text.IsNullOrWhiteSpace() == false) results2 = results2.Where(m =>
                        m.SenderName.ContainsIgnoreCase(this.ASSenderMiddleNameTextBox.Text)).ToList();

                        if (this.ASSenderLastNameTextBox.Text.IsNullOrWhiteSpace() == false) results2 = results2.Where(m =>
                        m.SenderName.ContainsIgnoreCase(this.ASSenderLastNameTextBox.Text)).ToList();

                        combinedResults.AddRange(results2);
                    }
                }

                // The count label is refreshed before binding, as in the simpler searches.
                AdvancedSearchDataGridView.Rows.Clear();
                ASResultCountLabel.Text = ExtensionMethods.FormatRowCount(AdvancedSearchDataGridView.RowCount);
                if (combinedResults.Any())
                {
                    // The two result sets are merged unordered, so they are sorted here, newest
                    // sent date first, by the date of the message's newest row, not its text.
                    var sortedList = combinedResults.OrderByDescending(m => m.MessageDetails.First().SentDate).ToList(); //sort results by descending sent date
                    var bindingSource = new BindingSource(new BindingList<SearchMessageResult>(sortedList), null);
                    AdvancedSearchDataGridView.DataSource = bindingSource;
                }
                else
                {
                    MessageBox.Show(Localization.GetString("NoMatchingMessagesFound"), Localization.GetString("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                ASResultCountLabel.Text = ExtensionMethods.FormatRowCount(AdvancedSearchDataGridView.RowCount);
            }
        }

        /// <summary>
        /// Same link handling as the other message grids, driven by the advanced-search office box;
        /// the merged rows mix sent and received messages, and each action uses the row's own
        /// message id.
        /// </summary>
        private void AdvancedSearchDataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (SecureSendHelper.IsANonHeaderLinkCell(AdvancedSearchDataGridView, e))
                {
                    var selectedMessage = (SearchMessageResult)AdvancedSearchDataGridView.CurrentRow.DataBoundItem;
                    var colName = AdvancedSearchDataGridView.Columns[e.ColumnIndex].Name;

                    if (colName == "ASDownloadColumn")
                    {
                        var selectedOfficeDentist = (CertificateDetail)ASSelectOfficeComboBox.SelectedValue;
                        DownloadMessageAction(selectedMessage, selectedOfficeDentist);
                    }
                    else if (colName == "ASViewColumn")
                    {
                        var selectedOfficeDentist = (CertificateDetail)ASSelectOfficeComboBox.SelectedValue;
                        var message = (SearchMessageResult)AdvancedSearchDataGridView.CurrentRow.DataBoundItem;
                        var viewMessageForm = new ViewMessage(selectedOfficeDentist, message);
                        SecureSendForms.Add(viewMessageForm);
                        viewMessageForm.Show();
                    }
                    else if (colName == "ASDeleteColumn")
                    {

                        var selectedOfficeDentist = (CertificateDetail)ASSelectOfficeComboBox.SelectedValue;
                        var row = AdvancedSearchDataGridView.CurrentRow;
                        var message = (SearchMessageResult)row.DataBoundItem;
                        if (!FormMethods.ConfirmMessageDelete(message))
                            return;
                        var messageDeleteSuccessfull = secureSendHelper.DeleteMessage(selectedOfficeDentist.Name, selectedOfficeDentist.ProviderId, selectedOfficeDentist.OfficeId, message.MessageId);
                        if (messageDeleteSuccessfull)
                        {
                            // Through the binding source: Mono's Rows.Remove on a bound grid hides another row.
                            ((BindingSource)AdvancedSearchDataGridView.DataSource).Remove(message);
                            ASResultCountLabel.Text = ExtensionMethods.FormatRowCount(AdvancedSearchDataGridView.RowCount);
                            ZENLELIXLoggerManager.Logger.Info($"{selectedOfficeDentist.ProviderId}-{selectedOfficeDentist.OfficeId} deleted a message successfully. MessageId: {message.MessageId}");
                        }
                    }
                    else
                    {
                        MessageBox.Show("No implementation found for " + colName + " column as a link. Please contact support.", Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Localization.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Restores the defaults: message type All, empty subject and name filters, and the 30-day
        /// date range.
        /// </summary>
        private void ClearAllAdvancedSearchFields()
        {
            AllMessagesRadioButton.Select();
            ASSubjectTextBox.Clear();

            ASRecipientFirstNameTextBox.Clear();
            ASRecipientMiddleNameTextBox.Clear();
            ASRecipientLastNameTextBox.Clear();

            ASSenderFirstNameTextBox.Clear();
            ASSenderMiddleNameTextBox.Clear();
            ASSenderLastNameTextBox.Clear();

            SetAdvancedSearchDefaultSearchTimeframe();
        }

        /// <summary>
        /// Same default window as the activity log: from midnight 30 days ago until today at 23:59.
        /// </summary>
        private void SetAdvancedSearchDefaultSearchTimeframe()
        {
            ASFromDateTimePicker.Value = DateTime.Today.AddDays(-30);
            ASToDateTimePicker.Value = DateTime.Today.AddDays(1).AddMinutes(-1); //alt 23:59
        }


        /// <summary>
        /// Returns false without downloading when the message has expired or the folder dialog is
        /// cancelled. The dialog reopens until a non-blank folder is chosen or Cancel is pressed,
        /// starting in the last folder used. The chosen folder is remembered before the service
        /// call, whether or not the download then succeeds. On success the saved file path is
        /// shown.
        /// </summary>
        private bool DownloadMessageAction(SearchMessageResult selectedMessage, CertificateDetail certificateDetail)
        {
            if (selectedMessage.IsExpired())
            {
                MessageBox.Show(Localization.GetString("MessageExpired"), Localization.GetString("Error"), MessageBoxButtons.OK,
                                                MessageBoxIcon.Error);
                return false;
            }
            string selectedPath = null;
            // A dialog result other than OK or Cancel leaves selectedPath null, so the loop shows
            // the dialog again.
            do
            {
                using (var fbd = new FolderBrowserDialog())
                {
                    if (!DownloadLocation.IsNullOrWhiteSpace())
                    {
                        fbd.SelectedPath = DownloadLocation;
                    }
                    var result = fbd.ShowDialog();

                    if (result == DialogResult.OK)
                    {
                        selectedPath = fbd.SelectedPath;
                    }
                    if (result == DialogResult.Cancel)
                    {
                        return false;
                    }
                }
            } while (selectedPath.IsNullOrWhiteSpace());

            DownloadLocation = selectedPath;

            var downloadSuccessful = secureSendHelper.DownloadMessage(certificateDetail.Name, certificateDetail.ProviderId, certificateDetail.OfficeId, selectedMessage.MessageId, selectedMessage.DownloadBaseURL, selectedPath,
                                        out var outFilepath);
            if (downloadSuccessful)
            {
                MessageBox.Show(Localization.GetString("MessageDownloaded") + " at " + outFilepath, Localization.GetString("Information"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            return downloadSuccessful;
        }

        /// <summary>
        /// Both branches hide the reply-link checkbox. A null selection takes the else branch,
        /// because the null-conditional comparisons evaluate to false. The delete button is then
        /// updated for the new selection.
        /// </summary>
        private void comboBoxSelectRecipient_SelectedIndexChanged(object sender, EventArgs e)
        {
            var rec = (Provider)comboBoxSelectRecipient.SelectedValue;
            if (rec?.UIN.IsNullOrWhiteSpace() == true && rec?.OfficeID.IsNullOrWhiteSpace() == true) // non-member. new recepient and recentrecpient
            {
                ReplyLinkCheckbox.Visible = false;
            }
            else
            {
                //Hide reply link if recipient is existing member
                ReplyLinkCheckbox.Visible = false;
            }
            RefreshDeleteExistingRecipientButton();
        }

        /// <summary>
        /// Asks for confirmation, then requests a newly generated link for the selected office;
        /// answering No leaves the text box unchanged.
        /// </summary>
        private void GenerateNewReplyLinkButton_Click(object sender, EventArgs e)
        {
            using (Common.UI.UIBlock.BeginWaitCursorBlock())
            {
                var result = MessageBox.Show(Localization.GetString("GenerateReplyLinkText"), Localization.GetString("GenerateReplyLinkCaption"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {
                    var replyLink = GetNonMemberReplyLink(true);
                    this.ReplyLinkTextBox.Text = replyLink;
                }
            }
        }

        /// <summary>
        /// Copies whatever the read-only link text box currently holds.
        /// </summary>
        private void CopyReplyLinkButton_Click(object sender, EventArgs e)
        {
            Clipboard.SetText(this.ReplyLinkTextBox.Text);
        }

        /// <summary>
        /// Shows the link for the newly selected office, taken from the helper's cache when it has
        /// one.
        /// </summary>
        private void RLSelectOfficeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            var replyLink = GetNonMemberReplyLink(false); //Generate from cache
            this.ReplyLinkTextBox.Text = replyLink;
        }

        /// <summary>
        /// Each password box has a Show button and a Hide button in the same spot, and only the one
        /// in front can be clicked. Show unmasks the box by setting PasswordChar to '\0' and raises
        /// Hide to the front. The check ignores a click made in the wrong state.
        /// </summary>
        private void ShowPasswordButton_Click(object sender, EventArgs e)
        {
            if (this.textBoxSendPassword.PasswordChar.Equals('*'))
            {
                this.HidePasswordButton.BringToFront();
                this.textBoxSendPassword.PasswordChar = '\0';
            }
        }

        /// <summary>
        /// Reverses ShowPasswordButton_Click: masks the box with '*' and brings Show back to the
        /// front.
        /// </summary>
        private void HidePasswordButton_Click(object sender, EventArgs e)
        {
            if (this.textBoxSendPassword.PasswordChar.Equals('\0'))
            {
                this.ShowPasswordButton.BringToFront();
                this.textBoxSendPassword.PasswordChar = '*';
            }
        }

        /// <summary>
        /// The same unmasking toggle for the confirmation box.
        /// </summary>
        private void ShowConfirmPasswordButton_Click(object sender, EventArgs e)
        {
            if (this.textBoxSendConfirmPassword.PasswordChar.Equals('*'))
            {
                this.HideConfirmPasswordButton.BringToFront();
                this.textBoxSendConfirmPassword.PasswordChar = '\0';
            }
        }

        /// <summary>
        /// Masks the confirmation box again and brings its Show button forward.
        /// </summary>
        private void HideConfirmPasswordButton_Click(object sender, EventArgs e)
        {
            if (this.textBoxSendConfirmPassword.PasswordChar.Equals('\0'))
            {
                this.ShowConfirmPasswordButton.BringToFront();
                this.textBoxSendConfirmPassword.PasswordChar = '*';
            }
        }

        /// <summary>
        /// The password inputs are enabled only while the files grid has at least one row, so a
        /// password can be set only for messages with attachments. This reads the grid, so callers
        /// rebind the file list before calling it.
        /// </summary>
        private void RefreshPasswordControls()
        {
            if (this.FilesDataGridView.Rows.Count > 0)
            {
                textBoxSendPassword.Enabled = true;
                textBoxSendConfirmPassword.Enabled = true;
                ShowPasswordButton.Enabled = true;
                ShowConfirmPasswordButton.Enabled = true;
                HidePasswordButton.Enabled = true;
                HideConfirmPasswordButton.Enabled = true;
            }
            else
            {
                textBoxSendPassword.Enabled = false;
                textBoxSendConfirmPassword.Enabled = false;
                ShowPasswordButton.Enabled = false;
                ShowConfirmPasswordButton.Enabled = false;
                HidePasswordButton.Enabled = false;
                HideConfirmPasswordButton.Enabled = false;
            }
        }

        /// <summary>
        /// Closes each viewer opened from this window's grids; the list itself is left as it is.
        /// </summary>
        private void SecureSend_FormClosing(object sender, FormClosingEventArgs e)
        {
            foreach (var form in SecureSendForms)
            {
                form.Close();
            }
        }

        /// <summary>
        /// Re-evaluates the sent tab's inputs for the newly selected office, including when
        /// RefreshUserCertificates rebinds the box.
        /// </summary>
        private void SMSelectOfficeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            var certificateDetail = (CertificateDetail)SMSelectOfficeComboBox.SelectedValue;
            SetSentMessagesUserInputs(certificateDetail);
        }

        /// <summary>
        /// Enables the sent tab's subject box, search, clear, advanced-search link and grid only
        /// when a session token exists for this certificate; any results already in the grid stay
        /// in place either way.
        /// </summary>
        public void SetSentMessagesUserInputs(CertificateDetail certificateDetail)
        {
            var hasAccessToken = secureSendHelper.GetSessionToken(certificateDetail, out _);
            if (hasAccessToken)
            {
                SMSubjectTextBox.Enabled = true;
                SMSearchButton.Enabled = true;
                SMClearSearchButton.Enabled = true;
                SMAdvancedSearchLinkLabel.Enabled = true;
                SentMessagesDataGridView.Enabled = true;
            }
            else
            {
                SMSubjectTextBox.Enabled = false;
                SMSearchButton.Enabled = false;
                SMClearSearchButton.Enabled = false;
                SMAdvancedSearchLinkLabel.Enabled = false;
                SentMessagesDataGridView.Enabled = false;
            }
        }

        /// <summary>
        /// Re-evaluates the received tab's inputs for the newly selected office, including after a
        /// rebind or a selection made by a notification click.
        /// </summary>
        private void RMSelectOfficeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            var certificateDetail = (CertificateDetail)RMSelectOfficeComboBox.SelectedValue;
            SetReceivedMessagesUserInputs(certificateDetail);
        }

        /// <summary>
        /// Received-tab counterpart of SetSentMessagesUserInputs: the subject box, buttons, link
        /// and grid follow whether a session token exists for this certificate.
        /// </summary>
        public void SetReceivedMessagesUserInputs(CertificateDetail certificateDetail)
        {
            var hasAccessToken = secureSendHelper.GetSessionToken(certificateDetail, out _);
            if (hasAccessToken)
            {
                RMSubjectTextBox.Enabled = true;
                RMSearchButton.Enabled = true;
                RMClearSearchButton.Enabled = true;
                RMAdvancedSearchLinkLabel.Enabled = true;
                ReceivedMessagesDataGridView.Enabled = true;
            }
            else
            {
                RMSubjectTextBox.Enabled = false;
                RMSearchButton.Enabled = false;
                RMClearSearchButton.Enabled = false;
                RMAdvancedSearchLinkLabel.Enabled = false;
                ReceivedMessagesDataGridView.Enabled = false;
            }
        }

        /// <summary>
        /// Re-evaluates the activity-log inputs for the newly selected office.
        /// </summary>
        private void ALOfficeDentistComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            var certificateDetail = (CertificateDetail)ALOfficeDentistComboBox.SelectedValue;
            SetActivityLogUserInputs(certificateDetail);
        }

        /// <summary>
        /// Enables the activity-log name filter, both dates, the search button and the grid only
        /// when a session token exists for this certificate.
        /// </summary>
        public void SetActivityLogUserInputs(CertificateDetail certificateDetail)
        {
            var hasAccessToken = secureSendHelper.GetSessionToken(certificateDetail, out _);
            if (hasAccessToken)
            {
                ALNameTextBox.Enabled = true;
                ALFromDateTimePicker.Enabled = true;
                ALToDateTimePicker.Enabled = true;
                ALSearchButton.Enabled = true;
                ActivityLogDataGridView.Enabled = true;
            }
            else
            {
                ALNameTextBox.Enabled = false;
                ALFromDateTimePicker.Enabled = false;
                ALToDateTimePicker.Enabled = false;
                ALSearchButton.Enabled = false;
                ActivityLogDataGridView.Enabled = false;
            }
        }

        /// <summary>
        /// Re-evaluates the advanced-search inputs for the newly selected office, including after
        /// the sent or received link copies a selection here.
        /// </summary>
        private void ASSelectOfficeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            var certificateDetail = (CertificateDetail)ASSelectOfficeComboBox.SelectedValue;
            SetAdvancedSearchUserInputs(certificateDetail);
        }

        /// <summary>
        /// Toggles every advanced-search input together, including the message-type panel, the name
        /// boxes, both dates and the buttons, according to whether a session token exists for this
        /// certificate.
        /// </summary>
        public void SetAdvancedSearchUserInputs(CertificateDetail certificateDetail)
        {
            var hasAccessToken = secureSendHelper.GetSessionToken(certificateDetail, out _);
            if (hasAccessToken)
            {
                MessageTypePanel.Enabled = true;
                ASSubjectTextBox.Enabled = true;
                ASRecipientFirstNameTextBox.Enabled = true;
                ASRecipientMiddleNameTextBox.Enabled = true;
                ASRecipientLastNameTextBox.Enabled = true;
                ASSenderFirstNameTextBox.Enabled = true;
                ASSenderMiddleNameTextBox.Enabled = true;
                ASSenderLastNameTextBox.Enabled = true;
                ASFromDateTimePicker.Enabled = true;
                ASToDateTimePicker.Enabled = true;
                ASSearchButton.Enabled = true;
                ASClearSearchButton.Enabled = true;
                AdvancedSearchDataGridView.Enabled = true;
            }
            else
            {
                MessageTypePanel.Enabled = false;
                ASSubjectTextBox.Enabled = false;
                ASRecipientFirstNameTextBox.Enabled = false;
                ASRecipientMiddleNameTextBox.Enabled = false;
                ASRecipientLastNameTextBox.Enabled = false;
                ASSenderFirstNameTextBox.Enabled = false;
                ASSenderMiddleNameTextBox.Enabled = false;
                ASSenderLastNameTextBox.Enabled = false;
                ASFromDateTimePicker.Enabled = false;
                ASToDateTimePicker.Enabled = false;
                ASSearchButton.Enabled = false;
                ASClearSearchButton.Enabled = false;
                AdvancedSearchDataGridView.Enabled = false;
            }
        }

        /// <summary>
        /// Toggles the three reply-link controls and returns whether a session token exists, which
        /// GetNonMemberReplyLink uses to decide whether to fetch a link.
        /// </summary>
        public bool SetReplyLinkUserInputs(CertificateDetail certificateDetail)
        {
            var hasAccessToken = secureSendHelper.GetSessionToken(certificateDetail, out _); //will attempt to get session from local memory if available
            if (hasAccessToken)
            {
                ReplyLinkTextBox.Enabled = true;
                CopyReplyLinkButton.Enabled = true;
                GenerateNewReplyLinkButton.Enabled = true;
                return hasAccessToken;
            }
            else
            {
                ReplyLinkTextBox.Enabled = false;
                CopyReplyLinkButton.Enabled = false;
                GenerateNewReplyLinkButton.Enabled = false;
                return hasAccessToken;
            }
        }

        /// <summary>
        /// A manual logout takes the same path as a lapsed session found by the session timer.
        /// </summary>
        private void LogoutButton_Click(object sender, EventArgs e)
        {
            LogoutFromSecureSend();
        }

        /// <summary>
        /// Ends the service session when one is held, then clears all local session state before
        /// showing the login page and closing this window. The token must parse as a Guid, and
        /// Guid.Parse runs before any local state is cleared. Clearing the registration tokens
        /// stops CheckNotifications from polling for the logged-out user.
        /// </summary>
        private void LogoutFromSecureSend()
        {
            if (SecureSendSession != null)
            {
                secureSendHelper.EndSession(Guid.Parse(SecureSendSession.Token));
            }
            SecureSendSession = null;
            lock (Sync)
            {
                SecureSend.PushNotificationRegistrationTokens.Clear();
            }
            // The helper's cached per-certificate session tokens are dropped along with the
            // session.
            secureSendHelper.ClearCachedSessionTokens();
            Program.FormMethods.ShowPage(typeof(SecureSendLogin), null);
            Close();
        }

        /// <summary>
        /// Asks for confirmation, removes the selected recent recipient on the service for the
        /// current sender and, on success, logs the removal and rebuilds the list, which selects
        /// the placeholder again.
        /// </summary>
        private void DeleteExistingRecipientButton_Click(object sender, EventArgs e)
        {
            var selectedRecipientComboBoxItem = (RecipientComboBoxItem)this.comboBoxSelectRecipient.SelectedItem;
            if (selectedRecipientComboBoxItem?.Value != null && FormMethods.ConfirmDeleteExistingRecipient(selectedRecipientComboBoxItem.Value))
            {
                var certificateDetail = (CertificateDetail)comboBoxSendFrom.SelectedValue;
                var deleteFrequentRecipientSuccessful = secureSendHelper.RemoveFrequentRecipient(certificateDetail.Name, certificateDetail.ProviderId, certificateDetail.OfficeId, selectedRecipientComboBoxItem.Value);
                if (deleteFrequentRecipientSuccessful)
                {
                    ZENLELIXLoggerManager.Logger.Info(certificateDetail.ProviderId + "-" + certificateDetail.OfficeId + " removed a Frequent Recipient: " + selectedRecipientComboBoxItem.Value.GetRecipientDetail());
                    RefreshRecipients();
                }
            }
        }

        /// <summary>
        /// components owns PushNotificationIcon, so the icon is disposed only when disposing is
        /// true; the static timers are stopped in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            DisposeSessionTimer();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Builds the control tree: six main tabs, a nested recipient tab control on the Send tab,
        /// and the grids with their fixed columns and the handlers they raise. Texts, sizes and
        /// positions come from the form's resources. Setting DrawMode to OwnerDrawFixed hands the
        /// tab headers to tabControl_DrawItem, and each grid column's Name is the string the click
        /// handlers compare.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SecureSend));
            this.tabControl = new System.Windows.Forms.TabControl();
            this.SendMessageTabPage = new System.Windows.Forms.TabPage();
            this.HideConfirmPasswordButton = new System.Windows.Forms.Button();
            this.HidePasswordButton = new System.Windows.Forms.Button();
            this.ShowConfirmPasswordButton = new System.Windows.Forms.Button();
            this.ShowPasswordButton = new System.Windows.Forms.Button();
            this.label14 = new System.Windows.Forms.Label();
            this.RemoveAllButton = new System.Windows.Forms.Button();
            this.FilesDataGridView = new System.Windows.Forms.DataGridView();
            this.FileNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FileSizeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.RemoveColumn = new System.Windows.Forms.DataGridViewLinkColumn();
            this.ReplyLinkCheckbox = new System.Windows.Forms.CheckBox();
            this.tabControl2 = new System.Windows.Forms.TabControl();
            this.tabPageExistingRecipient = new System.Windows.Forms.TabPage();
            this.DeleteExistingRecipientButton = new System.Windows.Forms.Button();
            this.linkLabel2 = new System.Windows.Forms.LinkLabel();
            this.comboBoxSelectRecipient = new System.Windows.Forms.ComboBox();
            this.tabPageNewRecipient = new System.Windows.Forms.TabPage();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.textBoxSendRecipientName = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.textBoxSendRecipientEmail = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.buttonSend = new System.Windows.Forms.Button();
            this.textBoxSendConfirmPassword = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.textBoxSendPassword = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.buttonSendChooseFiles = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.textBoxSendNote = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxSendSubject = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.comboBoxSendFrom = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SentMessagesTabPage = new System.Windows.Forms.TabPage();
            this.SentMessagesDataGridView = new System.Windows.Forms.DataGridView();
            this.RecipientColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SubjectColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SentDateColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SMViewColumn = new System.Windows.Forms.DataGridViewLinkColumn();
            this.SMDownloadColumn = new System.Windows.Forms.DataGridViewLinkColumn();
            this.SMDeleteColumn = new System.Windows.Forms.DataGridViewLinkColumn();
            this.label23 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.SMSelectOfficeComboBox = new System.Windows.Forms.ComboBox();
            this.SMSubjectTextBox = new System.Windows.Forms.TextBox();
            this.SMAdvancedSearchLinkLabel = new System.Windows.Forms.LinkLabel();
            this.SMClearSearchButton = new System.Windows.Forms.Button();
            this.SMSearchButton = new System.Windows.Forms.Button();
            this.SMResultCountLabel = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.ReceivedMessagesTabPage = new System.Windows.Forms.TabPage();
            this.RMResultCountLabel = new System.Windows.Forms.Label();
            this.label25 = new System.Windows.Forms.Label();
            this.ReceivedMessagesDataGridView = new System.Windows.Forms.DataGridView();
            this.RMRecipientColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.RMSubjectColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.RMSentDateColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.RMViewColumn = new System.Windows.Forms.DataGridViewLinkColumn();
            this.RMDownloadColumn = new System.Windows.Forms.DataGridViewLinkColumn();
            this.RMDeleteColumn = new System.Windows.Forms.DataGridViewLinkColumn();
            this.RMAdvancedSearchLinkLabel = new System.Windows.Forms.LinkLabel();
            this.RMClearSearchButton = new System.Windows.Forms.Button();
            this.RMSubjectTextBox = new System.Windows.Forms.TextBox();
            this.label26 = new System.Windows.Forms.Label();
            this.RMSearchButton = new System.Windows.Forms.Button();
            this.label27 = new System.Windows.Forms.Label();
            this.RMSelectOfficeComboBox = new System.Windows.Forms.ComboBox();
            this.label28 = new System.Windows.Forms.Label();
            this.ActivityLogTabPage = new System.Windows.Forms.TabPage();
            this.ALResultCountLabel = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.ActivityLogDataGridView = new System.Windows.Forms.DataGridView();
            this.NameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ActivityColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.StatusColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DateColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ALSearchButton = new System.Windows.Forms.Button();
            this.ALToDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.ALFromDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.label19 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.ALNameTextBox = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.ALOfficeDentistComboBox = new System.Windows.Forms.ComboBox();
            this.label16 = new System.Windows.Forms.Label();
            this.AdvancedSearchTabPage = new System.Windows.Forms.TabPage();
            this.ASResultCountLabel = new System.Windows.Forms.Label();
            this.AdvancedSearchDataGridView = new System.Windows.Forms.DataGridView();
            this.ASRecipientColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ASSubjectColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ASSentDateColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ASMessageTypeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ASViewColumn = new System.Windows.Forms.DataGridViewLinkColumn();
            this.ASDownloadColumn = new System.Windows.Forms.DataGridViewLinkColumn();
            this.ASDeleteColumn = new System.Windows.Forms.DataGridViewLinkColumn();
            this.label44 = new System.Windows.Forms.Label();
            this.ASSelectOfficeComboBox = new System.Windows.Forms.ComboBox();
            this.ASClearSearchButton = new System.Windows.Forms.Button();
            this.ASSearchButton = new System.Windows.Forms.Button();
            this.label43 = new System.Windows.Forms.Label();
            this.label42 = new System.Windows.Forms.Label();
            this.ASToDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.ASFromDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.label40 = new System.Windows.Forms.Label();
            this.label41 = new System.Windows.Forms.Label();
            this.SenderPanel = new System.Windows.Forms.Panel();
            this.ASSenderLastNameTextBox = new System.Windows.Forms.TextBox();
            this.ASSenderFirstNameTextBox = new System.Windows.Forms.TextBox();
            this.label36 = new System.Windows.Forms.Label();
            this.ASSenderMiddleNameTextBox = new System.Windows.Forms.TextBox();
            this.label37 = new System.Windows.Forms.Label();
            this.label38 = new System.Windows.Forms.Label();
            this.label39 = new System.Windows.Forms.Label();
            this.RecipientPanel = new System.Windows.Forms.Panel();
            this.ASRecipientLastNameTextBox = new System.Windows.Forms.TextBox();
            this.ASRecipientFirstNameTextBox = new System.Windows.Forms.TextBox();
            this.label33 = new System.Windows.Forms.Label();
            this.ASRecipientMiddleNameTextBox = new System.Windows.Forms.TextBox();
            this.label34 = new System.Windows.Forms.Label();
            this.label35 = new System.Windows.Forms.Label();
            this.label32 = new System.Windows.Forms.Label();
            this.MessageTypePanel = new System.Windows.Forms.Panel();
            this.ReceivedMessagesRadioButton = new System.Windows.Forms.RadioButton();
            this.SentMessagesRadioButton = new System.Windows.Forms.RadioButton();
            this.AllMessagesRadioButton = new System.Windows.Forms.RadioButton();
            this.ASSubjectTextBox = new System.Windows.Forms.TextBox();
            this.label31 = new System.Windows.Forms.Label();
            this.label30 = new System.Windows.Forms.Label();
            this.label29 = new System.Windows.Forms.Label();
            this.ReplyLinkTabPage = new System.Windows.Forms.TabPage();
            this.GenerateNewReplyLinkButton = new System.Windows.Forms.Button();
            this.CopyReplyLinkButton = new System.Windows.Forms.Button();
            this.ReplyLinkTextBox = new System.Windows.Forms.TextBox();
            this.label45 = new System.Windows.Forms.Label();
            this.RLSelectOfficeComboBox = new System.Windows.Forms.ComboBox();
            this.label46 = new System.Windows.Forms.Label();
            this.LogoutButton = new System.Windows.Forms.Button();
            this.PushNotificationIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.tabControl.SuspendLayout();
            this.SendMessageTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.FilesDataGridView)).BeginInit();
            this.tabControl2.SuspendLayout();
            this.tabPageExistingRecipient.SuspendLayout();
            this.tabPageNewRecipient.SuspendLayout();
            this.SentMessagesTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SentMessagesDataGridView)).BeginInit();
            this.ReceivedMessagesTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ReceivedMessagesDataGridView)).BeginInit();
            this.ActivityLogTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ActivityLogDataGridView)).BeginInit();
            this.AdvancedSearchTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.AdvancedSearchDataGridView)).BeginInit();
            this.SenderPanel.SuspendLayout();
            this.RecipientPanel.SuspendLayout();
            this.MessageTypePanel.SuspendLayout();
            this.ReplyLinkTabPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Controls.Add(this.SendMessageTabPage);
            this.tabControl.Controls.Add(this.SentMessagesTabPage);
            this.tabControl.Controls.Add(this.ReceivedMessagesTabPage);
            this.tabControl.Controls.Add(this.ActivityLogTabPage);
            this.tabControl.Controls.Add(this.AdvancedSearchTabPage);
            this.tabControl.Controls.Add(this.ReplyLinkTabPage);
            this.tabControl.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
            this.tabControl.Multiline = true;
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            // 
            // SendMessageTabPage
            // 
            this.SendMessageTabPage.BackColor = System.Drawing.Color.Transparent;
            this.SendMessageTabPage.Controls.Add(this.HideConfirmPasswordButton);
            this.SendMessageTabPage.Controls.Add(this.HidePasswordButton);
            this.SendMessageTabPage.Controls.Add(this.ShowConfirmPasswordButton);
            this.SendMessageTabPage.Controls.Add(this.ShowPasswordButton);
            this.SendMessageTabPage.Controls.Add(this.label14);
            this.SendMessageTabPage.Controls.Add(this.RemoveAllButton);
            this.SendMessageTabPage.Controls.Add(this.FilesDataGridView);
            this.SendMessageTabPage.Controls.Add(this.ReplyLinkCheckbox);
            this.SendMessageTabPage.Controls.Add(this.tabControl2);
            this.SendMessageTabPage.Controls.Add(this.label9);
            this.SendMessageTabPage.Controls.Add(this.buttonSend);
            this.SendMessageTabPage.Controls.Add(this.textBoxSendConfirmPassword);
            this.SendMessageTabPage.Controls.Add(this.label8);
            this.SendMessageTabPage.Controls.Add(this.textBoxSendPassword);
            this.SendMessageTabPage.Controls.Add(this.label7);
            this.SendMessageTabPage.Controls.Add(this.buttonSendChooseFiles);
            this.SendMessageTabPage.Controls.Add(this.label6);
            this.SendMessageTabPage.Controls.Add(this.label5);
            this.SendMessageTabPage.Controls.Add(this.textBoxSendNote);
            this.SendMessageTabPage.Controls.Add(this.label4);
            this.SendMessageTabPage.Controls.Add(this.textBoxSendSubject);
            this.SendMessageTabPage.Controls.Add(this.label3);
            this.SendMessageTabPage.Controls.Add(this.label2);
            this.SendMessageTabPage.Controls.Add(this.comboBoxSendFrom);
            this.SendMessageTabPage.Controls.Add(this.label1);
            resources.ApplyResources(this.SendMessageTabPage, "SendMessageTabPage");
            this.SendMessageTabPage.Name = "SendMessageTabPage";
            // 
            // HideConfirmPasswordButton
            // 
            resources.ApplyResources(this.HideConfirmPasswordButton, "HideConfirmPasswordButton");
            this.HideConfirmPasswordButton.Name = "HideConfirmPasswordButton";
            this.HideConfirmPasswordButton.TabStop = false;
            this.HideConfirmPasswordButton.UseVisualStyleBackColor = true;
            this.HideConfirmPasswordButton.Click += new System.EventHandler(this.HideConfirmPasswordButton_Click);
            // 
            // HidePasswordButton
            // 
            resources.ApplyResources(this.HidePasswordButton, "HidePasswordButton");
            this.HidePasswordButton.Name = "HidePasswordButton";
            this.HidePasswordButton.TabStop = false;
            this.HidePasswordButton.UseVisualStyleBackColor = true;
            this.HidePasswordButton.Click += new System.EventHandler(this.HidePasswordButton_Click);
            // 
            // ShowConfirmPasswordButton
            // 
            resources.ApplyResources(this.ShowConfirmPasswordButton, "ShowConfirmPasswordButton");
            this.ShowConfirmPasswordButton.Name = "ShowConfirmPasswordButton";
            this.ShowConfirmPasswordButton.UseVisualStyleBackColor = true;
            this.ShowConfirmPasswordButton.Click += new System.EventHandler(this.ShowConfirmPasswordButton_Click);
            // 
            // ShowPasswordButton
            // 
            resources.ApplyResources(this.ShowPasswordButton, "ShowPasswordButton");
            this.ShowPasswordButton.Name = "ShowPasswordButton";
            this.ShowPasswordButton.UseVisualStyleBackColor = true;
            this.ShowPasswordButton.Click += new System.EventHandler(this.ShowPasswordButton_Click);
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // RemoveAllButton
            // 
            resources.ApplyResources(this.RemoveAllButton, "RemoveAllButton");
            this.RemoveAllButton.Name = "RemoveAllButton";
            this.RemoveAllButton.UseVisualStyleBackColor = true;
            this.RemoveAllButton.Click += new System.EventHandler(this.RemoveAllButton_Click);
            // 
            // FilesDataGridView
            // 
            this.FilesDataGridView.AllowUserToAddRows = false;
            this.FilesDataGridView.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.FilesDataGridView, "FilesDataGridView");
            this.FilesDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.FilesDataGridView.BackgroundColor = System.Drawing.SystemColors.ButtonHighlight;
            this.FilesDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.FilesDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.FileNameColumn,
            this.FileSizeColumn,
            this.RemoveColumn});
            this.FilesDataGridView.Name = "FilesDataGridView";
            this.FilesDataGridView.ReadOnly = true;
            this.FilesDataGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.FilesDataGridView_CellContentClick);
            // 
            // FileNameColumn
            // 
            this.FileNameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.FileNameColumn.DataPropertyName = "FileName";
            resources.ApplyResources(this.FileNameColumn, "FileNameColumn");
            this.FileNameColumn.Name = "FileNameColumn";
            this.FileNameColumn.ReadOnly = true;
            this.FileNameColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // FileSizeColumn
            // 
            this.FileSizeColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.FileSizeColumn.DataPropertyName = "Size";
            resources.ApplyResources(this.FileSizeColumn, "FileSizeColumn");
            this.FileSizeColumn.Name = "FileSizeColumn";
            this.FileSizeColumn.ReadOnly = true;
            // 
            // RemoveColumn
            // 
            this.RemoveColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.RemoveColumn, "RemoveColumn");
            this.RemoveColumn.Name = "RemoveColumn";
            this.RemoveColumn.ReadOnly = true;
            this.RemoveColumn.Text = "Remove";
            this.RemoveColumn.UseColumnTextForLinkValue = true;
            // 
            // ReplyLinkCheckbox
            // 
            resources.ApplyResources(this.ReplyLinkCheckbox, "ReplyLinkCheckbox");
            this.ReplyLinkCheckbox.Name = "ReplyLinkCheckbox";
            this.ReplyLinkCheckbox.UseVisualStyleBackColor = true;
            // 
            // tabControl2
            // 
            resources.ApplyResources(this.tabControl2, "tabControl2");
            this.tabControl2.Controls.Add(this.tabPageExistingRecipient);
            this.tabControl2.Controls.Add(this.tabPageNewRecipient);
            this.tabControl2.Name = "tabControl2";
            this.tabControl2.SelectedIndex = 0;
            this.tabControl2.SelectedIndexChanged += new System.EventHandler(this.tabControl2_SelectedIndexChanged);
            // 
            // tabPageExistingRecipient
            // 
            this.tabPageExistingRecipient.Controls.Add(this.DeleteExistingRecipientButton);
            this.tabPageExistingRecipient.Controls.Add(this.linkLabel2);
            this.tabPageExistingRecipient.Controls.Add(this.comboBoxSelectRecipient);
            resources.ApplyResources(this.tabPageExistingRecipient, "tabPageExistingRecipient");
            this.tabPageExistingRecipient.Name = "tabPageExistingRecipient";
            this.tabPageExistingRecipient.UseVisualStyleBackColor = true;
            // 
            // DeleteExistingRecipientButton
            // 
            resources.ApplyResources(this.DeleteExistingRecipientButton, "DeleteExistingRecipientButton");
            this.DeleteExistingRecipientButton.Name = "DeleteExistingRecipientButton";
            this.DeleteExistingRecipientButton.UseVisualStyleBackColor = true;
            this.DeleteExistingRecipientButton.Click += new System.EventHandler(this.DeleteExistingRecipientButton_Click);
            // 
            // linkLabel2
            // 
            resources.ApplyResources(this.linkLabel2, "linkLabel2");
            this.linkLabel2.Name = "linkLabel2";
            this.linkLabel2.TabStop = true;
            this.linkLabel2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel2_LinkClicked);
            // 
            // comboBoxSelectRecipient
            // 
            this.comboBoxSelectRecipient.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxSelectRecipient, "comboBoxSelectRecipient");
            this.comboBoxSelectRecipient.Name = "comboBoxSelectRecipient";
            this.comboBoxSelectRecipient.SelectedIndexChanged += new System.EventHandler(this.comboBoxSelectRecipient_SelectedIndexChanged);
            // 
            // tabPageNewRecipient
            // 
            this.tabPageNewRecipient.Controls.Add(this.label13);
            this.tabPageNewRecipient.Controls.Add(this.label12);
            this.tabPageNewRecipient.Controls.Add(this.textBoxSendRecipientName);
            this.tabPageNewRecipient.Controls.Add(this.label11);
            this.tabPageNewRecipient.Controls.Add(this.textBoxSendRecipientEmail);
            this.tabPageNewRecipient.Controls.Add(this.label10);
            resources.ApplyResources(this.tabPageNewRecipient, "tabPageNewRecipient");
            this.tabPageNewRecipient.Name = "tabPageNewRecipient";
            this.tabPageNewRecipient.UseVisualStyleBackColor = true;
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // textBoxSendRecipientName
            // 
            resources.ApplyResources(this.textBoxSendRecipientName, "textBoxSendRecipientName");
            this.textBoxSendRecipientName.Name = "textBoxSendRecipientName";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // textBoxSendRecipientEmail
            // 
            resources.ApplyResources(this.textBoxSendRecipientEmail, "textBoxSendRecipientEmail");
            this.textBoxSendRecipientEmail.Name = "textBoxSendRecipientEmail";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // buttonSend
            // 
            resources.ApplyResources(this.buttonSend, "buttonSend");
            this.buttonSend.Name = "buttonSend";
            this.buttonSend.UseVisualStyleBackColor = true;
            this.buttonSend.Click += new System.EventHandler(this.buttonSend_Click);
            // 
            // textBoxSendConfirmPassword
            // 
            resources.ApplyResources(this.textBoxSendConfirmPassword, "textBoxSendConfirmPassword");
            this.textBoxSendConfirmPassword.Name = "textBoxSendConfirmPassword";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // textBoxSendPassword
            // 
            resources.ApplyResources(this.textBoxSendPassword, "textBoxSendPassword");
            this.textBoxSendPassword.Name = "textBoxSendPassword";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // buttonSendChooseFiles
            // 
            resources.ApplyResources(this.buttonSendChooseFiles, "buttonSendChooseFiles");
            this.buttonSendChooseFiles.Name = "buttonSendChooseFiles";
            this.buttonSendChooseFiles.UseVisualStyleBackColor = true;
            this.buttonSendChooseFiles.Click += new System.EventHandler(this.buttonSendChooseFiles_Click);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // textBoxSendNote
            // 
            resources.ApplyResources(this.textBoxSendNote, "textBoxSendNote");
            this.textBoxSendNote.Name = "textBoxSendNote";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // textBoxSendSubject
            // 
            resources.ApplyResources(this.textBoxSendSubject, "textBoxSendSubject");
            this.textBoxSendSubject.Name = "textBoxSendSubject";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // comboBoxSendFrom
            // 
            resources.ApplyResources(this.comboBoxSendFrom, "comboBoxSendFrom");
            this.comboBoxSendFrom.FormattingEnabled = true;
            this.comboBoxSendFrom.Name = "comboBoxSendFrom";
            this.comboBoxSendFrom.SelectedIndexChanged += new System.EventHandler(this.comboBoxSendFrom_SelectedIndexChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // SentMessagesTabPage
            // 
            this.SentMessagesTabPage.BackColor = System.Drawing.Color.Transparent;
            this.SentMessagesTabPage.Controls.Add(this.SentMessagesDataGridView);
            this.SentMessagesTabPage.Controls.Add(this.label23);
            this.SentMessagesTabPage.Controls.Add(this.label21);
            this.SentMessagesTabPage.Controls.Add(this.label22);
            this.SentMessagesTabPage.Controls.Add(this.SMSelectOfficeComboBox);
            this.SentMessagesTabPage.Controls.Add(this.SMSubjectTextBox);
            this.SentMessagesTabPage.Controls.Add(this.SMAdvancedSearchLinkLabel);
            this.SentMessagesTabPage.Controls.Add(this.SMClearSearchButton);
            this.SentMessagesTabPage.Controls.Add(this.SMSearchButton);
            this.SentMessagesTabPage.Controls.Add(this.SMResultCountLabel);
            this.SentMessagesTabPage.Controls.Add(this.label24);
            resources.ApplyResources(this.SentMessagesTabPage, "SentMessagesTabPage");
            this.SentMessagesTabPage.Name = "SentMessagesTabPage";
            // 
            // SentMessagesDataGridView
            // 
            this.SentMessagesDataGridView.AllowUserToAddRows = false;
            this.SentMessagesDataGridView.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.SentMessagesDataGridView, "SentMessagesDataGridView");
            this.SentMessagesDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.SentMessagesDataGridView.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.SentMessagesDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.SentMessagesDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.RecipientColumn,
            this.SubjectColumn,
            this.SentDateColumn,
            this.SMViewColumn,
            this.SMDownloadColumn,
            this.SMDeleteColumn});
            this.SentMessagesDataGridView.Name = "SentMessagesDataGridView";
            this.SentMessagesDataGridView.ReadOnly = true;
            this.SentMessagesDataGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.SentMessagesDataGridView_CellContentClick);
            // 
            // RecipientColumn
            // 
            this.RecipientColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.RecipientColumn.DataPropertyName = "Recipient";
            resources.ApplyResources(this.RecipientColumn, "RecipientColumn");
            this.RecipientColumn.Name = "RecipientColumn";
            this.RecipientColumn.ReadOnly = true;
            // 
            // SubjectColumn
            // 
            this.SubjectColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.SubjectColumn.DataPropertyName = "Subject";
            resources.ApplyResources(this.SubjectColumn, "SubjectColumn");
            this.SubjectColumn.Name = "SubjectColumn";
            this.SubjectColumn.ReadOnly = true;
            // 
            // SentDateColumn
            // 
            this.SentDateColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.SentDateColumn.DataPropertyName = "SentDate";
            resources.ApplyResources(this.SentDateColumn, "SentDateColumn");
            this.SentDateColumn.Name = "SentDateColumn";
            this.SentDateColumn.ReadOnly = true;
            // 
            // SMViewColumn
            // 
            this.SMViewColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.SMViewColumn, "SMViewColumn");
            this.SMViewColumn.Name = "SMViewColumn";
            this.SMViewColumn.ReadOnly = true;
            this.SMViewColumn.Text = "View";
            this.SMViewColumn.UseColumnTextForLinkValue = true;
            // 
            // SMDownloadColumn
            // 
            this.SMDownloadColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.SMDownloadColumn, "SMDownloadColumn");
            this.SMDownloadColumn.Name = "SMDownloadColumn";
            this.SMDownloadColumn.ReadOnly = true;
            this.SMDownloadColumn.Text = "Download";
            this.SMDownloadColumn.UseColumnTextForLinkValue = true;
            // 
            // SMDeleteColumn
            // 
            this.SMDeleteColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.SMDeleteColumn, "SMDeleteColumn");
            this.SMDeleteColumn.Name = "SMDeleteColumn";
            this.SMDeleteColumn.ReadOnly = true;
            this.SMDeleteColumn.Text = "Delete";
            this.SMDeleteColumn.UseColumnTextForLinkValue = true;
            // 
            // label23
            // 
            resources.ApplyResources(this.label23, "label23");
            this.label23.Name = "label23";
            // 
            // label21
            // 
            resources.ApplyResources(this.label21, "label21");
            this.label21.Name = "label21";
            // 
            // label22
            // 
            resources.ApplyResources(this.label22, "label22");
            this.label22.Name = "label22";
            // 
            // SMSelectOfficeComboBox
            // 
            resources.ApplyResources(this.SMSelectOfficeComboBox, "SMSelectOfficeComboBox");
            this.SMSelectOfficeComboBox.FormattingEnabled = true;
            this.SMSelectOfficeComboBox.Name = "SMSelectOfficeComboBox";
            this.SMSelectOfficeComboBox.SelectedIndexChanged += new System.EventHandler(this.SMSelectOfficeComboBox_SelectedIndexChanged);
            // 
            // SMSubjectTextBox
            // 
            resources.ApplyResources(this.SMSubjectTextBox, "SMSubjectTextBox");
            this.SMSubjectTextBox.Name = "SMSubjectTextBox";
            // 
            // SMAdvancedSearchLinkLabel
            // 
            resources.ApplyResources(this.SMAdvancedSearchLinkLabel, "SMAdvancedSearchLinkLabel");
            this.SMAdvancedSearchLinkLabel.Name = "SMAdvancedSearchLinkLabel";
            this.SMAdvancedSearchLinkLabel.TabStop = true;
            this.SMAdvancedSearchLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.SMAdvancedSearchLinkLabel_LinkClicked);
            // 
            // SMClearSearchButton
            // 
            resources.ApplyResources(this.SMClearSearchButton, "SMClearSearchButton");
            this.SMClearSearchButton.Name = "SMClearSearchButton";
            this.SMClearSearchButton.UseVisualStyleBackColor = true;
            this.SMClearSearchButton.Click += new System.EventHandler(this.SMClearSearchButton_Click);
            // 
            // SMSearchButton
            // 
            resources.ApplyResources(this.SMSearchButton, "SMSearchButton");
            this.SMSearchButton.Name = "SMSearchButton";
            this.SMSearchButton.UseVisualStyleBackColor = true;
            this.SMSearchButton.Click += new System.EventHandler(this.SMSearchButton_Click);
            // 
            // SMResultCountLabel
            // 
            resources.ApplyResources(this.SMResultCountLabel, "SMResultCountLabel");
            this.SMResultCountLabel.Name = "SMResultCountLabel";
            // 
            // label24
            // 
            resources.ApplyResources(this.label24, "label24");
            this.label24.Name = "label24";
            // 
            // ReceivedMessagesTabPage
            // 
            this.ReceivedMessagesTabPage.BackColor = System.Drawing.Color.Transparent;
            this.ReceivedMessagesTabPage.Controls.Add(this.RMResultCountLabel);
            this.ReceivedMessagesTabPage.Controls.Add(this.label25);
            this.ReceivedMessagesTabPage.Controls.Add(this.ReceivedMessagesDataGridView);
            this.ReceivedMessagesTabPage.Controls.Add(this.RMAdvancedSearchLinkLabel);
            this.ReceivedMessagesTabPage.Controls.Add(this.RMClearSearchButton);
            this.ReceivedMessagesTabPage.Controls.Add(this.RMSubjectTextBox);
            this.ReceivedMessagesTabPage.Controls.Add(this.label26);
            this.ReceivedMessagesTabPage.Controls.Add(this.RMSearchButton);
            this.ReceivedMessagesTabPage.Controls.Add(this.label27);
            this.ReceivedMessagesTabPage.Controls.Add(this.RMSelectOfficeComboBox);
            this.ReceivedMessagesTabPage.Controls.Add(this.label28);
            resources.ApplyResources(this.ReceivedMessagesTabPage, "ReceivedMessagesTabPage");
            this.ReceivedMessagesTabPage.Name = "ReceivedMessagesTabPage";
            // 
            // RMResultCountLabel
            // 
            resources.ApplyResources(this.RMResultCountLabel, "RMResultCountLabel");
            this.RMResultCountLabel.Name = "RMResultCountLabel";
            // 
            // label25
            // 
            resources.ApplyResources(this.label25, "label25");
            this.label25.Name = "label25";
            // 
            // ReceivedMessagesDataGridView
            // 
            this.ReceivedMessagesDataGridView.AllowUserToAddRows = false;
            this.ReceivedMessagesDataGridView.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.ReceivedMessagesDataGridView, "ReceivedMessagesDataGridView");
            this.ReceivedMessagesDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.ReceivedMessagesDataGridView.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.ReceivedMessagesDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ReceivedMessagesDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.RMRecipientColumn,
            this.RMSubjectColumn,
            this.RMSentDateColumn,
            this.RMViewColumn,
            this.RMDownloadColumn,
            this.RMDeleteColumn});
            this.ReceivedMessagesDataGridView.Name = "ReceivedMessagesDataGridView";
            this.ReceivedMessagesDataGridView.ReadOnly = true;
            this.ReceivedMessagesDataGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.ReceivedMessagesDataGridView_CellContentClick);
            // 
            // RMRecipientColumn
            // 
            this.RMRecipientColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.RMRecipientColumn.DataPropertyName = "Recipient";
            resources.ApplyResources(this.RMRecipientColumn, "RMRecipientColumn");
            this.RMRecipientColumn.Name = "RMRecipientColumn";
            this.RMRecipientColumn.ReadOnly = true;
            // 
            // RMSubjectColumn
            // 
            this.RMSubjectColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.RMSubjectColumn.DataPropertyName = "Subject";
            resources.ApplyResources(this.RMSubjectColumn, "RMSubjectColumn");
            this.RMSubjectColumn.Name = "RMSubjectColumn";
            this.RMSubjectColumn.ReadOnly = true;
            // 
            // RMSentDateColumn
            // 
            this.RMSentDateColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.RMSentDateColumn.DataPropertyName = "SentDate";
            resources.ApplyResources(this.RMSentDateColumn, "RMSentDateColumn");
            this.RMSentDateColumn.Name = "RMSentDateColumn";
            this.RMSentDateColumn.ReadOnly = true;
            // 
            // RMViewColumn
            // 
            this.RMViewColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.RMViewColumn, "RMViewColumn");
            this.RMViewColumn.Name = "RMViewColumn";
            this.RMViewColumn.ReadOnly = true;
            this.RMViewColumn.Text = "View";
            this.RMViewColumn.UseColumnTextForLinkValue = true;
            // 
            // RMDownloadColumn
            // 
            this.RMDownloadColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.RMDownloadColumn, "RMDownloadColumn");
            this.RMDownloadColumn.Name = "RMDownloadColumn";
            this.RMDownloadColumn.ReadOnly = true;
            this.RMDownloadColumn.Text = "Download";
            this.RMDownloadColumn.UseColumnTextForLinkValue = true;
            // 
            // RMDeleteColumn
            // 
            this.RMDeleteColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.RMDeleteColumn, "RMDeleteColumn");
            this.RMDeleteColumn.Name = "RMDeleteColumn";
            this.RMDeleteColumn.ReadOnly = true;
            this.RMDeleteColumn.Text = "Delete";
            this.RMDeleteColumn.UseColumnTextForLinkValue = true;
            // 
            // RMAdvancedSearchLinkLabel
            // 
            resources.ApplyResources(this.RMAdvancedSearchLinkLabel, "RMAdvancedSearchLinkLabel");
            this.RMAdvancedSearchLinkLabel.Name = "RMAdvancedSearchLinkLabel";
            this.RMAdvancedSearchLinkLabel.TabStop = true;
            this.RMAdvancedSearchLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.RMAdvancedSearchLinkLabel_LinkClicked);
            // 
            // RMClearSearchButton
            // 
            resources.ApplyResources(this.RMClearSearchButton, "RMClearSearchButton");
            this.RMClearSearchButton.Name = "RMClearSearchButton";
            this.RMClearSearchButton.UseVisualStyleBackColor = true;
            this.RMClearSearchButton.Click += new System.EventHandler(this.RMClearSearchButton_Click);
            // 
            // RMSubjectTextBox
            // 
            resources.ApplyResources(this.RMSubjectTextBox, "RMSubjectTextBox");
            this.RMSubjectTextBox.Name = "RMSubjectTextBox";
            // 
            // label26
            // 
            resources.ApplyResources(this.label26, "label26");
            this.label26.Name = "label26";
            // 
            // RMSearchButton
            // 
            resources.ApplyResources(this.RMSearchButton, "RMSearchButton");
            this.RMSearchButton.Name = "RMSearchButton";
            this.RMSearchButton.UseVisualStyleBackColor = true;
            this.RMSearchButton.Click += new System.EventHandler(this.RMSearchButton_Click);
            // 
            // label27
            // 
            resources.ApplyResources(this.label27, "label27");
            this.label27.Name = "label27";
            // 
            // RMSelectOfficeComboBox
            // 
            resources.ApplyResources(this.RMSelectOfficeComboBox, "RMSelectOfficeComboBox");
            this.RMSelectOfficeComboBox.FormattingEnabled = true;
            this.RMSelectOfficeComboBox.Name = "RMSelectOfficeComboBox";
            this.RMSelectOfficeComboBox.SelectedIndexChanged += new System.EventHandler(this.RMSelectOfficeComboBox_SelectedIndexChanged);
            // 
            // label28
            // 
            resources.ApplyResources(this.label28, "label28");
            this.label28.Name = "label28";
            // 
            // ActivityLogTabPage
            // 
            this.ActivityLogTabPage.BackColor = System.Drawing.Color.Transparent;
            this.ActivityLogTabPage.Controls.Add(this.ALResultCountLabel);
            this.ActivityLogTabPage.Controls.Add(this.label20);
            this.ActivityLogTabPage.Controls.Add(this.ActivityLogDataGridView);
            this.ActivityLogTabPage.Controls.Add(this.ALSearchButton);
            this.ActivityLogTabPage.Controls.Add(this.ALToDateTimePicker);
            this.ActivityLogTabPage.Controls.Add(this.ALFromDateTimePicker);
            this.ActivityLogTabPage.Controls.Add(this.label19);
            this.ActivityLogTabPage.Controls.Add(this.label18);
            this.ActivityLogTabPage.Controls.Add(this.ALNameTextBox);
            this.ActivityLogTabPage.Controls.Add(this.label17);
            this.ActivityLogTabPage.Controls.Add(this.label15);
            this.ActivityLogTabPage.Controls.Add(this.ALOfficeDentistComboBox);
            this.ActivityLogTabPage.Controls.Add(this.label16);
            resources.ApplyResources(this.ActivityLogTabPage, "ActivityLogTabPage");
            this.ActivityLogTabPage.Name = "ActivityLogTabPage";
            // 
            // ALResultCountLabel
            // 
            resources.ApplyResources(this.ALResultCountLabel, "ALResultCountLabel");
            this.ALResultCountLabel.Name = "ALResultCountLabel";
            // 
            // label20
            // 
            resources.ApplyResources(this.label20, "label20");
            this.label20.Name = "label20";
            // 
            // ActivityLogDataGridView
            // 
            this.ActivityLogDataGridView.AllowUserToAddRows = false;
            this.ActivityLogDataGridView.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.ActivityLogDataGridView, "ActivityLogDataGridView");
            this.ActivityLogDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.ActivityLogDataGridView.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.ActivityLogDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ActivityLogDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.NameColumn,
            this.ActivityColumn,
            this.StatusColumn,
            this.DateColumn});
            this.ActivityLogDataGridView.Name = "ActivityLogDataGridView";
            this.ActivityLogDataGridView.ReadOnly = true;
            // 
            // NameColumn
            // 
            this.NameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.NameColumn.DataPropertyName = "Name";
            resources.ApplyResources(this.NameColumn, "NameColumn");
            this.NameColumn.Name = "NameColumn";
            this.NameColumn.ReadOnly = true;
            // 
            // ActivityColumn
            // 
            this.ActivityColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ActivityColumn.DataPropertyName = "Activity";
            resources.ApplyResources(this.ActivityColumn, "ActivityColumn");
            this.ActivityColumn.Name = "ActivityColumn";
            this.ActivityColumn.ReadOnly = true;
            // 
            // StatusColumn
            // 
            this.StatusColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.StatusColumn.DataPropertyName = "Status";
            resources.ApplyResources(this.StatusColumn, "StatusColumn");
            this.StatusColumn.Name = "StatusColumn";
            this.StatusColumn.ReadOnly = true;
            // 
            // DateColumn
            // 
            this.DateColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.DateColumn.DataPropertyName = "Date";
            resources.ApplyResources(this.DateColumn, "DateColumn");
            this.DateColumn.Name = "DateColumn";
            this.DateColumn.ReadOnly = true;
            // 
            // ALSearchButton
            // 
            resources.ApplyResources(this.ALSearchButton, "ALSearchButton");
            this.ALSearchButton.Name = "ALSearchButton";
            this.ALSearchButton.UseVisualStyleBackColor = true;
            this.ALSearchButton.Click += new System.EventHandler(this.ALSearchButton_Click);
            // 
            // ALToDateTimePicker
            // 
            resources.ApplyResources(this.ALToDateTimePicker, "ALToDateTimePicker");
            this.ALToDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.ALToDateTimePicker.Name = "ALToDateTimePicker";
            // 
            // ALFromDateTimePicker
            // 
            resources.ApplyResources(this.ALFromDateTimePicker, "ALFromDateTimePicker");
            this.ALFromDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.ALFromDateTimePicker.Name = "ALFromDateTimePicker";
            // 
            // label19
            // 
            resources.ApplyResources(this.label19, "label19");
            this.label19.Name = "label19";
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.Name = "label18";
            // 
            // ALNameTextBox
            // 
            resources.ApplyResources(this.ALNameTextBox, "ALNameTextBox");
            this.ALNameTextBox.Name = "ALNameTextBox";
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.Name = "label17";
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // ALOfficeDentistComboBox
            // 
            resources.ApplyResources(this.ALOfficeDentistComboBox, "ALOfficeDentistComboBox");
            this.ALOfficeDentistComboBox.FormattingEnabled = true;
            this.ALOfficeDentistComboBox.Name = "ALOfficeDentistComboBox";
            this.ALOfficeDentistComboBox.SelectedIndexChanged += new System.EventHandler(this.ALOfficeDentistComboBox_SelectedIndexChanged);
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.Name = "label16";
            // 
            // AdvancedSearchTabPage
            // 
            this.AdvancedSearchTabPage.BackColor = System.Drawing.Color.Transparent;
            this.AdvancedSearchTabPage.Controls.Add(this.ASResultCountLabel);
            this.AdvancedSearchTabPage.Controls.Add(this.AdvancedSearchDataGridView);
            this.AdvancedSearchTabPage.Controls.Add(this.label44);
            this.AdvancedSearchTabPage.Controls.Add(this.ASSelectOfficeComboBox);
            this.AdvancedSearchTabPage.Controls.Add(this.ASClearSearchButton);
            this.AdvancedSearchTabPage.Controls.Add(this.ASSearchButton);
            this.AdvancedSearchTabPage.Controls.Add(this.label43);
            this.AdvancedSearchTabPage.Controls.Add(this.label42);
            this.AdvancedSearchTabPage.Controls.Add(this.ASToDateTimePicker);
            this.AdvancedSearchTabPage.Controls.Add(this.ASFromDateTimePicker);
            this.AdvancedSearchTabPage.Controls.Add(this.label40);
            this.AdvancedSearchTabPage.Controls.Add(this.label41);
            this.AdvancedSearchTabPage.Controls.Add(this.SenderPanel);
            this.AdvancedSearchTabPage.Controls.Add(this.RecipientPanel);
            this.AdvancedSearchTabPage.Controls.Add(this.MessageTypePanel);
            this.AdvancedSearchTabPage.Controls.Add(this.ASSubjectTextBox);
            this.AdvancedSearchTabPage.Controls.Add(this.label31);
            this.AdvancedSearchTabPage.Controls.Add(this.label30);
            this.AdvancedSearchTabPage.Controls.Add(this.label29);
            resources.ApplyResources(this.AdvancedSearchTabPage, "AdvancedSearchTabPage");
            this.AdvancedSearchTabPage.Name = "AdvancedSearchTabPage";
            // 
            // ASResultCountLabel
            // 
            resources.ApplyResources(this.ASResultCountLabel, "ASResultCountLabel");
            this.ASResultCountLabel.Name = "ASResultCountLabel";
            // 
            // AdvancedSearchDataGridView
            // 
            this.AdvancedSearchDataGridView.AllowUserToAddRows = false;
            this.AdvancedSearchDataGridView.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.AdvancedSearchDataGridView, "AdvancedSearchDataGridView");
            this.AdvancedSearchDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.AdvancedSearchDataGridView.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.AdvancedSearchDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.AdvancedSearchDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ASRecipientColumn,
            this.ASSubjectColumn,
            this.ASSentDateColumn,
            this.ASMessageTypeColumn,
            this.ASViewColumn,
            this.ASDownloadColumn,
            this.ASDeleteColumn});
            this.AdvancedSearchDataGridView.Name = "AdvancedSearchDataGridView";
            this.AdvancedSearchDataGridView.ReadOnly = true;
            this.AdvancedSearchDataGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.AdvancedSearchDataGridView_CellContentClick);
            // 
            // ASRecipientColumn
            // 
            this.ASRecipientColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ASRecipientColumn.DataPropertyName = "Recipient";
            resources.ApplyResources(this.ASRecipientColumn, "ASRecipientColumn");
            this.ASRecipientColumn.Name = "ASRecipientColumn";
            this.ASRecipientColumn.ReadOnly = true;
            // 
            // ASSubjectColumn
            // 
            this.ASSubjectColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ASSubjectColumn.DataPropertyName = "Subject";
            resources.ApplyResources(this.ASSubjectColumn, "ASSubjectColumn");
            this.ASSubjectColumn.Name = "ASSubjectColumn";
            this.ASSubjectColumn.ReadOnly = true;
            // 
            // ASSentDateColumn
            // 
            this.ASSentDateColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ASSentDateColumn.DataPropertyName = "SentDate";
            resources.ApplyResources(this.ASSentDateColumn, "ASSentDateColumn");
            this.ASSentDateColumn.Name = "ASSentDateColumn";
            this.ASSentDateColumn.ReadOnly = true;
            // 
            // ASMessageTypeColumn
            // 
            this.ASMessageTypeColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ASMessageTypeColumn.DataPropertyName = "MessageType";
            resources.ApplyResources(this.ASMessageTypeColumn, "ASMessageTypeColumn");
            this.ASMessageTypeColumn.Name = "ASMessageTypeColumn";
            this.ASMessageTypeColumn.ReadOnly = true;
            // 
            // ASViewColumn
            // 
            this.ASViewColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.ASViewColumn, "ASViewColumn");
            this.ASViewColumn.Name = "ASViewColumn";
            this.ASViewColumn.ReadOnly = true;
            this.ASViewColumn.Text = "View";
            this.ASViewColumn.UseColumnTextForLinkValue = true;
            // 
            // ASDownloadColumn
            // 
            this.ASDownloadColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.ASDownloadColumn, "ASDownloadColumn");
            this.ASDownloadColumn.Name = "ASDownloadColumn";
            this.ASDownloadColumn.ReadOnly = true;
            this.ASDownloadColumn.Text = "Download";
            this.ASDownloadColumn.UseColumnTextForLinkValue = true;
            // 
            // ASDeleteColumn
            // 
            this.ASDeleteColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.ASDeleteColumn, "ASDeleteColumn");
            this.ASDeleteColumn.Name = "ASDeleteColumn";
            this.ASDeleteColumn.ReadOnly = true;
            this.ASDeleteColumn.Text = "Delete";
            this.ASDeleteColumn.UseColumnTextForLinkValue = true;
            // 
            // label44
            // 
            resources.ApplyResources(this.label44, "label44");
            this.label44.Name = "label44";
            // 
            // ASSelectOfficeComboBox
            // 
            resources.ApplyResources(this.ASSelectOfficeComboBox, "ASSelectOfficeComboBox");
            this.ASSelectOfficeComboBox.FormattingEnabled = true;
            this.ASSelectOfficeComboBox.Name = "ASSelectOfficeComboBox";
            this.ASSelectOfficeComboBox.SelectedIndexChanged += new System.EventHandler(this.ASSelectOfficeComboBox_SelectedIndexChanged);
            // 
            // ASClearSearchButton
            // 
            resources.ApplyResources(this.ASClearSearchButton, "ASClearSearchButton");
            this.ASClearSearchButton.Name = "ASClearSearchButton";
            this.ASClearSearchButton.UseVisualStyleBackColor = true;
            this.ASClearSearchButton.Click += new System.EventHandler(this.ASClearSearchButton_Click);
            // 
            // ASSearchButton
            // 
            resources.ApplyResources(this.ASSearchButton, "ASSearchButton");
            this.ASSearchButton.Name = "ASSearchButton";
            this.ASSearchButton.UseVisualStyleBackColor = true;
            this.ASSearchButton.Click += new System.EventHandler(this.ASSearchButton_Click);
            // 
            // label43
            // 
            resources.ApplyResources(this.label43, "label43");
            this.label43.Name = "label43";
            // 
            // label42
            // 
            resources.ApplyResources(this.label42, "label42");
            this.label42.Name = "label42";
            // 
            // ASToDateTimePicker
            // 
            resources.ApplyResources(this.ASToDateTimePicker, "ASToDateTimePicker");
            this.ASToDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.ASToDateTimePicker.Name = "ASToDateTimePicker";
            // 
            // ASFromDateTimePicker
            // 
            resources.ApplyResources(this.ASFromDateTimePicker, "ASFromDateTimePicker");
            this.ASFromDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.ASFromDateTimePicker.Name = "ASFromDateTimePicker";
            // 
            // label40
            // 
            resources.ApplyResources(this.label40, "label40");
            this.label40.Name = "label40";
            // 
            // label41
            // 
            resources.ApplyResources(this.label41, "label41");
            this.label41.Name = "label41";
            // 
            // SenderPanel
            // 
            resources.ApplyResources(this.SenderPanel, "SenderPanel");
            this.SenderPanel.Controls.Add(this.ASSenderLastNameTextBox);
            this.SenderPanel.Controls.Add(this.ASSenderFirstNameTextBox);
            this.SenderPanel.Controls.Add(this.label36);
            this.SenderPanel.Controls.Add(this.ASSenderMiddleNameTextBox);
            this.SenderPanel.Controls.Add(this.label37);
            this.SenderPanel.Controls.Add(this.label38);
            this.SenderPanel.Controls.Add(this.label39);
            this.SenderPanel.Name = "SenderPanel";
            // 
            // ASSenderLastNameTextBox
            // 
            resources.ApplyResources(this.ASSenderLastNameTextBox, "ASSenderLastNameTextBox");
            this.ASSenderLastNameTextBox.Name = "ASSenderLastNameTextBox";
            // 
            // ASSenderFirstNameTextBox
            // 
            resources.ApplyResources(this.ASSenderFirstNameTextBox, "ASSenderFirstNameTextBox");
            this.ASSenderFirstNameTextBox.Name = "ASSenderFirstNameTextBox";
            // 
            // label36
            // 
            resources.ApplyResources(this.label36, "label36");
            this.label36.Name = "label36";
            // 
            // ASSenderMiddleNameTextBox
            // 
            resources.ApplyResources(this.ASSenderMiddleNameTextBox, "ASSenderMiddleNameTextBox");
            this.ASSenderMiddleNameTextBox.Name = "ASSenderMiddleNameTextBox";
            // 
            // label37
            // 
            resources.ApplyResources(this.label37, "label37");
            this.label37.Name = "label37";
            // 
            // label38
            // 
            resources.ApplyResources(this.label38, "label38");
            this.label38.Name = "label38";
            // 
            // label39
            // 
            resources.ApplyResources(this.label39, "label39");
            this.label39.Name = "label39";
            // 
            // RecipientPanel
            // 
            resources.ApplyResources(this.RecipientPanel, "RecipientPanel");
            this.RecipientPanel.Controls.Add(this.ASRecipientLastNameTextBox);
            this.RecipientPanel.Controls.Add(this.ASRecipientFirstNameTextBox);
            this.RecipientPanel.Controls.Add(this.label33);
            this.RecipientPanel.Controls.Add(this.ASRecipientMiddleNameTextBox);
            this.RecipientPanel.Controls.Add(this.label34);
            this.RecipientPanel.Controls.Add(this.label35);
            this.RecipientPanel.Controls.Add(this.label32);
            this.RecipientPanel.Name = "RecipientPanel";
            // 
            // ASRecipientLastNameTextBox
            // 
            resources.ApplyResources(this.ASRecipientLastNameTextBox, "ASRecipientLastNameTextBox");
            this.ASRecipientLastNameTextBox.Name = "ASRecipientLastNameTextBox";
            // 
            // ASRecipientFirstNameTextBox
            // 
            resources.ApplyResources(this.ASRecipientFirstNameTextBox, "ASRecipientFirstNameTextBox");
            this.ASRecipientFirstNameTextBox.Name = "ASRecipientFirstNameTextBox";
            // 
            // label33
            // 
            resources.ApplyResources(this.label33, "label33");
            this.label33.Name = "label33";
            // 
            // ASRecipientMiddleNameTextBox
            // 
            resources.ApplyResources(this.ASRecipientMiddleNameTextBox, "ASRecipientMiddleNameTextBox");
            this.ASRecipientMiddleNameTextBox.Name = "ASRecipientMiddleNameTextBox";
            // 
            // label34
            // 
            resources.ApplyResources(this.label34, "label34");
            this.label34.Name = "label34";
            // 
            // label35
            // 
            resources.ApplyResources(this.label35, "label35");
            this.label35.Name = "label35";
            // 
            // label32
            // 
            resources.ApplyResources(this.label32, "label32");
            this.label32.Name = "label32";
            // 
            // MessageTypePanel
            // 
            resources.ApplyResources(this.MessageTypePanel, "MessageTypePanel");
            this.MessageTypePanel.Controls.Add(this.ReceivedMessagesRadioButton);
            this.MessageTypePanel.Controls.Add(this.SentMessagesRadioButton);
            this.MessageTypePanel.Controls.Add(this.AllMessagesRadioButton);
            this.MessageTypePanel.Name = "MessageTypePanel";
            // 
            // ReceivedMessagesRadioButton
            // 
            resources.ApplyResources(this.ReceivedMessagesRadioButton, "ReceivedMessagesRadioButton");
            this.ReceivedMessagesRadioButton.Name = "ReceivedMessagesRadioButton";
            this.ReceivedMessagesRadioButton.UseVisualStyleBackColor = true;
            this.ReceivedMessagesRadioButton.CheckedChanged += new System.EventHandler(this.ReceivedMessagesRadioButton_CheckedChanged);
            // 
            // SentMessagesRadioButton
            // 
            resources.ApplyResources(this.SentMessagesRadioButton, "SentMessagesRadioButton");
            this.SentMessagesRadioButton.Name = "SentMessagesRadioButton";
            this.SentMessagesRadioButton.UseVisualStyleBackColor = true;
            this.SentMessagesRadioButton.CheckedChanged += new System.EventHandler(this.SentMessagesRadioButton_CheckedChanged);
            // 
            // AllMessagesRadioButton
            // 
            resources.ApplyResources(this.AllMessagesRadioButton, "AllMessagesRadioButton");
            this.AllMessagesRadioButton.Checked = true;
            this.AllMessagesRadioButton.Name = "AllMessagesRadioButton";
            this.AllMessagesRadioButton.TabStop = true;
            this.AllMessagesRadioButton.UseVisualStyleBackColor = true;
            this.AllMessagesRadioButton.CheckedChanged += new System.EventHandler(this.AllMessagesRadioButton_CheckedChanged);
            // 
            // ASSubjectTextBox
            // 
            resources.ApplyResources(this.ASSubjectTextBox, "ASSubjectTextBox");
            this.ASSubjectTextBox.Name = "ASSubjectTextBox";
            // 
            // label31
            // 
            resources.ApplyResources(this.label31, "label31");
            this.label31.Name = "label31";
            // 
            // label30
            // 
            resources.ApplyResources(this.label30, "label30");
            this.label30.Name = "label30";
            // 
            // label29
            // 
            resources.ApplyResources(this.label29, "label29");
            this.label29.Name = "label29";
            // 
            // ReplyLinkTabPage
            // 
            this.ReplyLinkTabPage.Controls.Add(this.GenerateNewReplyLinkButton);
            this.ReplyLinkTabPage.Controls.Add(this.CopyReplyLinkButton);
            this.ReplyLinkTabPage.Controls.Add(this.ReplyLinkTextBox);
            this.ReplyLinkTabPage.Controls.Add(this.label45);
            this.ReplyLinkTabPage.Controls.Add(this.RLSelectOfficeComboBox);
            this.ReplyLinkTabPage.Controls.Add(this.label46);
            resources.ApplyResources(this.ReplyLinkTabPage, "ReplyLinkTabPage");
            this.ReplyLinkTabPage.Name = "ReplyLinkTabPage";
            this.ReplyLinkTabPage.UseVisualStyleBackColor = true;
            // 
            // GenerateNewReplyLinkButton
            // 
            resources.ApplyResources(this.GenerateNewReplyLinkButton, "GenerateNewReplyLinkButton");
            this.GenerateNewReplyLinkButton.Name = "GenerateNewReplyLinkButton";
            this.GenerateNewReplyLinkButton.UseVisualStyleBackColor = true;
            this.GenerateNewReplyLinkButton.Click += new System.EventHandler(this.GenerateNewReplyLinkButton_Click);
            // 
            // CopyReplyLinkButton
            // 
            resources.ApplyResources(this.CopyReplyLinkButton, "CopyReplyLinkButton");
            this.CopyReplyLinkButton.Name = "CopyReplyLinkButton";
            this.CopyReplyLinkButton.UseVisualStyleBackColor = true;
            this.CopyReplyLinkButton.Click += new System.EventHandler(this.CopyReplyLinkButton_Click);
            // 
            // ReplyLinkTextBox
            // 
            resources.ApplyResources(this.ReplyLinkTextBox, "ReplyLinkTextBox");
            this.ReplyLinkTextBox.Name = "ReplyLinkTextBox";
            this.ReplyLinkTextBox.ReadOnly = true;
            // 
            // label45
            // 
            resources.ApplyResources(this.label45, "label45");
            this.label45.Name = "label45";
            // 
            // RLSelectOfficeComboBox
            // 
            resources.ApplyResources(this.RLSelectOfficeComboBox, "RLSelectOfficeComboBox");
            this.RLSelectOfficeComboBox.FormattingEnabled = true;
            this.RLSelectOfficeComboBox.Name = "RLSelectOfficeComboBox";
            this.RLSelectOfficeComboBox.SelectedIndexChanged += new System.EventHandler(this.RLSelectOfficeComboBox_SelectedIndexChanged);
            // 
            // label46
            // 
            resources.ApplyResources(this.label46, "label46");
            this.label46.Name = "label46";
            // 
            // LogoutButton
            // 
            resources.ApplyResources(this.LogoutButton, "LogoutButton");
            this.LogoutButton.Name = "LogoutButton";
            this.LogoutButton.UseVisualStyleBackColor = true;
            this.LogoutButton.Click += new System.EventHandler(this.LogoutButton_Click);
            // 
            // PushNotificationIcon
            // 
            this.PushNotificationIcon.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            resources.ApplyResources(this.PushNotificationIcon, "PushNotificationIcon");
            // 
            // SecureSend
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.LogoutButton);
            this.Controls.Add(this.tabControl);
            this.Name = "SecureSend";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SecureSend_FormClosing);
            this.Load += new System.EventHandler(this.SecureSend_Load);
            this.tabControl.ResumeLayout(false);
            this.SendMessageTabPage.ResumeLayout(false);
            this.SendMessageTabPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.FilesDataGridView)).EndInit();
            this.tabControl2.ResumeLayout(false);
            this.tabPageExistingRecipient.ResumeLayout(false);
            this.tabPageExistingRecipient.PerformLayout();
            this.tabPageNewRecipient.ResumeLayout(false);
            this.tabPageNewRecipient.PerformLayout();
            this.SentMessagesTabPage.ResumeLayout(false);
            this.SentMessagesTabPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SentMessagesDataGridView)).EndInit();
            this.ReceivedMessagesTabPage.ResumeLayout(false);
            this.ReceivedMessagesTabPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ReceivedMessagesDataGridView)).EndInit();
            this.ActivityLogTabPage.ResumeLayout(false);
            this.ActivityLogTabPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ActivityLogDataGridView)).EndInit();
            this.AdvancedSearchTabPage.ResumeLayout(false);
            this.AdvancedSearchTabPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.AdvancedSearchDataGridView)).EndInit();
            this.SenderPanel.ResumeLayout(false);
            this.SenderPanel.PerformLayout();
            this.RecipientPanel.ResumeLayout(false);
            this.RecipientPanel.PerformLayout();
            this.MessageTypePanel.ResumeLayout(false);
            this.MessageTypePanel.PerformLayout();
            this.ReplyLinkTabPage.ResumeLayout(false);
            this.ReplyLinkTabPage.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Container for components created with it, here PushNotificationIcon; disposed in
        /// Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Main tab strip, drawn by tabControl_DrawItem; its SelectedIndexChanged handler assigns
        /// AcceptButton for each tab.
        /// </summary>
        private System.Windows.Forms.TabControl tabControl;
        /// <summary>
        /// Send tab; most of its inputs are enabled or disabled as a group by
        /// SetSendMessageUserInputs.
        /// </summary>
        private System.Windows.Forms.TabPage SendMessageTabPage;
        private System.Windows.Forms.TabPage SentMessagesTabPage;
        private System.Windows.Forms.TabPage ReceivedMessagesTabPage;
        private System.Windows.Forms.TabPage ActivityLogTabPage;
        /// <summary>
        /// Target page of the advanced-search links on the sent and received tabs.
        /// </summary>
        private System.Windows.Forms.TabPage AdvancedSearchTabPage;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// Sender certificate box; its SelectedValue is the CertificateDetail used for every send
        /// and for the recent-recipient lookup.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBoxSendFrom;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox textBoxSendNote;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBoxSendSubject;
        private System.Windows.Forms.Label label3;
        /// <summary>
        /// Confirmation box; must equal textBoxSendPassword exactly before a send goes ahead.
        /// </summary>
        private System.Windows.Forms.TextBox textBoxSendConfirmPassword;
        private System.Windows.Forms.Label label8;
        /// <summary>
        /// Optional message password of at most 50 characters, enabled only while attachments are
        /// queued.
        /// </summary>
        private System.Windows.Forms.TextBox textBoxSendPassword;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Button buttonSendChooseFiles;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Button buttonSend;
        /// <summary>
        /// Recipient mode: the selected page's name decides between sending to a saved recipient
        /// and sending to a typed name and email.
        /// </summary>
        private System.Windows.Forms.TabControl tabControl2;
        private System.Windows.Forms.TabPage tabPageExistingRecipient;
        private System.Windows.Forms.LinkLabel linkLabel2;
        /// <summary>
        /// Bound to a list of RecipientComboBoxItem; index 0 is the placeholder with a null Value.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBoxSelectRecipient;
        /// <summary>
        /// Every recipient handler hides it, and the send does not read its value.
        /// </summary>
        private System.Windows.Forms.CheckBox ReplyLinkCheckbox;
        /// <summary>
        /// Bound to FileDetails; its row count decides whether the password inputs are enabled.
        /// </summary>
        private System.Windows.Forms.DataGridView FilesDataGridView;
        private System.Windows.Forms.Button RemoveAllButton;
        private System.Windows.Forms.TabPage tabPageNewRecipient;
        /// <summary>
        /// New recipient's name, trimmed when saved as a recent recipient.
        /// </summary>
        private System.Windows.Forms.TextBox textBoxSendRecipientName;
        private System.Windows.Forms.Label label11;
        /// <summary>
        /// New recipient's email, checked with IsValidEmail before sending and trimmed when saved.
        /// </summary>
        private System.Windows.Forms.TextBox textBoxSendRecipientEmail;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label14;
        /// <summary>
        /// End of the activity-log range; defaults to today at 23:59.
        /// </summary>
        private System.Windows.Forms.DateTimePicker ALToDateTimePicker;
        /// <summary>
        /// Start of the activity-log range; defaults to midnight 30 days before today.
        /// </summary>
        private System.Windows.Forms.DateTimePicker ALFromDateTimePicker;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label18;
        /// <summary>
        /// Name filter passed as it stands to the activity-log query.
        /// </summary>
        private System.Windows.Forms.TextBox ALNameTextBox;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label15;
        /// <summary>
        /// Office box for the activity log; a change re-evaluates the tab's inputs.
        /// </summary>
        private System.Windows.Forms.ComboBox ALOfficeDentistComboBox;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Button ALSearchButton;
        private System.Windows.Forms.Label label20;
        /// <summary>
        /// Bound on each search to a list of ActivityDetail objects.
        /// </summary>
        private System.Windows.Forms.DataGridView ActivityLogDataGridView;
        private System.Windows.Forms.TextBox SMSubjectTextBox;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.Label label21;
        /// <summary>
        /// Office box for the sent tab; its selected item is copied to the advanced-search box by
        /// the link label.
        /// </summary>
        private System.Windows.Forms.ComboBox SMSelectOfficeComboBox;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Label label24;
        /// <summary>
        /// Holds SearchMessageResult rows; deletions go through its BindingSource.
        /// </summary>
        private System.Windows.Forms.DataGridView SentMessagesDataGridView;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.DataGridView ReceivedMessagesDataGridView;
        private System.Windows.Forms.LinkLabel RMAdvancedSearchLinkLabel;
        private System.Windows.Forms.Button RMClearSearchButton;
        private System.Windows.Forms.TextBox RMSubjectTextBox;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.Button RMSearchButton;
        private System.Windows.Forms.Label label27;
        /// <summary>
        /// Office box for the received tab; a notification click selects the item that matches its
        /// provider and office.
        /// </summary>
        private System.Windows.Forms.ComboBox RMSelectOfficeComboBox;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.Label label29;
        /// <summary>
        /// Received only: runs just the received search and leaves only the sender names enabled.
        /// </summary>
        private System.Windows.Forms.RadioButton ReceivedMessagesRadioButton;
        /// <summary>
        /// Sent only: runs just the sent search and leaves only the recipient names enabled.
        /// </summary>
        private System.Windows.Forms.RadioButton SentMessagesRadioButton;
        /// <summary>
        /// Checked by default; runs both searches and merges their results.
        /// </summary>
        private System.Windows.Forms.RadioButton AllMessagesRadioButton;
        private System.Windows.Forms.Label label30;
        private System.Windows.Forms.TextBox ASSubjectTextBox;
        private System.Windows.Forms.Label label31;
        private System.Windows.Forms.Label label32;
        private System.Windows.Forms.TextBox ASRecipientLastNameTextBox;
        private System.Windows.Forms.TextBox ASRecipientFirstNameTextBox;
        private System.Windows.Forms.TextBox ASRecipientMiddleNameTextBox;
        private System.Windows.Forms.Label label35;
        private System.Windows.Forms.Label label34;
        private System.Windows.Forms.Label label33;
        /// <summary>
        /// Holds the three message-type radio buttons; disabled along with the rest of the tab when
        /// no token exists.
        /// </summary>
        private System.Windows.Forms.Panel MessageTypePanel;
        /// <summary>
        /// Recipient name filters, applied only to sent messages.
        /// </summary>
        private System.Windows.Forms.Panel RecipientPanel;
        /// <summary>
        /// Sender name filters, applied only to received messages.
        /// </summary>
        private System.Windows.Forms.Panel SenderPanel;
        private System.Windows.Forms.TextBox ASSenderLastNameTextBox;
        private System.Windows.Forms.TextBox ASSenderFirstNameTextBox;
        private System.Windows.Forms.Label label36;
        private System.Windows.Forms.TextBox ASSenderMiddleNameTextBox;
        private System.Windows.Forms.Label label37;
        private System.Windows.Forms.Label label38;
        private System.Windows.Forms.Label label39;
        private System.Windows.Forms.Label label42;
        private System.Windows.Forms.DateTimePicker ASToDateTimePicker;
        private System.Windows.Forms.DateTimePicker ASFromDateTimePicker;
        private System.Windows.Forms.Label label40;
        private System.Windows.Forms.Label label41;
        private System.Windows.Forms.Label label43;
        private System.Windows.Forms.DataGridView AdvancedSearchDataGridView;
        private System.Windows.Forms.Button ASClearSearchButton;
        private System.Windows.Forms.Button ASSearchButton;
        private System.Windows.Forms.Label label44;
        /// <summary>
        /// Office box for advanced search; also set by the links on the sent and received tabs.
        /// </summary>
        private System.Windows.Forms.ComboBox ASSelectOfficeComboBox;
        /// <summary>
        /// Removed from the tab strip on load, though its controls still exist and are updated.
        /// </summary>
        private System.Windows.Forms.TabPage ReplyLinkTabPage;
        private System.Windows.Forms.Label label45;
        private System.Windows.Forms.ComboBox RLSelectOfficeComboBox;
        private System.Windows.Forms.Label label46;
        /// <summary>
        /// Read-only; filled with the reply link and copied by CopyReplyLinkButton.
        /// </summary>
        private System.Windows.Forms.TextBox ReplyLinkTextBox;
        private System.Windows.Forms.Button CopyReplyLinkButton;
        private System.Windows.Forms.Button GenerateNewReplyLinkButton;
        /// <summary>
        /// The four Show and Hide buttons sit in two overlapping pairs, and z-order, not
        /// visibility, decides which one can be clicked.
        /// </summary>
        private System.Windows.Forms.Button ShowPasswordButton;
        private System.Windows.Forms.Button HideConfirmPasswordButton;
        private System.Windows.Forms.Button HidePasswordButton;
        private System.Windows.Forms.Button ShowConfirmPasswordButton;
        /// <summary>
        /// Result count labels, blank until the first search on their tab.
        /// </summary>
        private System.Windows.Forms.Label SMResultCountLabel;
        private System.Windows.Forms.Label RMResultCountLabel;
        private System.Windows.Forms.Label ALResultCountLabel;
        private System.Windows.Forms.Label ASResultCountLabel;
        /// <summary>
        /// Enabled only while a saved recipient, not the placeholder, is selected.
        /// </summary>
        private System.Windows.Forms.Button DeleteExistingRecipientButton;
        private System.Windows.Forms.DataGridViewTextBoxColumn FileNameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn FileSizeColumn;
        /// <summary>
        /// Link column named RemoveColumn; any link click in the files grid removes that row's
        /// file.
        /// </summary>
        private System.Windows.Forms.DataGridViewLinkColumn RemoveColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn RecipientColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn SubjectColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn SentDateColumn;
        /// <summary>
        /// Sent-tab link columns; their Name values are the strings
        /// SentMessagesDataGridView_CellContentClick compares.
        /// </summary>
        private System.Windows.Forms.DataGridViewLinkColumn SMViewColumn;
        private System.Windows.Forms.DataGridViewLinkColumn SMDownloadColumn;
        private System.Windows.Forms.DataGridViewLinkColumn SMDeleteColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn RMRecipientColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn RMSubjectColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn RMSentDateColumn;
        /// <summary>
        /// Received-tab link columns, matched by name in
        /// ReceivedMessagesDataGridView_CellContentClick.
        /// </summary>
        private System.Windows.Forms.DataGridViewLinkColumn RMViewColumn;
        private System.Windows.Forms.DataGridViewLinkColumn RMDownloadColumn;
        private System.Windows.Forms.DataGridViewLinkColumn RMDeleteColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn NameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ActivityColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn StatusColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn DateColumn;
        private System.Windows.Forms.LinkLabel SMAdvancedSearchLinkLabel;
        private System.Windows.Forms.Button SMClearSearchButton;
        private System.Windows.Forms.Button SMSearchButton;
        private System.Windows.Forms.DataGridViewTextBoxColumn ASRecipientColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ASSubjectColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ASSentDateColumn;
        /// <summary>
        /// Shows the MessageType property of each merged advanced-search result, telling sent and
        /// received rows apart.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn ASMessageTypeColumn;
        /// <summary>
        /// Advanced-search link columns, matched by name in
        /// AdvancedSearchDataGridView_CellContentClick.
        /// </summary>
        private System.Windows.Forms.DataGridViewLinkColumn ASViewColumn;
        private System.Windows.Forms.DataGridViewLinkColumn ASDownloadColumn;
        private System.Windows.Forms.DataGridViewLinkColumn ASDeleteColumn;
        /// <summary>
        /// Logs out through the same path that the session timer uses.
        /// </summary>
        private System.Windows.Forms.Button LogoutButton;
        /// <summary>
        /// Its resource entries supply the icon settings copied onto each balloon icon that
        /// CheckNotifications creates.
        /// </summary>
        private System.Windows.Forms.NotifyIcon PushNotificationIcon;
    }
}
