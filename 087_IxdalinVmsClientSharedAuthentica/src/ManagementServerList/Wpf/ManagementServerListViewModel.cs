/*
 * Backs the server list dialog. Servers added by AddServers are shown through a ListCollectionView
 * whose filter is Matches, and changing FilterPattern refreshes that view. OK is allowed only
 * while a server is selected; OK and Cancel both end in the Close event with the dialog result,
 * and ChangeEms raises ShowEmsProvider. SetCustomFieldDescriptors stores the custom columns in
 * position order and tells the window to rebuild its columns.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace Ixdalin.Vms.Client.Shared.Authentication.ManagementServerList.Wpf
{
    /// <summary>
    /// The list of servers the enterprise management server knows, filtered by a pattern that any
    /// shown value of a server may contain (case-insensitive).
    /// </summary>
    public class ManagementServerListViewModel : ViewModelBase
    {
        /// <summary>
        /// The window shows this collection only through the filtered Servers view.
        /// </summary>
        private readonly ObservableCollection<ManagementServer> servers = new ObservableCollection<ManagementServer>();
        /// <summary>
        /// A Visibility rather than a bool, so the progress bar can bind its own Visibility to it
        /// directly.
        /// </summary>
        private Visibility isInProgress = Visibility.Hidden;
        private ManagementServer selectedManagementServer;
        private string filterPattern = string.Empty;

        public ManagementServerListViewModel()
        {
            Servers = new ListCollectionView(servers) { Filter = item => Matches((ManagementServer)item) };
            // OK is allowed only while a server is selected.
            OkCommand = new DelegateCommand(() => OnClose(true), () => SelectedManagementServer != null);
            CancelCommand = new DelegateCommand(() => OnClose(false));
            ChangeEmsCommand = new DelegateCommand(() => ShowEmsProvider?.Invoke(this, EventArgs.Empty));
        }

        public event EventHandler<CloseResultEventArgs> Close;

        /// <summary>
        /// The user asks to log on to another enterprise management server.
        /// </summary>
        public event EventHandler ShowEmsProvider;

        /// <summary>
        /// The custom columns changed (the window rebuilds its columns).
        /// </summary>
        public event EventHandler CustomFieldDescriptorsChanged;

        public ICollectionView Servers { get; }

        public IList<Column> CustomFieldDescriptors { get; private set; } = new List<Column>();

        public ICommand OkCommand { get; }

        public ICommand CancelCommand { get; }

        public ICommand ChangeEmsCommand { get; }

        public Visibility IsInProgress
        {
            get { return isInProgress; }
            set
            {
                isInProgress = value;
                OnPropertyChanged(nameof(IsInProgress));
            }
        }

        public ManagementServer SelectedManagementServer
        {
            get { return selectedManagementServer; }
            set
            {
                selectedManagementServer = value;
                OnPropertyChanged(nameof(SelectedManagementServer));
            }
        }

        public string FilterPattern
        {
            get { return filterPattern; }
            set
            {
                // Null becomes empty, which Matches treats as "show every server".
                filterPattern = value ?? string.Empty;
                // Refreshed before the change notice, so the list is already filtered when
                // listeners hear of the new pattern.
                Servers.Refresh();
                OnPropertyChanged(nameof(FilterPattern));
            }
        }

        public void SetCustomFieldDescriptors(IEnumerable<Column> columns)
        {
            // Sorted by Position so the window adds the custom columns left to right in that
            // order; ToList makes a copy, so later changes to the passed sequence do not show.
            CustomFieldDescriptors = columns.OrderBy(column => column.Position).ToList();
            CustomFieldDescriptorsChanged?.Invoke(this, EventArgs.Empty);
        }

        public void AddServers(IEnumerable<ManagementServer> serversToAdd)
        {
            foreach (var server in serversToAdd)
            {
                servers.Add(server);
            }
        }

        public void ClearViewModel()
        {
            servers.Clear();
            // Clearing the selection leaves OK with nothing to confirm.
            SelectedManagementServer = null;
        }

        private bool Matches(ManagementServer server)
        {
            // An empty pattern keeps every server.
            if (filterPattern.Length == 0)
            {
                return true;
            }

            // Searches the name, the private address, the description, the public address of a
            // routed server (null for any other server) and every custom field, skipping nulls and
            // ignoring case; for example, the pattern "lab" matches a server described as "Main
            // LAB".
            return new[] { server.ServerDisplayName, server.PrivateAddress, server.Description, (server as RoutedManagementServer)?.PublicAddress }
                .Concat(server.CustomFields)
                .Any(value => value != null && value.IndexOf(filterPattern, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        private void OnClose(bool dialogResult)
        {
            Close?.Invoke(this, new CloseResultEventArgs(dialogResult));
        }
    }
}
