/*
 * Holds the dialog model's state and raises PropertyChanged for it, leaving Connect, Start and
 * Cancel to subclasses. Every setter goes through Set, which ignores unchanged values and raises
 * the event through Invoke. Invoke runs the work on SyncInvoker's thread when the caller is on
 * another thread, and inline otherwise. Subclasses fill the suggestion and adapter lists, and
 * ChangeAdpaterList also picks the adapter to preselect.
 */
using System.ComponentModel;
using Ixdalin.Vms.Config.PortMapping.RrasConfiguration.MachineAccess;

namespace Ixdalin.Vms.Config.PortMapping.RrasConfiguration.Dialog
{
    /// <summary>
    /// The dialog model's state: each property raises PropertyChanged when its value changes,
    /// through SyncInvoker (the dialog) when one is set, since the model changes from its worker threads.
    /// </summary>
    internal abstract class RrasConfigurationViewModelBase : IRrasConfigurationViewModel
    {
        private string networkAddress;
        private bool isAuthenticationRequired;
        private string userName;
        private string password;
        private NetworkInterfaceInfo adapter;
        private RrasConfigurationState state;
        private int progress;
        private string message;
        private RrasConfigurationResult result;

        protected RrasConfigurationViewModelBase()
        {
            NetworkAddressSuggestions = new BindingList<string>();
            AdapterList = new BindingList<NetworkInterfaceInfo>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The dialog sets this while it is open and clears it when it closes; while it is null,
        /// events are raised on whatever thread sets a property.
        /// </summary>
        public ISynchronizeInvoke SyncInvoker { get; set; }

        public BindingList<string> NetworkAddressSuggestions { get; private set; }

        public virtual string NetworkAddress
        {
            get { return networkAddress; }
            set { Set(ref networkAddress, value, "NetworkAddress"); }
        }

        public bool IsAuthenticationRequired
        {
            get { return isAuthenticationRequired; }
            protected set { Set(ref isAuthenticationRequired, value, "IsAuthenticationRequired"); }
        }

        public string UserName
        {
            get { return userName; }
            set { Set(ref userName, value, "UserName"); }
        }

        public string Password
        {
            get { return password; }
            set { Set(ref password, value, "Password"); }
        }

        public BindingList<NetworkInterfaceInfo> AdapterList { get; private set; }

        public NetworkInterfaceInfo Adapter
        {
            get { return adapter; }
            set { Set(ref adapter, value, "Adapter"); }
        }

        public RrasConfigurationState State
        {
            get { return state; }
            protected set { Set(ref state, value, "State"); }
        }

        public int Progress
        {
            get { return progress; }
            protected set { Set(ref progress, value, "Progress"); }
        }

        public string Message
        {
            get { return message; }
            protected set { Set(ref message, value, "Message"); }
        }

        public RrasConfigurationResult Result
        {
            get { return result; }
            protected set { Set(ref result, value, "Result"); }
        }

        public abstract void Connect();

        public abstract void Start();

        public abstract void Cancel();

        /// <summary>Adds an address to the suggestions unless it is empty or already there.</summary>
        protected void AddNetworkAddressSuggestion(string address)
        {
            if (!string.IsNullOrEmpty(address) && !NetworkAddressSuggestions.Contains(address))
            {
                NetworkAddressSuggestions.Add(address);
            }
        }

        /// <summary>
        /// Replaces the adapter list (on the dialog's thread) and selects the adapter named
        /// preselectedName, else the first that can be configured.
        /// </summary>
        protected void ChangeAdpaterList(System.Collections.Generic.ICollection<NetworkInterfaceInfo> adapters, string preselectedName)
        {
            Invoke(() =>
            {
                // The list is rebuilt and the adapter selected on the invoker's thread because the
                // adapter combo box is bound to this list.
                AdapterList.Clear();
                NetworkInterfaceInfo selected = null;
                foreach (NetworkInterfaceInfo info in adapters)
                {
                    AdapterList.Add(info);
                    // A name match always wins, while an RRAS-capable adapter is taken only if
                    // nothing is selected yet: for A (capable), B (named), C (capable) the result
                    // is B; with no match and nothing capable it is null.
                    if (info.Name == preselectedName || (selected == null && info.IsRrasCapable))
                    {
                        selected = info;
                    }
                }
                Adapter = selected;
            });
        }

        private void Set<T>(ref T field, T value, string propertyName)
        {
            // Skipping equal values ends the round trip where the dialog writes Adapter back to
            // its combo box, whose change handler then sets the same Adapter again.
            if (Equals(field, value))
            {
                return;
            }
            // The field changes on the calling thread at once; only the event is moved to the
            // invoker's thread.
            field = value;
            Invoke(() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)));
        }

        private void Invoke(System.Action action)
        {
            if (SyncInvoker != null && SyncInvoker.InvokeRequired)
            {
                // Invoke is synchronous, so the worker thread waits until the UI thread has
                // handled the change.
                SyncInvoker.Invoke(action, null);
            }
            else
            {
                action();
            }
        }
    }
}
