/*
 * Lets a user pick a management server: it finds the directory server from saved logon data or a
 * login dialog, then shows the server list window modally while the list loads in the background.
 * On a thread-pool thread, a version checker compares the local cache version with the server's.
 * Its events post back to the captured UI context and either fetch the list from the server or
 * read it from the cache, and both paths end in FillViewModel. The fields emsServer,
 * configurationPersister, versionsComparer and managementServerListWindow are written by one step
 * and read by later callbacks, so GetSelectedServerEntry must run before those callbacks fire.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Interop;
using log4net;
using System.Threading;
using System.Windows.Forms;
using Ixdalin.Controls.EventItemBasedComboBox;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Client.Shared.Authentication.ManagementServerList.Wpf;
using Ixdalin.Vms.Client.Shared.Authentication.Resources;
using Ixdalin.Vms.Client.Shared.Authentication.ManagementServerList.Wpf.Caching;
using Ixdalin.Vms.Client.Shared.Authentication.ServerLookup;
#pragma warning disable 1591
using ManagementServerListWindow = Ixdalin.Vms.Client.Shared.Authentication.ManagementServerList.Wpf.ManagementServerListWindow;
using NewServerWindow = Ixdalin.Vms.Client.Shared.Authentication.ManagementServerList.Wpf.NewServerWindow;
using NewServerViewModel = Ixdalin.Vms.Client.Shared.Authentication.ManagementServerList.Wpf.NewServerViewModel;
using AuthApplicationType = Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService.AuthApplicationType;
using MessageBox = Ixdalin.HostApplication.GuiHost.MessageBox;


namespace Ixdalin.Vms.Client.Shared.Authentication
{
    public class EntryProvider
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(EntryProvider));
        /// <summary>
        /// Converted from the core enum to the contract enum; a value other than Construction or
        /// Standard leaves this at the contract enum's default value.
        /// </summary>
        private readonly Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService.AuthApplicationType authApplicationType;
        /// <summary>
        /// Every callback from a background thread reaches the view model and message boxes through
        /// this context, so the constructor must run on a thread where
        /// SynchronizationContext.Current is set, or the later Send and Post calls fail with a null
        /// reference.
        /// </summary>
        private readonly SynchronizationContext current;
        private readonly Form parent;
        /// <summary>
        /// One view model is reused for every opening of the list window; its events are subscribed
        /// once in the constructor and its contents are cleared after each selection.
        /// </summary>
        private readonly ManagementServerListViewModel managementServerListViewModel = new ManagementServerListViewModel();
        /// <summary>
        /// Stays null until the first SelectManagementServer call; while it is null, message boxes
        /// are shown without an owner.
        /// </summary>
        private  ManagementServerListWindow managementServerListWindow;
        /// <summary>
        /// The first slot takes the server display name and the second an address label, so "Site
        /// A" with the private label becomes "Site A (label text)".
        /// </summary>
        private const string ServerDisplayNamePattern = "{0} ({1})";
        /// <summary>
        /// Set by the version checker's download event and reset to null when the user re-enters
        /// the directory server; only a list fetched while it is set is written to the cache.
        /// </summary>
        private VersionsComparer versionsComparer = null;
        private ConfigurationPersister configurationPersister;
        /// <summary>
        /// The directory server chosen in GetSelectedServerEntry; later callbacks read it to fetch
        /// the list.
        /// </summary>
        private ManagementServer emsServer;
        private ServerListDataFetcher serverListDataFetcher;
        private readonly LogonDataPersister logonDataPersister = new LogonDataPersister();

        public EntryProvider (Form parent, Ixdalin.Vms.Core.AuthApplicationType authApplicationType)
        {
            this.parent = parent;
            // The two checks are independent, so exactly one of them matches for Construction or
            // Standard.
            if (authApplicationType == Ixdalin.Vms.Core.AuthApplicationType.Construction)
            {
                this.authApplicationType = AuthApplicationType.Construction;
            }

            if (authApplicationType == Ixdalin.Vms.Core.AuthApplicationType.Standard)
            {
                this.authApplicationType = AuthApplicationType.Standard;
            }
            current = SynchronizationContext.Current;
            // Close moves the list window's dialog result to the window, and ShowEmsProvider lets
            // the user replace the directory server while the list is open.
            managementServerListViewModel.Close += ManagementServerListViewModelClose;
            managementServerListViewModel.ShowEmsProvider += this.ManagementServerListViewModelShowEmsProvider;
        }

        /// <summary>
        /// Gets the selected server entry.
        /// </summary>
        /// <returns></returns>
        public EventItemEntry GetSelectedServerEntry() 
        { 
            // An empty stored connection means nothing was remembered, so the login dialog is
            // shown; otherwise the persisted logon data is used without asking.
            IConnectionLoginData connectionLoginData = new EmsConnectionLoginData();
            var entry = connectionLoginData.GetConnection();

            EventItemEntry selectedServerEntry = null;
            emsServer = EventItemEntry.Empty.Equals(entry) ? ShowEmsProvider(connectionLoginData) : GetEmsServer();

            // A null server means the login dialog was cancelled, and the method then returns null
            // without opening the list.
            if (emsServer != null)
            {
                // Progress stays visible until the list is filled, an error box is shown, or the
                // fetcher reports the connection closed.
                managementServerListViewModel.IsInProgress = Visibility.Visible;
                // The checker may call this from a non-UI thread. Send blocks that thread until
                // the user answers, and the result is true only when OK is pressed.
                Func<bool> newVersionAvailableHandler =  () =>
                {
                    bool result = false;
                    current.Send(state => result = DialogResult.OK == ShowMessageBox(
                        Resources.Resources.NewConfigAvailableQuestion, Resources.Resources.NewConfigurationAvailableTitle, MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Question), null);
                    return result;
                };
                // The version check runs off the UI thread so the modal list window below can open
                // at once and show progress.
                ThreadPool.QueueUserWorkItem(state =>
                {
                    try
                    {
                        // A FileFormatException from reading the local version is caught below and
                        // reported on the UI thread.
                        configurationPersister = new ConfigurationPersister(emsServer.PrivateAddress);
                        var configVersionChekerConnectionBrocken = new NewConfigVersionChecker(emsServer.PrivateAddress,
                            newVersionAvailableHandler, configurationPersister.GetLocalVersion());
                        configVersionChekerConnectionBrocken.ConnectionBrocken += ConfigVersionChekerConnectionBrocken;
                        configVersionChekerConnectionBrocken.DownloadNewVersionRequired +=
                            ConfigVersionChekerDownloadNewVersionRequired;
                        configVersionChekerConnectionBrocken.InvalidFileFormat +=
                            ConfigVersionChekerInvalidFileFormat;
                        // The checker then raises one of the three events subscribed above, and
                        // each handler first detaches all three.
                        configVersionChekerConnectionBrocken.RequestVersionAsynchronously();
                    }
                    catch (FileFormatException)
                    {
                        current.Post(s => ShowFileFormatError(), null);
                    }
                });

                // ShowDialog blocks here but pumps messages, so the posted callbacks fill the list
                // while the window is open.
                selectedServerEntry = SelectManagementServer();
            }

            return selectedServerEntry;
        }

        /// <summary>
        /// Detaching every handler on the first event means a checker cannot reach this instance
        /// through the other events afterwards; senders that are not a NewConfigVersionChecker are
        /// ignored.
        /// </summary>
        private void UnSubscribeConfigVersionChekerEvents(object sender)
        {
            var checker = sender as NewConfigVersionChecker;

            if (checker != null)
            {
                checker.ConnectionBrocken -= ConfigVersionChekerConnectionBrocken;
                checker.DownloadNewVersionRequired -= ConfigVersionChekerDownloadNewVersionRequired;
                checker.InvalidFileFormat -= ConfigVersionChekerInvalidFileFormat;
            }
        }

        private void ConfigVersionChekerInvalidFileFormat(object sender, InvalidFileFormatEventArgs e)
        {
            UnSubscribeConfigVersionChekerEvents(sender);
            current.Post(state => ShowFileFormatError(), null);
        }

        private void ConfigVersionChekerDownloadNewVersionRequired(object sender,
            DownloadNewVersionRequiredEventArgs e)
        {
            UnSubscribeConfigVersionChekerEvents(sender);
            // Kept so OnServerListDataAvailable can save the fetched list with the server's
            // version.
            versionsComparer = e.VersionsComparer;
            if (e.IsDownloadNewVersionRequired)
            {
                // A newer server version means the list is fetched from emsServer; otherwise the
                // cached copy is read.
                current.Post(state => FetchServerListData(emsServer), null);
            }
            else
            {
                current.Post(state => ReadServerListDataFromLocalCache(), null);
            }
        }

        private void ConfigVersionChekerConnectionBrocken(object sender, EventArgs e)
        {
            UnSubscribeConfigVersionChekerEvents(sender);
            current.Post(state => ShowMessageServerNotAvailable(), null);
        }

        private void ReadServerListDataFromLocalCache()
        {
            // The view model is cleared on the UI thread before the cache is read in the
            // background.
            managementServerListViewModel.ClearViewModel();
            ThreadPool.QueueUserWorkItem(s => ReadCachedServerListData());
        }

        /// <summary>
        /// Progress is hidden first so the window does not stay busy behind the error box.
        /// </summary>
        private DialogResult ShowFileFormatError()
        {
            managementServerListViewModel.IsInProgress = Visibility.Hidden;
            var messageText = Resources.Resources.CacheFileInvalidText;
            var messageBoxTitle = Resources.Resources.CacheFileInvalidTitle;
            return ShowMessageBox(messageText, messageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void ShowMessageServerNotAvailable()
        {
            managementServerListViewModel.IsInProgress = Visibility.Hidden;
            ShowMessageBox(Resources.Resources.TopStatusText_ServerOffline, Resources.Resources.BrowseManagementServersTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// When the list window exists, it becomes the owner so the box appears above it instead of
        /// behind it.
        /// </summary>
        private DialogResult ShowMessageBox(string messageText, string messageBoxTitle, MessageBoxButtons messageBoxButton, MessageBoxIcon image)
        {
            if (managementServerListWindow == null)
            {
                return MessageBox.Show(messageText, messageBoxTitle, messageBoxButton, image);
            }
            return MessageBox.Show(ManagementServerListWindowHandle, messageText, messageBoxTitle, messageBoxButton, image);
        }

        /// <summary>
        /// MessageBox.Show needs an IWin32Window, so the WPF window's native handle is wrapped in a
        /// NativeWindow.
        /// </summary>
        private System.Windows.Forms.IWin32Window ManagementServerListWindowHandle
        {
            get
            {
                if (managementServerListWindow == null)
                {
                    return null;
                }
                NativeWindow nativeWindow = new NativeWindow();
                nativeWindow.AssignHandle(new WindowInteropHelper(managementServerListWindow).Handle);
                return nativeWindow;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread; a format error is posted to the UI, and the view model is
        /// filled only when both the server list and the column list were read.
        /// </summary>
        private void ReadCachedServerListData()
        {
            ServerList serverList = null;
            ColumnNameList columnNameList = null;
            try
            {
                configurationPersister.GetLocalServerList(out serverList, out columnNameList);
            }
            catch (FileFormatException)
            {
                current.Post(state => ShowFileFormatError(), null);
            }
            if (serverList != null && columnNameList!=null)
            {
                FillViewModel(columnNameList.ColumnNames, serverList.Servers);
            }
        }

        /// <summary>
        /// Posting keeps every view model change on the UI thread, whatever thread supplies the
        /// data; progress is hidden once the servers are added.
        /// </summary>
        private void FillViewModel(System.Collections.Generic.IEnumerable<Column> columnNames,
            System.Collections.Generic.List<ManagementServer> servers)
        {
            current.Post(state =>
            {
                managementServerListViewModel.SetCustomFieldDescriptors(columnNames);
                managementServerListViewModel.AddServers(servers);
                managementServerListViewModel.IsInProgress = Visibility.Hidden;
            }, null);
        }

        /// <summary>
        /// Column numbers follow input order: ["Site", "Region"] becomes Column(0, "Site") and
        /// Column(1, "Region").
        /// </summary>
        private static System.Collections.Generic.List<Column> ConvertToColumnList(
            System.Collections.Generic.IList<string> columnNames)
        {
            System.Collections.Generic.List<Column> columnList = new System.Collections.Generic.List<Column>(columnNames.Count);
            int row = 0;
            foreach (var columnName in columnNames)
            {
                columnList.Add(new Column(row++, columnName));
            }
            return columnList;
        }

        /// <summary>
        /// Gets the new server entry.
        /// </summary>
        /// <returns></returns>
        public EventItemEntry GetNewServerEntry()
        {
            // Returns Empty unless the view model raises Close, which sets the dialog result to
            // true; closing the window any other way leaves the result false or null.
            var newServerWindow = new NewServerWindow();

            var newServerViewModel = new NewServerViewModel()
            {
                IsSshUriSupported = authApplicationType == AuthApplicationType.Standard
            };

            // Owning the dialog by the WinForms parent's handle keeps it above that form while it
            // is modal.
            new WindowInteropHelper(newServerWindow).Owner = parent.Handle;
            CenterDialogToOwner(newServerWindow, parent);
            var serverData = EventItemEntry.Empty;
            newServerViewModel.Close += (source, args) =>
            {
                newServerWindow.DialogResult = true;
                newServerWindow.Close();
            };

            newServerWindow.DataContext = newServerViewModel;
            var newServerDialogResult = newServerWindow.ShowDialog();
            if (newServerDialogResult.HasValue && newServerDialogResult.Value)
            {
                serverData = new EventItemEntry(newServerViewModel.ServerAddress);
            }

            return serverData;
        }


        /// <summary>
        /// Builds the directory server from the persisted address, user name and password, with
        /// empty display name and description and no custom fields.
        /// </summary>
        private ManagementServer GetEmsServer()
        {
            string serverAddress;
            string userName;
            string password;

            logonDataPersister.GetLogonData(out serverAddress, out userName, out password);
            return new ManagementServer(
                serverAddress,
                userName,
                password,
                string.Empty,
                string.Empty,
                new string[0]);
        }

        private void FetchServerListData(ManagementServer managementServer)
        {
            // A new fetcher is created on each call, and its events arrive through the handlers
            // below, which post UI work to the captured context.
            serverListDataFetcher = new ServerListDataFetcher(managementServer, authApplicationType);
            serverListDataFetcher.AuthenticationError += OnAuthenticationError;
            serverListDataFetcher.ConnectionBrocken += OnConnectionBrocken;
            serverListDataFetcher.ConnectionClosed += OnConnectionClosed;
            serverListDataFetcher.ServerListDataAvailable += OnServerListDataAvailable;
            // The list is cleared before the fetch starts, so stale entries do not mix with the
            // new result.
            managementServerListViewModel.ClearViewModel();
            serverListDataFetcher.GetServerListDataAsynchronously();
        }

        private void OnServerListDataAvailable(object sender, ServerListDataAvailableEventArgs e)
        {
            ServerList serverList = new ServerList();

            // Each key describes one server, and each value holds its custom field values in the
            // order they are enumerated.
            foreach (var server in e.ServerListData.ServerInfoData)
            {
                var customFields = new System.Collections.Generic.List<string>(server.Value.Count);
                foreach (var auxProp in server.Value)
                {
                    customFields.Add(auxProp.Value);
                }
                ManagementServer serverItem;
                // A server with no routed access address becomes a plain ManagementServer.
                // Otherwise it becomes a RoutedManagementServer, which SelectManagementServer
                // later offers as a choice between public and private address.
                if (string.IsNullOrEmpty(server.Key.RoutedAccessNetworkAddress))
                {
                    serverItem = new ManagementServer(
                    server.Key.NetworkAddress,
                    string.Empty,
                    string.Empty,
                    server.Key.DisplayName,
                    server.Key.Description,
                    customFields);
                }
                else
                {
                    serverItem = new RoutedManagementServer(
                     server.Key.RoutedAccessNetworkAddress,
                     server.Key.NetworkAddress,
                     string.Empty,
                     string.Empty,
                     server.Key.DisplayName,
                     server.Key.Description,
                     customFields);
                }

                serverList.Servers.Add(serverItem);
            }

            ColumnNameList columnNameList = new ColumnNameList();
            // Column names are numbered by position before they are saved and shown.
            columnNameList.ColumnNames.AddRange(ConvertToColumnList(e.ServerListData.ColumnNames));
            // The list is saved to the cache together with the server version reported by the
            // checker. This lets the next start compare versions and load the list locally.
            // A list fetched after re-entering the directory server has no comparer and is not cached.
            if (versionsComparer != null)
            {
                configurationPersister.SaveData(versionsComparer.ServerVersion, serverList, columnNameList);
            }

            // The view model is filled whether or not the list was cached.
            FillViewModel(columnNameList.ColumnNames, serverList.Servers);
        }

        private void OnConnectionClosed(object sender, EventArgs e)
        {
            // Only progress is hidden; servers already added stay in the list.
            current.Post(state => managementServerListViewModel.IsInProgress = Visibility.Hidden, null);
        }

        private void OnConnectionBrocken(object sender, EventArgs e)
        {
            Logger.InfoFormat("Connection to server {0} could not be established or it is broken.",
                serverListDataFetcher.ServerName);
            current.Post(state => ShowMessageServerNotAvailable(), null);
        }

        private void OnAuthenticationError(object sender, AuthenticationErrorEventArgs eventArgs)
        {
            // Authentication results are mapped to a status text, which is both logged and shown
            // as a warning.
            var message = AuthenticationStatusToDataProvider.GetTopStatus(eventArgs.AuthenticationResult);

            Logger.InfoFormat("Authentication on server {0} failed: AuthenticationResult: {1}; Display-Message: {2}",
                serverListDataFetcher.ServerName, eventArgs.AuthenticationResult, message);
            current.Post(state =>
            {
                managementServerListViewModel.IsInProgress = Visibility.Hidden;

                ShowMessageBox(message, Resources.Resources.BrowseManagementServersTitle, MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
            }, null);
        }

        /// <summary>
        /// Shows the ems provider.
        /// </summary>
        /// <param name="connectionLoginData"></param>
        /// <returns></returns>
        private ManagementServer ShowEmsProvider(IConnectionLoginData connectionLoginData)
        {
            // Returns the entered server when the dialog ends through the view model's Close, and
            // null when it is closed any other way.
            var emsServerWindow = new EmsServerWindow();
            
            var serverData = connectionLoginData.GetConnection();
            
            EmsServerViewModel emsServerViewModel;
            // With a stored connection, the dialog is prefilled from the persisted logon data and
            // Remember starts checked; otherwise it starts from an empty server.
            if (EventItemEntry.Empty.Equals(serverData))
            {
                emsServerViewModel = new EmsServerViewModel(new ManagementServer());
            }
            else
            {
                emsServerViewModel = new EmsServerViewModel(GetEmsServer()){RememberData = true};
            }

            new WindowInteropHelper(emsServerWindow).Owner = parent.Handle;
            CenterDialogToOwner(emsServerWindow, parent);
            emsServerViewModel.Close += (source, args) =>
            {
                emsServerWindow.DialogResult = true;
                emsServerWindow.Close();
            };
            emsServerWindow.DataContext = emsServerViewModel;

            var emsServerDialogResult = emsServerWindow.ShowDialog();
            if (emsServerDialogResult.HasValue && emsServerDialogResult.Value)
            {
                // store server info
                if (emsServerViewModel.RememberData)
                {
                    logonDataPersister.SaveLogonData(emsServerViewModel.ServerAddress, emsServerViewModel.UserName,
                        emsServerViewModel.Password);
                }
                else
                {
                    connectionLoginData.SetConnection(EventItemEntry.Empty);
                }
                return emsServerViewModel.ManagementServer;
            }
            return null;
        }

        /// <summary>
        /// Centers on the owner's screen rather than on the owner window, and waits for Loaded
        /// because ActualWidth and ActualHeight are zero before layout. Example: screen X 1920,
        /// width 1920, and a window 600 wide give Left = 1920 + (1920 - 600) / 2 = 2580.
        /// </summary>
        private static void CenterDialogToOwner(Window childWindow, Form owner)
        {
            childWindow.Loaded += (sender, args) =>
            {
                childWindow.WindowStartupLocation = WindowStartupLocation.Manual;
                Screen owningScreen = Screen.FromHandle(owner.Handle);

                childWindow.Left = owningScreen.Bounds.X + ((owningScreen.Bounds.Width - childWindow.ActualWidth) / 2);
                childWindow.Top = owningScreen.Bounds.Y + ((owningScreen.Bounds.Height - childWindow.ActualHeight) / 2);
            };
        }

        /// <summary>
        /// Returns null when the list dialog is not confirmed, Empty when the address choice is
        /// explicitly declined, and otherwise an entry holding the display name with an address
        /// label and the chosen address.
        /// </summary>
        private EventItemEntry SelectManagementServer()
        {
            managementServerListWindow = new ManagementServerListWindow();

            new WindowInteropHelper(managementServerListWindow).Owner = parent.Handle;
            managementServerListWindow.DataContext = managementServerListViewModel;
            CenterDialogToOwner(managementServerListWindow, parent);
            var managementServerDialogResult = managementServerListWindow.ShowDialog();
            EventItemEntry managementServerEntry = null;
            if (managementServerDialogResult.HasValue && managementServerDialogResult.Value)
            {
                bool? isAccepted;
                var routedManagementServer = managementServerListViewModel.SelectedManagementServer as RoutedManagementServer;
                SelectAddressViewModel selectAddressViewModel = null;
                // Stays null when the server is not routed, or when the address window closes
                // without raising Close.
                isAccepted = null;
                if(routedManagementServer != null)
                {
                    selectAddressViewModel = new SelectAddressViewModel(routedManagementServer);

                    var selectAddressWindow = new SelectAddressWindow() { DataContext = selectAddressViewModel };
                    CenterDialogToOwner(selectAddressWindow, parent);
                    selectAddressViewModel.Close += (source, args) =>
                    {
                        isAccepted = args.DialogResult;
                        selectAddressWindow.Close();
                    };
                    selectAddressWindow.ShowDialog();
                }
                
                // Only an explicit false declines; a null result still selects a server.
                if (isAccepted is false)
                {
                    managementServerEntry = EventItemEntry.Empty;
                }
                else
                {
                    // The public address is used only when the user chose it explicitly; a
                    // non-routed server or an unanswered choice falls back to the private address.
                    if (selectAddressViewModel != null && selectAddressViewModel.IsPrivateAddressSelected != null && !selectAddressViewModel.IsPrivateAddressSelected.Value)
                    {
                        managementServerEntry = new EventItemEntry(
                            string.Format(ServerDisplayNamePattern,
                                managementServerListViewModel.SelectedManagementServer.ServerDisplayName,
                                 Resources.Resources.PublicAddressLabel), 
                                selectAddressViewModel.PublicAddress);
                    }
                    else
                    {
                        managementServerEntry = new EventItemEntry(
                            string.Format(ServerDisplayNamePattern,
                                managementServerListViewModel.SelectedManagementServer.ServerDisplayName,
                                Resources.Resources.PrivateAddressLabel),
                                managementServerListViewModel.SelectedManagementServer.PrivateAddress);
                    }
                }
            }
            // Selection, filter and contents are reset so the next opening of the shared view
            // model starts empty.
            managementServerListViewModel.SelectedManagementServer = null;
            managementServerListViewModel.FilterPattern = string.Empty;
            ReleaseAndClear();
            return managementServerEntry;
        }

        /// <summary>
        /// Lets the user change the directory server from the list window. Clearing
        /// versionsComparer means the list fetched next is shown but not written to the cache of
        /// the first server's configuration.
        /// </summary>
        private void ManagementServerListViewModelShowEmsProvider(object sender, EventArgs e)
        {
            IConnectionLoginData connectionLoginData = new EmsConnectionLoginData();

            var server = ShowEmsProvider(connectionLoginData);
            if (server != null)
            {
                ReleaseAndClear();
                versionsComparer = null;
                FetchServerListData(server);
            }
        }

        private void ReleaseAndClear()
        {
            managementServerListViewModel.ClearViewModel();
        }

        /// <summary>
        /// Closing the list window moves the view model's result into DialogResult, which
        /// ShowDialog in SelectManagementServer returns.
        /// </summary>
        private void ManagementServerListViewModelClose(object sender, CloseResultEventArgs e)
        {
            managementServerListWindow.DialogResult = e.DialogResult;
            managementServerListWindow.Close();
        }
    }

#pragma warning restore 1591
}
