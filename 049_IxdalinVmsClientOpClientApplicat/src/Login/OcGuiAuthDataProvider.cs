/*
 * A login dialog that collects a user name and password, or the option to use the Windows session,
 * and passes them to an authentifier. It also lets the user pick the onsite server connection.
 * Logon stores the authentifier and shows the dialog modally. HandleOkPressed then authenticates
 * and decides whether the dialog may close, and a successful non-four-eyes login saves the user
 * and connection list. While the dialog is open, a one-second timer polls a server state monitor
 * and shows an offline notice when the server does not answer. Changing the selected connection
 * stops the monitor, switches the IP connection, raises OnSiteConnectionChanged and then starts
 * whichever monitor the field holds.
 */
using Ixdalin.Controls.EventItemBasedComboBox;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.Api.Support;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.HostApplication.Gui;
using Ixdalin.Vms.Client.Shared.Authentication;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Frontend.OpClient.Remoting;
using Infragistics.Win.UltraWinEditors;
using log4net;
using Appearance = Ixdalin.HostApplication.Api.Appearance;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using Ixdalin.Configuration;

namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport.Login
{
    public class OcGuiAuthDataProvider : BaseGuiAuthDataProvider, IOcAuthenticationDataProvider, IAuthDataProviderStatus
    {
        #region Fields

        /// <summary>
        /// Interval of the status timer started in OnLoad, in milliseconds, so the server state is
        /// shown again each second.
        /// </summary>
        private const int ServerAliveCheckInterval = 1000;
        /// <summary>
        /// Upper bound passed to SetConnectionList, so at most five connections are handed over for
        /// storage.
        /// </summary>
        private const int MaxNumberOfItemsToRemember = 5;
        /// <summary>
        /// The "new IP address" and "browse" action entries are inserted at these two indexes,
        /// ahead of the connection entries.
        /// </summary>
        private const int EventGuiListFirstPosition = 0;
        private const int EventGuiListSecondPosition = 1;
        /// <summary>
        /// New connections go in right after the two action entries, at index 2. SelectionOfNewItem
        /// is passed as SetNewIpAddress's duplicate threshold.
        /// </summary>
        private const int PositionOfNewItem = 2;
        private const int SelectionOfNewItem = 2;

        private readonly EntryProvider entryProvider;
        private readonly IProgressIncrementer progressIncrementer;
        /// <summary>
        /// Starts as ConnectionError. Logon returns it unchanged if the dialog closes before any
        /// successful OK.
        /// </summary>
        private AuthenticationResult logonResult;
        private Timer uiUpdateTimer;
        private IOcAuthentifier authentifier;
        private IServerStateMonitor serverStateMonitor;
        /// <summary>
        /// Last server state that was logged. It is only updated inside the debug branch of
        /// OnUiUpdateTimerTick.
        /// </summary>
        private bool lastStatus;
        private bool isFourEyes;
        /// <summary>
        /// Set by Logon when the first login reported FourAeyesOptional. It lets UpdateOkButton
        /// enable OK with an empty user name.
        /// </summary>
        private bool isFourEyesOptional;
        /// <summary>
        /// Cleared the first time Logon runs in four-eyes mode, so the user and password fields are
        /// emptied only once for this instance.
        /// </summary>
        private bool isFirstApperanceForFourEyes = true;

        // Combobox handling
        private Guid actionItemIdNewConnection;
        /// <summary>
        /// Ids returned when the two action entries are inserted. GetNewIpAddress compares
        /// CommandId with them to tell the two commands apart.
        /// </summary>
        private Guid actionItemIdBrowseConnection;
        /// <summary>
        /// Limit for SetNewIpAddress, set in OnLoad to the entry count after setup plus one.
        /// </summary>
        private int maxNumberConnectionItems;
        /// <summary>
        /// Designer positions captured once in the constructor. SetControlsEnabling always computes
        /// new positions from these, so repeated calls never add up the shift.
        /// </summary>
        private readonly Point connectionComboBoxLocationByResource;
        private readonly Point connectionLabelLocationByResource;
        /// <summary>
        /// Upward shift applied when the Windows-session checkbox is hidden. For example, a combo
        /// box at Y 100 and a checkbox at Y 70 give 100 - 70 - 16 = 14.
        /// </summary>
        private readonly int connectionComboBoxNoSslVerticalMove;
        private static readonly ILog Logger = LogManager.GetLogger(typeof(OcGuiAuthDataProvider));
        #endregion Fields

        #region Constructors

        /// <summary>
        /// This constructor is used for designer usage only
        /// </summary>
        public OcGuiAuthDataProvider()
        {
            // Designer constructor: it only builds the controls, with no monitor, entry provider
            // or font setup.
            InitializeComponent();
            cbxOnsiteConnections.ShowOverflowIndicator = true;
        }

        public OcGuiAuthDataProvider(
            IGuiApplication guiApplication,
            AuthApplicationType applicationType,
            IProgressIncrementer progressIncrementer,
            ICentralServerManager centralServerManager,
            Action cancelAction,
            string reasonText,
            string defaultUserName,
            bool useWindowsSessionCredentials)
            : base(guiApplication, applicationType, centralServerManager, cancelAction)
        {
            // Must run before Init, which throws if btnOK is still null, and before the resource
            // locations are read below.
            InitializeComponent();
            cbxOnsiteConnections.ShowOverflowIndicator = true;
         
            this.progressIncrementer = progressIncrementer;
            // The verifier depends on whether the main server uses SSH, as decided in
            // CreateServerConnectionVerifier.
            serverStateMonitor = new ServerStateMonitor(CreateServerConnectionVerifier(centralServerManager));
            Init();
            // Read here, before SetControlsEnabling at the end of the constructor moves these
            // controls.
            connectionComboBoxLocationByResource = cbxOnsiteConnections.Location;
            connectionLabelLocationByResource = labelConnection.Location;
            var passwordRadioButtonLocation = chkUseWindowsSessionCredentials.Location;
            connectionComboBoxNoSslVerticalMove = connectionComboBoxLocationByResource.Y - passwordRadioButtonLocation.Y - 16;

            // A local account cannot use Windows-session login, so the requested setting is
            // overridden and only logged.
            if (IsCurrentUserLocalUser)
            {
                useWindowsSessionCredentials = false;
                Logger.Info("'UseWindowsSessionsCredentials' disabled, because current user is a local user. This is not supported.");
            }

            chkUseWindowsSessionCredentials.Checked = useWindowsSessionCredentials;
            // With Windows-session login the user field keeps whatever it had and ignores
            // defaultUserName.
            if (!useWindowsSessionCredentials)
            {
                txtUser.Text = defaultUserName;
                txtPassword.Text = string.Empty;
            }
            this.progressIncrementer = progressIncrementer;
            entryProvider = new EntryProvider(this, applicationType);

            // Just assign the new items to force update
            if (!DesignMode)
            {
                IEnumerable<EventItemEntry> items = cbxOnsiteConnections.Entries;
                cbxOnsiteConnections.Entries = items;
            }

            // The top status is cleared until the first timer tick reports the server state.
            logonResult = AuthenticationResult.ConnectionError;
            SetTopStatus(null, null);

            // A non-empty reason text is shown in the bottom status with the application-restarted
            // image.
            if (!String.IsNullOrEmpty(reasonText))
            {
                SetBottomStatus(reasonText, AuthenticationStatusToDataProvider.GetApplicationRestartedImage());
            }

            // Applies the checkbox state and layout set above and decides whether OK is enabled.
            SetControlsEnabling();
        }

        #endregion Constructors

        #region Properties

        private bool IsCurrentUserLocalUser
        {
            get
            {
                // For a local account Windows reports the machine name as the domain name, so a
                // case-insensitive match marks the user as local.
                return string.Equals(Environment.UserDomainName, Environment.MachineName, StringComparison.OrdinalIgnoreCase);
            }
        }

        public ServerStateMonitor ServerStateMonitor
        {
            // Stops the current monitor if it is running but does not start the new one.
            // OnEventGuiListItemSelected starts whatever monitor the field holds after raising
            // OnSiteConnectionChanged.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value", "ServerStateMonitor must not be null");
                }

                if (serverStateMonitor.IsMonitoring)
                {
                    serverStateMonitor.StopMonitoring();
                }

                serverStateMonitor = value;
            }
        }

        #endregion Properties

        #region Methods

        public void StoreAuthenticationData()
        {
            // With Windows-session login an empty user name is stored, so no name is prefilled
            // next time.
            UserLoginData.SetUseWindowsSession(chkUseWindowsSessionCredentials.Checked);
            UserLoginData.SetUser(chkUseWindowsSessionCredentials.Checked ? string.Empty : txtUser.Text);
            ConnectionLoginData.OnsiteConnectionLoginData.SetConnection(cbxOnsiteConnections.SelectedItem);
            ConnectionLoginData.OnsiteConnectionLoginData.SetConnectionList(cbxOnsiteConnections.GetNetEntries(), MaxNumberOfItemsToRemember);
        }

        #region OnLoad

        protected override void OnLoad(EventArgs e)
        {
            // In design or test mode none of the list setup, monitoring or timer is done.
            if (DesignMode || TestMode)
            {
                base.OnLoad(e);
                return;
            }

            // The entry is not selectable in the list. Thats why we have to restore it seperately. Before any
            // connection was stored (first start) it is the main server the application connects to.
            var lastUsedOnsiteConnection = ConnectionLoginData.OnsiteConnectionLoginData.GetConnection();
            if (EventItemEntry.Empty.Equals(lastUsedOnsiteConnection))
            {
                // EventItemEntry.Empty means nothing was stored yet, so the main server's name is
                // used as the current entry.
                lastUsedOnsiteConnection = new EventItemEntry(centralServerManager.MainServerName);
            }

            // Applies the restored entry's AdditionalData as the IP connection before monitoring
            // starts.
            ConfigurationMode.SetIpConnection(lastUsedOnsiteConnection.AdditionalData);

            var eventGuiList = cbxOnsiteConnections;
            actionItemIdNewConnection = eventGuiList.InsertEventEntry(EventGuiListFirstPosition, new EventItemEntry(Resources.NewIpAddressEventItem));
            actionItemIdBrowseConnection = eventGuiList.InsertEventEntry(EventGuiListSecondPosition, new EventItemEntry(Resources.BrowseOffsiteFileEventItem));

            // Stored connections are appended after the two action entries, and the current one is
            // added only if the stored list lacks it.
            SetupEventGuiList(new List<EventItemEntry>(ConnectionLoginData.OnsiteConnectionLoginData.GetConnectionList()), lastUsedOnsiteConnection, eventGuiList);
            maxNumberConnectionItems = eventGuiList.GetEntries().Count + 1;

            // Handlers are attached only after the initial Update and Select, so this setup
            // selection never reaches the handlers.
            eventGuiList.Update();
            eventGuiList.Select(lastUsedOnsiteConnection);

            eventGuiList.NetItemSelected += OnEventGuiListItemSelected;
            eventGuiList.RaiseEvent += GetNewIpAddress;
            eventGuiList.EventRaised += GetNewIpAddressExecuted;

            // This call enforces applying appearance.
            base.OnLoad(e);

            // Monitoring begins only after base.OnLoad has applied the appearance. The timer then
            // polls the monitor each second.
            serverStateMonitor.StartMonitoring();

            uiUpdateTimer = new Timer { Interval = ServerAliveCheckInterval };
            uiUpdateTimer.Tick += OnUiUpdateTimerTick;
            uiUpdateTimer.Start();
        }

        #endregion OnLoad

        #region OnAppearanceChanged

        protected override void OnAppearanceChanged(Appearance appearance)
        {
            // Appearance changes skip any base handling and are applied straight to this dialog.
            CustomizeAppearance(appearance);
        }

        #endregion OnAppearanceChanged

        #region CustomizeAppearance

        private void CustomizeAppearance(Appearance appearance)
        {
            // Use the specific customization functionalities to control the appearance of the dialog.
            appearance.ApplyTo(this);
        }

        #endregion CustomizeAppearance

        private void OnEventGuiListItemSelected(object sender, EventGuiListNetItemSelectedEventArgs e)
        {
            string newRemoteIp = e.Content.AdditionalData;

            // Logged before and after the switch, together with whether an OnSiteConnectionChanged
            // subscriber replaced the monitor through the ServerStateMonitor setter.
            bool is_serverStateMonitor_monitoring = serverStateMonitor.IsMonitoring;
            Logger.InfoFormat("newRemoteIp={0} monitoringActive={1}", newRemoteIp, is_serverStateMonitor_monitoring);

            // The old connection is no longer checked while the IP connection is switched.
            serverStateMonitor.StopMonitoring();

            var oldServerStateMonitor = serverStateMonitor;

            ConfigurationMode.SetIpConnection(newRemoteIp);
            OnSiteConnectionChanged?.Invoke(this, new EventArgs());

            // Starts the monitor now held in the field, which may be a new one set by a subscriber
            // of OnSiteConnectionChanged.
            serverStateMonitor.StartMonitoring();

            is_serverStateMonitor_monitoring = serverStateMonitor.IsMonitoring;

            Logger.DebugFormat("newRemoteIp={0} monitoringActive={1} ServerStateMonitor was exchanged={2}",
                newRemoteIp, is_serverStateMonitor_monitoring, !ReferenceEquals(oldServerStateMonitor, serverStateMonitor));
        }

        /// <summary>
        /// Handles the two action entries. A non-empty result is inserted with SetNewIpAddress and
        /// marks the command as succeeded. A null or empty result, or a failed insert, leaves
        /// CommandSucceeded false and returns focus to the combo box.
        /// </summary>
        private void GetNewIpAddress(object sender, EventGuiListEventArgs e)
        {
            if (e.CommandId == actionItemIdNewConnection)
            {
                // The "new" path inserts into the sender list, while the "browse" path below
                // inserts into cbxOnsiteConnections directly.
                var newEntry = entryProvider.GetNewServerEntry();
                if (newEntry != null && !newEntry.Equals(EventItemEntry.Empty))
                {
                    if (SetNewIpAddress(newEntry, (IEventGuiList)sender, maxNumberConnectionItems, PositionOfNewItem, SelectionOfNewItem))
                    {
                        e.CommandSucceeded = true;
                    }
                    else
                    {
                        cbxOnsiteConnections.Focus();
                    }
                }
                else
                {
                    cbxOnsiteConnections.Focus();
                }
            }
            else if (e.CommandId == actionItemIdBrowseConnection)
            {
                EventItemEntry selectedItem = entryProvider.GetSelectedServerEntry();
                if (selectedItem != null && !selectedItem.Equals(EventItemEntry.Empty))
                {
                    if (SetNewIpAddress(selectedItem, cbxOnsiteConnections, maxNumberConnectionItems, PositionOfNewItem, SelectionOfNewItem))
                    {
                        e.CommandSucceeded = true;
                    }
                    else
                    {
                        cbxOnsiteConnections.Focus();
                    }
                }
                else
                {
                    cbxOnsiteConnections.Focus();
                }
            }
        }

        /// <summary>
        /// Runs after the command. On success it selects the inserted entry at index 2 and keeps
        /// that selection instead of restoring the previous one.
        /// </summary>
        private void GetNewIpAddressExecuted(object sender, EventGuiListEventArgs e)
        {
            if (e.CommandId == actionItemIdNewConnection || e.CommandId == actionItemIdBrowseConnection)
            {
                if (e.CommandSucceeded && sender is IEventGuiList)
                {
                    var eventGuiList = (IEventGuiList)sender;
                    // The selection handler is detached around Select, so selecting the new entry
                    // here does not switch the IP connection or restart the monitor.
                    eventGuiList.NetItemSelected -= OnEventGuiListItemSelected;
                    eventGuiList.Update();
                    eventGuiList.Select(PositionOfNewItem);
                    e.DoRestorePreviousSelection = false;
                    eventGuiList.NetItemSelected += OnEventGuiListItemSelected;
                }
            }
        }

        protected static bool SetNewIpAddressFromDialog(IEventGuiList egl, IWin32Window owner, int maxEntires, int position, int positionOfNewItem)
        {
            // Wraps the string returned by the dialog in an EventItemEntry and inserts it with the
            // same rules as SetNewIpAddress.
            return SetNewIpAddress(new EventItemEntry(NewEntryProviderFactory.GetNewIpConnectionEntryProvider().GetNewEntry(owner)), egl, maxEntires, position, positionOfNewItem);
        }

        protected List<string> GetSeparatedEntries(EventItemBasedComboBox onsiteConnectionsParam)
        {
            List<string> separatedEntries = new List<string>();
            // One separated string per net entry, in list order, with the action entries left out.
            foreach (EventItemEntry entry in onsiteConnectionsParam.GetNetEntries())
            {
                separatedEntries.Add(entry.GetSeparatedEntry());
            }

            return separatedEntries;
        }

        /// <summary>
        /// Returns false only for an Empty entry. Otherwise it removes a duplicate or an entry over
        /// the limit and inserts at insertPosition.
        /// </summary>
        protected static bool SetNewIpAddress(EventItemEntry newEntry, IEventGuiList egl, int maxEntires, int insertPosition, int positionOfNewItem)
        {
            if (!EventItemEntry.Empty.Equals(newEntry))
            {
                // A copy after positionOfNewItem is removed so the entry is listed only once.
                int currentPosition = egl.GetEntries().IndexOf(newEntry);
                // IndexOf gives -1 when there is no copy, so that case and a copy at or before
                // positionOfNewItem both go on to the limit check.
                if (currentPosition > positionOfNewItem)
                {
                    egl.Remove(currentPosition);
                }
                // Without a removed copy, at the limit the entry at insertPosition is removed, so
                // inserting keeps the count unchanged. For example, 8 entries with limit 8 give 7
                // after removal and 8 after insert.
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
        /// Appends the entries in their given order. For example, stored [A, B] with current C
        /// gives A, B, C, while current B gives A, B, with no second B.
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

        /// <summary>
        /// Reset username/password.
        /// </summary>
        private void ResetLogin()
        {
            // Clears the password and selects the user text, so typing replaces it.
            txtPassword.Text = string.Empty;
            txtUser.SelectAll();
            txtUser.Focus();
        }

        #region HandleOkPressed

        protected override DialogResult HandleOkPressed()
        {
            // Stops polling during authentication so the timer does not overwrite the progress
            // shown by OnIncrementProgress.
            uiUpdateTimer.Stop();

            serverStateMonitor.StopMonitoring();

            if (chkUseWindowsSessionCredentials.Checked)
            {
                // The user field is cleared so Windows-session login leaves no typed name behind.
                txtUser.Text = string.Empty;
            }

            // OnIncrementProgress removes itself from the event once 100 percent is reported.
            progressIncrementer.IncrementProgress += OnIncrementProgress;

            try
            {
                logonResult = DoAuthenticate();
            }
            catch (OperationCanceledException)
            {
                // A cancelled authentication returns right away, without the timer and monitor
                // restart done further down.
                return DialogResult.Cancel;
            }

            // Status is updated from the result before deciding whether the dialog closes.
            AuthenticationStatusToDataProvider.SetStatus(this, logonResult);

            if (CanCloseDialog())
            {
                // In a four-eyes logon the second user's data is not stored, so the saved login
                // keeps the first user's data.
                if (!isFourEyes)
                {
                    StoreAuthenticationData();
                }

                txtUser.Focus();

                ResetLogin();
                return DialogResult.OK;
            }

            // Failed attempt: the fields are reset and polling resumes, and None is returned
            // rather than OK or Cancel.
            ResetLogin();
            uiUpdateTimer.Start();

            serverStateMonitor.StartMonitoring();

            return DialogResult.None;
        }

        private AuthenticationResult DoAuthenticate()
        {
            AuthenticationData authenticationData;

            // The credential list gets one NetworkCredential from the typed name and password, or
            // a Windows-session flag instead.
            if (!chkUseWindowsSessionCredentials.Checked)
            {
                authenticationData = new AuthenticationData
                {
                    new NetworkCredential(txtUser.Text, txtPassword.Text)
                };
            }
            else
            {
                authenticationData = new AuthenticationData(true);
            }

            var result = authentifier.Authenticate(authenticationData, isFourEyes);

            // With Windows-session login these two results become FallbackAfterFallback. That
            // value is not accepted by CanCloseDialog, so the dialog stays open. For example,
            // DomainUserAndRuleViolation with the box unchecked closes the dialog, but with it
            // checked it does not.
            if (authenticationData.UseWindowsSessionCredentials)
            {
                if (result == AuthenticationResult.FourAeyesOptional
                    || result == AuthenticationResult.DomainUserAndRuleViolation)
                {
                    return AuthenticationResult.FallbackAfterFallback;
                }
            }

            return result;
        }

        private bool CanCloseDialog()
        {
            // These six results close the dialog. Any other, such as ConnectionError or
            // FallbackAfterFallback, keeps it open for another try.
            if (logonResult == AuthenticationResult.Okay
                || logonResult == AuthenticationResult.DomainUserAndAccepted
                || logonResult == AuthenticationResult.DomainUserAndRejected
                || logonResult == AuthenticationResult.DomainUserAndRuleViolation
                || logonResult == AuthenticationResult.FourAeyesOptional
                || logonResult == AuthenticationResult.UserMustChangePassword)
            {
                return true;
            }

            return false;
        }

        #endregion HandleOkPressed

        #region OnUiUpdateTimerTick

        /// <summary>
        /// Each tick reads IsAlive. A live server clears the top status, and an offline one shows
        /// the offline text and image.
        /// </summary>
        private void OnUiUpdateTimerTick(object sender, EventArgs e)
        {
            bool currentStatus = serverStateMonitor.IsAlive;
            if (currentStatus)
            {
                SetTopStatus(null, null);
            }
            else
            {
                SetTopStatus(Resources.TopStatusText_ServerOffline, AuthenticationStatusToDataProvider.GetServerNotOnlineImage());
            }

            if (Logger.IsDebugEnabled && currentStatus != lastStatus)
            {
                Logger.DebugFormat("Connection status for login screen changed from {0} to {1}", lastStatus, currentStatus);
                lastStatus = currentStatus;
            }
        }

        #endregion OnUiUpdateTimerTick

        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            // Both pollers stop when the form closes.
            serverStateMonitor.StopMonitoring();
            uiUpdateTimer.Stop();
        }

        #region IAuthDataProvider

        /// <summary>
        /// Builds a new object on each read, the same way DoAuthenticate does, but without
        /// authenticating.
        /// </summary>
        public AuthenticationData AuthenticationData
        {
            get
            {
                if (chkUseWindowsSessionCredentials.Checked)
                {
                    return new AuthenticationData(true);
                }

                AuthenticationData authenticationData = new AuthenticationData
                {
                    new NetworkCredential(txtUser.Text, txtPassword.Text)
                };

                return authenticationData;
            }
        }

        public IOcAuthenticationDataProvider FallbackAuthDataProvider
        {
            get
            {
                return null;
            }
        }

        #endregion IAuthDataProvider

        #region IncrementProgress

        private void OnIncrementProgress(object sender, ProgressEventArgs args)
        {
            // Only an exact 100.0 removes the handler, so this provider stops getting progress
            // once a download completes.
            if (args.Percentage == 100.0)
            {
                ((IProgressIncrementer)sender).IncrementProgress -= OnIncrementProgress;
            }

            statusTextTop = String.Format(Resources.DownloadingConfigurationOfServer, args.ServerName);
            // The custom format "###" rounds to whole numbers. For example, server "S" at 42.6
            // gives "S (43%)".
            statusTextBottom = String.Format("{0} ({1:###}%)", args.ServerName, args.Percentage);
            statusImageTop = null;
            statusImageBottom = null;

            UpdateStatus();
            // Processes pending messages so the status repaints while authentication runs on the
            // UI thread.
            System.Windows.Forms.Application.DoEvents();
        }

        #endregion IncrementProgress

        #region IOcAuthenticationDataProvider implementation

        public AuthenticationResult Logon(IOcAuthentifier ocAuthentifier,
                                                            bool isFourEyesLogon,
                                                            AuthenticationResult firstLogonResult,
                                                            ref bool wasCanceled)
        {
            // A four-eyes logon reuses this same instance, as FourEyesAuthDataProvider returns
            // this.
            isFourEyes = isFourEyesLogon;

            if (isFourEyes)
            {
                // In four-eyes mode the connection cannot change, and the top status is locked to
                // the first logon's status.
                allowWritingTopStatus = false;
                cbxOnsiteConnections.Enabled = false;
                isFourEyesOptional = firstLogonResult == AuthenticationResult.FourAeyesOptional;

                if (isFirstApperanceForFourEyes)
                {
                    isFirstApperanceForFourEyes = false;

                    txtPassword.Text = string.Empty;
                    txtUser.Text = string.Empty;
                }

                // The status goes through ConnectionError first and then the first logon's result.
                AuthenticationStatusToDataProvider.SetStatus(this, AuthenticationResult.ConnectionError);

                logonResult = firstLogonResult;
                AuthenticationStatusToDataProvider.SetStatus(this, logonResult);
            }

            SetControlsEnabling();

            // Must be set before ShowDialog, because HandleOkPressed calls DoAuthenticate, which
            // uses it.
            authentifier = ocAuthentifier;

            DialogResult res = ShowDialog();

            // Any dialog result other than OK counts as cancelled. The returned value is the last
            // logonResult.
            wasCanceled = res != DialogResult.OK;

            return logonResult;
        }

        #endregion IOcAuthenticationDataProvider implementation

        #region Initialize Font in this userControl
        private void Init()
        {
            // Guards the call order: InitializeComponent must have created the controls first.
            if (btnOK == null)
            {
                throw new ApplicationException("InitializedComponent method should be called before. Internal error.");
            }

            cbxOnsiteConnections.Font = SettingFontForm.NormalFont;
            labelUser.Font = SettingFontForm.NormalFont;
            labelPassword.Font = SettingFontForm.NormalFont;
            btnOK.Font = SettingFontForm.NormalFont;
            btnCancel.Font = SettingFontForm.NormalFont;
            labelConnection.Font = SettingFontForm.NormalFont;
        }
        #endregion

        #endregion Methods

        public event EventHandler OnSiteConnectionChanged;

        /// <summary>
        /// The same dialog serves as provider for the second user of a four-eyes logon.
        /// </summary>
        public IOcAuthenticationDataProvider FourEyesAuthDataProvider
        {
            get { return this; }
        }

        public static IServerConnectionVerifier CreateServerConnectionVerifier(ICentralServerManager centralServerManager)
        {
            IServerConnectionVerifier serverConnectionVerifier;
            // SSH main servers get an SSH verifier with timeout 3000. Others get the plain
            // verifier with timeout 2000 and the main server object.
            if (centralServerManager.MainServer.IsSshConnection)
            {
                var timeout = 3000;
                serverConnectionVerifier = new OpClientSshServerConnectionVerifier(centralServerManager.MainServerInfo, timeout);
            }
            else
            {
                var timeout = 2000;

                var opClientServerConnectionVerifier = new OpClientServerConnectionVerifier(
                   timeout,
                    centralServerManager.MainServer,
                    true);
                serverConnectionVerifier = opClientServerConnectionVerifier;
            }

            return serverConnectionVerifier;
        }

        private void OnUseWindowsSessionCredentialsCheckedChanged(object sender, EventArgs e)
        {
            SetControlsEnabling();
        }

        private void SetControlsEnabling()
        {
            // Checking Windows-session login disables the user and password fields and their
            // labels.
            txtPassword.Enabled = !chkUseWindowsSessionCredentials.Checked;
            txtUser.Enabled = !chkUseWindowsSessionCredentials.Checked;
            labelUser.Enabled = !chkUseWindowsSessionCredentials.Checked;
            labelPassword.Enabled = !chkUseWindowsSessionCredentials.Checked;
            // The checkbox is hidden during four-eyes logons and for local accounts. The
            // connection controls then move up by the precomputed shift.
            bool allowWindowsSessionCredentialsLogon = !isFourEyes && !IsCurrentUserLocalUser;
            chkUseWindowsSessionCredentials.Visible = allowWindowsSessionCredentialsLogon;

            // if the checkbox is hidden, move ComboBox and Label up to prevent empty blank space where the checkbox was
            cbxOnsiteConnections.Location = new Point(connectionComboBoxLocationByResource.X, connectionComboBoxLocationByResource.Y - (allowWindowsSessionCredentialsLogon ? 0 : connectionComboBoxNoSslVerticalMove));
            labelConnection.Location = new Point(connectionLabelLocationByResource.X, connectionLabelLocationByResource.Y - (allowWindowsSessionCredentialsLogon ? 0 : connectionComboBoxNoSslVerticalMove));

            // OK enabling depends on the checkbox, so it is recomputed after each layout change.
            UpdateOkButton();
        }

        private void OnUserValueChanged(object sender, EventArgs e)
        {
            UpdateOkButton();
        }

        private void UpdateOkButton()
        {
            // OK is enabled when Windows-session login is on, a user name is typed, or the
            // four-eyes second login is optional.
            btnOK.Enabled = chkUseWindowsSessionCredentials.Checked || !string.IsNullOrEmpty(txtUser.Text) || isFourEyesOptional;
        }

        #region Windows Form Code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
		{
			// Only managed disposal releases the designer container. The base class then does its
			// own disposal.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Windows Form Designer generated code
		/// <summary>
		/// Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OcGuiAuthDataProvider));
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            this.cbxOnsiteConnections = new Ixdalin.Controls.EventItemBasedComboBox.EventItemBasedComboBox();
            this.labelConnection = new Infragistics.Win.Misc.UltraLabel();
            this.txtUser = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.txtPassword = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.labelUser = new Infragistics.Win.Misc.UltraLabel();
            this.labelPassword = new Infragistics.Win.Misc.UltraLabel();
            this.chkUseWindowsSessionCredentials = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.login.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtUser)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtPassword)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkUseWindowsSessionCredentials)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            // 
            // labelStatus
            // 
            resources.ApplyResources(this.labelStatus, "labelStatus");
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            // 
            // login
            // 
            this.login.Controls.Add(this.chkUseWindowsSessionCredentials);
            this.login.Controls.Add(this.labelConnection);
            this.login.Controls.Add(this.labelPassword);
            this.login.Controls.Add(this.labelUser);
            this.login.Controls.Add(this.cbxOnsiteConnections);
            this.login.Controls.Add(this.txtPassword);
            this.login.Controls.Add(this.txtUser);
            resources.ApplyResources(this.login, "login");
            this.login.Controls.SetChildIndex(this.btnOK, 0);
            this.login.Controls.SetChildIndex(this.btnCancel, 0);
            this.login.Controls.SetChildIndex(this.txtUser, 0);
            this.login.Controls.SetChildIndex(this.txtPassword, 0);
            this.login.Controls.SetChildIndex(this.cbxOnsiteConnections, 0);
            this.login.Controls.SetChildIndex(this.labelUser, 0);
            this.login.Controls.SetChildIndex(this.labelPassword, 0);
            this.login.Controls.SetChildIndex(this.labelConnection, 0);
            this.login.Controls.SetChildIndex(this.chkUseWindowsSessionCredentials, 0);
            // 
            // applicationLoginTagUserControl
            // 
            resources.ApplyResources(this.applicationLoginTagUserControl, "applicationLoginTagUserControl");
            // 
            // cbxOnsiteConnections
            // 
            this.cbxOnsiteConnections.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.cbxOnsiteConnections, "cbxOnsiteConnections");
            this.cbxOnsiteConnections.Name = "cbxOnsiteConnections";
            this.cbxOnsiteConnections.ShowOverflowIndicator = true;
            // 
            // labelConnection
            // 
            resources.ApplyResources(appearance2, "appearance2");
            this.labelConnection.Appearance = appearance2;
            this.labelConnection.BackColorInternal = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelConnection, "labelConnection");
            this.labelConnection.Name = "labelConnection";
            // 
            // txtUser
            // 
            resources.ApplyResources(this.txtUser, "txtUser");
            this.txtUser.MaxLength = 32;
            this.txtUser.Name = "txtUser";
            this.txtUser.ValueChanged += new System.EventHandler(this.OnUserValueChanged);
            // 
            // txtPassword
            // 
            resources.ApplyResources(this.txtPassword, "txtPassword");
            this.txtPassword.MaxLength = 32;
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            // 
            // labelUser
            // 
            resources.ApplyResources(appearance4, "appearance4");
            this.labelUser.Appearance = appearance4;
            this.labelUser.BackColorInternal = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelUser, "labelUser");
            this.labelUser.Name = "labelUser";
            // 
            // labelPassword
            // 
            resources.ApplyResources(appearance3, "appearance3");
            this.labelPassword.Appearance = appearance3;
            this.labelPassword.BackColorInternal = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelPassword, "labelPassword");
            this.labelPassword.Name = "labelPassword";
            // 
            // chkUseWindowsSessionCredentials
            // 
            resources.ApplyResources(appearance1, "appearance1");
            this.chkUseWindowsSessionCredentials.Appearance = appearance1;
            this.chkUseWindowsSessionCredentials.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            resources.ApplyResources(this.chkUseWindowsSessionCredentials, "chkUseWindowsSessionCredentials");
            this.chkUseWindowsSessionCredentials.Name = "chkUseWindowsSessionCredentials";
            this.chkUseWindowsSessionCredentials.CheckedChanged += new System.EventHandler(this.OnUseWindowsSessionCredentialsCheckedChanged);
            // 
            // OcGuiAuthDataProvider
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "OcGuiAuthDataProvider";
            this.login.ResumeLayout(false);
            this.login.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtUser)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtPassword)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkUseWindowsSessionCredentials)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Created by InitializeComponent. The constructor, Init and the handlers assume these are
        /// non-null.
        /// </summary>
        private Ixdalin.Controls.EventItemBasedComboBox.EventItemBasedComboBox cbxOnsiteConnections;
        private Infragistics.Win.Misc.UltraLabel labelConnection;
        private Infragistics.Win.Misc.UltraLabel labelUser;
        private Infragistics.Win.Misc.UltraLabel labelPassword;
        protected Infragistics.Win.UltraWinEditors.UltraTextEditor txtUser;
        protected Infragistics.Win.UltraWinEditors.UltraTextEditor txtPassword;
        private UltraCheckEditor chkUseWindowsSessionCredentials;
        private System.ComponentModel.IContainer components;

        #endregion Windows Form Designer generated code

        #endregion Windows Form Code

    }
}
