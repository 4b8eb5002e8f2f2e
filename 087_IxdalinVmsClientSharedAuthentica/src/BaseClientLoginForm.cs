using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using Ixdalin.Controls.EventItemBasedComboBox;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.HostApplication.Api.Support;
using Ixdalin.HostApplication.Gui;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Client.Shared.Authentication.Resources;
using log4net;

namespace Ixdalin.Vms.Client.Shared.Authentication
{
    public partial class BaseClientLoginForm : BaseClientLoginFormBase, IAuthenticationDataProvider, IAuthDataProviderStatus
    {
        #region Fields

        private readonly ILog logger = LogManager.GetLogger(typeof (BaseClientLoginForm));
        private AuthenticationData authenticationData;
        private Label labelUser;
        private Label labelPassword;
        private Guid fourEyesPairGroupGuid = Guid.Empty;
        private Guid firstUserGroupId = Guid.Empty;

        private UpdateTimer uiUpdateTimer;
        /// <summary>
        /// Milliseconds between server reachability checks, one per second.
        /// </summary>
        private const int ServerAliveCheckInterval = 1000;
        protected TextBox user;
        protected TextBox password;
        protected IServerStateMonitor serverStateMonitor;
        private readonly IProgressIncrementer progressIncrementer;

        #endregion

        #region Constructors and Destructor

        /// <summary>
        /// Wraps the Windows Forms timer so its tick runs on the UI thread and can update the
        /// status safely.
        /// </summary>
        private sealed class UpdateTimer
        {
            private readonly Timer uiUpdateTimer;

            internal UpdateTimer(EventHandler eventHandler, int checkInterval)
            {
                uiUpdateTimer = new Timer
                {
                    Interval = checkInterval,
                };
                uiUpdateTimer.Tick += eventHandler;
            }

            internal void Start()
            {
                uiUpdateTimer.Start();
            }

            internal void Stop()
            {
                uiUpdateTimer.Stop();
            }
        }

        public BaseClientLoginForm()
        {
            InitializeComponent();
        }

        /// <summary>
        ///  Initializes a new instance of the <see cref="BaseClientLoginForm"/> class.
        /// </summary>
        /// <param name="applicationName">
        /// The application name.
        /// </param>
        /// <param name="backgroundImage">
        /// The background image.
        /// </param>
        /// <param name="applicationImage">
        /// The application image.
        /// </param>
        /// <param name="applicationIcon">
        /// The application icon.
        /// </param>
        /// <param name="serverStateMonitor">
        /// The server state monitor
        /// </param>
        /// <param name="progressIncrementer">
        /// The progess incrementer for server config download
        /// </param>
        /// <exception cref="ArgumentException">Application name must be a valid string</exception>
        protected BaseClientLoginForm(string applicationName, Image backgroundImage, Image applicationImage, Icon applicationIcon, IServerStateMonitor serverStateMonitor, IProgressIncrementer progressIncrementer)
            : this(applicationName, backgroundImage, applicationImage, applicationIcon, UserLoginData.GetUser(), string.Empty, serverStateMonitor, progressIncrementer)
        {
        }

        /// <summary>
        ///  Initializes a new instance of the <see cref="BaseClientLoginForm"/> class.
        /// </summary>
        /// <param name="applicationName">
        /// The application name.
        /// </param>
        /// <param name="backgroundImage">
        /// The background image.
        /// </param>
        /// <param name="applicationImage">
        /// The application image.
        /// </param>
        /// <param name="applicationIcon">
        /// The application icon.
        /// </param>
        /// <param name="userName">
        /// Default for User Name for ConfigClient Login
        /// </param>
        /// <param name="password">
        /// Default for Password for ConfigClient Login
        /// </param>
        /// <param name="serverStateMonitor">
        /// The server state monitor
        /// </param>
        /// <param name="progressIncrementer">
        /// The progess incrementer for server config download
        /// </param>
        /// <exception cref="ArgumentException">Application name must be a valid string</exception>
        /// <exception cref="ArgumentNullException">
        /// UserName must be not null
        /// or
        /// Password must be not null
        /// or
        /// ServerStateMonitor must not be null
        /// </exception>
        protected BaseClientLoginForm(string applicationName, Image backgroundImage, Image applicationImage, Icon applicationIcon, string userName, string password, IServerStateMonitor serverStateMonitor, IProgressIncrementer progressIncrementer)
            : base(applicationName, backgroundImage, applicationImage, applicationIcon)
        {
            // The checks run before the base form is built up further, so a bad argument stops
            // creation before any controls exist.
            if (userName == null)
            {
                throw new ArgumentNullException("userName", "User name must be not null");
            }
            if (password == null)
            {
                throw new ArgumentNullException("password", "Password must be not null");
            }
            if (serverStateMonitor == null)
            {
                throw new ArgumentNullException("serverStateMonitor", "ServerStateMonitor must not be null");
            }
            if (string.IsNullOrEmpty(applicationName))
            {
                throw new ArgumentException("Application name must be a valid string");
            }
            
            this.serverStateMonitor = serverStateMonitor;
            // progressIncrementer is not null-checked, yet a click on OK subscribes to it.
            this.progressIncrementer = progressIncrementer;

            // Must run before the text boxes and labels below are touched, because it creates
            // them.
            InitializeComponent();

            this.user.Text = userName;
            this.password.Text = password;

            login.Font = SettingFontForm.NormalFont;
            labelUser.Font = SettingFontForm.NormalFont;
            labelPassword.Font = SettingFontForm.NormalFont;
        }

        #endregion

        #region Properties
        
        bool IAuthenticationDataProvider.CollectAuthenticationData()
        {
            return ShowDialog() == DialogResult.OK;
        }

        bool IAuthenticationDataProvider.StoreAuthenticationData()
        {
            return StoreAuthenticationData();
        }

        AuthenticationData IAuthenticationDataProvider.AuthenticationData
        {
            get
            {
                // Data set through SetFinalAuthenticationData takes precedence; otherwise a single
                // credential is built each time from the current text boxes.
                var data = authenticationData;
                if (data == null)
                {
                    data = new AuthenticationData();
                    data.Add(new NetworkCredential(user.Text, password.Text));
                }

                return data;
            }
        }

        Guid IAuthenticationDataProvider.FirstUserGroupId
        {
            get
            {
                return firstUserGroupId;
            }
            set
            {
                firstUserGroupId = value;
            }
        }

        Guid IAuthenticationDataProvider.FourEyesPairGroupGuid
        {
            get 
            { 
                return fourEyesPairGroupGuid; 
            }
            set 
            { 
                fourEyesPairGroupGuid = value; 
            }
        }

        #endregion

        #region Events

        public event EventHandler<CancelEventArgs> AuthenticationDataAvailable;

        #endregion

        #region Methods
        
        private void OnIncrementProgress(object sender, ProgressEventArgs args)
        {
            // Unsubscribes once the download reaches 100 percent, so later downloads do not update
            // a form that has been closed.
            if (Equals(args.Percentage, 100.0d))
            {
                ((IProgressIncrementer)sender).IncrementProgress -= OnIncrementProgress;
            }

            statusTextTop = string.Format(Resources.Resources.DownloadingConfigurationOfServer,
                args.ServerName);
            // The "###" format shows no digits for 0, so a zero percentage appears as "()" with
            // only the percent sign.
            statusTextBottom = string.Format("{0} ({1:###}%)",
                args.ServerName,
                args.Percentage);
            statusImageTop = null;
            statusImageBottom = null;
            UpdateStatus();

            // Pumps messages so the new status is painted while the download runs inside the OK
            // handler.
            System.Windows.Forms.Application.DoEvents();
        }

        public void SetFinalAuthenticationData(AuthenticationData final)
        {
            authenticationData = final;
        }

        protected virtual void GetAuthenticationDataFromUi()
        {
        }

        protected virtual bool StoreAuthenticationData()
        {
            UserLoginData.SetUser(user.Text);
            return true;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Skipped in the designer, where the monitor and timer must not run.
            if (!DesignMode)
            {
                btnOK.Click += OnOkButtonClick;

                // Monitoring starts together with the timer that polls it; both are stopped on OK
                // and on closing.
                serverStateMonitor.StartMonitoring();

                uiUpdateTimer = new UpdateTimer(OnUiUpdateTimerTick, ServerAliveCheckInterval);
                uiUpdateTimer.Start();
            }
        }

        private void OnOkButtonClick(object sender, EventArgs e)
        {
            GetAuthenticationDataFromUi();

            // Copied to a local so the null check and the call use the same handler list. With no
            // subscriber the dialog closes with OK.
            EventHandler<CancelEventArgs> localEvent = AuthenticationDataAvailable;
            if (localEvent == null)
            {
                DialogResult = DialogResult.OK;
                return;
            }

            var cancelEventArgs = new CancelEventArgs();
            var oldCursor = Cursor;
            Cursor = Cursors.WaitCursor;
            try
            {
                // Polling stops while authentication runs, so the reachability message does not
                // overwrite the progress and result text.
                uiUpdateTimer.Stop();
                serverStateMonitor.StopMonitoring();

                // Subscribes on every click. A cancelled attempt that never reaches 100 percent
                // keeps its handler, so a later attempt adds another.
                progressIncrementer.IncrementProgress += OnIncrementProgress;
                
                localEvent(this, cancelEventArgs);
                
                if (cancelEventArgs.Cancel)
                {
                    // Keeps the dialog open after a cancelled attempt and resumes polling so the
                    // user can try again.
                    DialogResult = DialogResult.None;
                    ResetLogin();
                    uiUpdateTimer.Start();
                    serverStateMonitor.StartMonitoring();
                }
                else
                {
                    DialogResult = DialogResult.OK;
                }
            }
            finally
            {
                // The cursor is restored even if a handler throws; the timer and monitor are not
                // restarted in that case.
                Cursor = oldCursor;
            }
        }

        private void OnUiUpdateTimerTick(object sender, EventArgs e)
        {
            // true means the server is reachable, which clears the top status.
            var topStatusChange = serverStateMonitor.IsAlive;

            if (topStatusChange)
            {
                SetTopStatus(null, null);
            }
            else
            {
                SetTopStatus(Resources.Resources.TopStatusText_ServerOffline, AuthenticationStatusToDataProvider.GetServerNotOnlineImage());
            }

            // Only changes are logged; lastStatus is updated only while debug logging is on.
            if (logger.IsDebugEnabled && topStatusChange != lastStatus)
            {
                logger.DebugFormat("Connection status for login screen changed from {0} to {1}", lastStatus, topStatusChange);
                lastStatus = topStatusChange;
            }
        }

        /// <summary>
        /// uiUpdateTimer is null if the form closes before OnLoad has run.
        /// </summary>
        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            serverStateMonitor.StopMonitoring();
            uiUpdateTimer.Stop();
        }

        private void ResetLogin()
        {
            password.Text = string.Empty;
            user.SelectAll();
            user.Focus();
        }

        protected static bool SetNewIpAddressFromDialog(
            IEventGuiList egl,
            IWin32Window owner,
            int maxEntires,
            int position,
            int positionOfNewItem)
        {
            return SetNewIpAddress(new EventItemEntry(NewEntryProviderFactory.GetNewIpConnectionEntryProvider().GetNewEntry(owner)), egl, maxEntires, position, positionOfNewItem);
        }

        /// <summary>
        /// Gets the separated entries.
        /// </summary>
        /// <param name="onsiteConnections">The onsite connections.</param>
        protected List<string> GetSeparatedEntries(EventItemBasedComboBox onsiteConnections)
        {
            var separatedEntries = new List<string>();
            foreach (EventItemEntry eventItemEntry in onsiteConnections.GetNetEntries())
            {
                separatedEntries.Add(eventItemEntry.GetSeparatedEntry());
            }

            return separatedEntries;
        }

        /// <summary>
        /// Adds a new entry at insertPosition and removes an older copy found after
        /// positionOfNewItem; without such a copy, the entry at insertPosition is dropped when the
        /// list is full. Returns false and changes nothing for the empty entry.
        /// </summary>
        protected static bool SetNewIpAddress(EventItemEntry newEntry, IEventGuiList egl, int maxEntires, int insertPosition, int positionOfNewItem)
        {
            if (!EventItemEntry.Empty.Equals(newEntry))
            {
                // The index is looked up before any removal, so it refers to the list as passed
                // in. With maxEntires 5 and a full list, a copy found at index 3 is removed and
                // the new entry goes in at 0.
                int pos = egl.GetEntries().IndexOf(newEntry);
                // Copies at or before positionOfNewItem are kept, so the same entry can then
                // appear twice.
                if (pos > positionOfNewItem)
                {
                    egl.Remove(pos);
                }
                // Without a removed copy, the entry at insertPosition is removed to make room, so
                // the list stays at maxEntires entries.
                else if (egl.GetEntries().Count >= maxEntires)
                {
                    egl.Remove(insertPosition);
                }

                egl.Insert(insertPosition, newEntry);

                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Appends all entries in order, then appends the current entry at the end if it is not
        /// already among them.
        /// </summary>
        protected static void SetupEventGuiList(IList<EventItemEntry> entries, EventItemEntry current, IEventGuiList targetList)
        {
            foreach (EventItemEntry entry in entries)
            {
                targetList.Append(entry);
            }

            if (!entries.Contains(current))
            {
                targetList.Append(current);
            }
        }

        #endregion
    }
}
