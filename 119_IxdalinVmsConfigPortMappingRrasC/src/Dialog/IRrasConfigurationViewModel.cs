using System.ComponentModel;
using Ixdalin.Vms.Config.PortMapping.RrasConfiguration.MachineAccess;

namespace Ixdalin.Vms.Config.PortMapping.RrasConfiguration.Dialog
{
    /// <summary>
    /// The result of the RRAS configuration.
    /// </summary>
    public enum RrasConfigurationResult
    {
        /// <summary>
        /// The process was canceled.
        /// </summary>
        Canceled,

        /// <summary>
        /// The process was completed successfully.
        /// </summary>
        Successful,

        /// <summary>
        /// The process failed for some reason.
        /// </summary>
        Erroneous
    }

    /// <summary>
    /// The states of the RRAS configuration process.
    /// </summary>
    public enum RrasConfigurationState
    {
        /// <summary>
        /// No connection to a remote host (yet).
        /// </summary>
        Init,

        /// <summary>
        /// Trying to connect to remote host.
        /// </summary>
        Connecting,

        /// <summary>
        /// Connected to remote host.
        /// </summary>
        Connected,

        /// <summary>
        /// Running bulk configuration.
        /// </summary>
        Configuring,

        /// <summary>
        /// Shutting down in reaction to user request.
        /// </summary>
        Aborting,

        /// <summary>
        /// Finished work.
        /// </summary>
        Finished
    }

    /// <summary>
    /// The view model of the <see cref="RrasConfigurationDialog"/>.
    /// </summary>
    public interface IRrasConfigurationViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the synchronization invoker.
        /// </summary>
        System.ComponentModel.ISynchronizeInvoke SyncInvoker { get; set; }

        /// <summary>
        /// Gets a list of network address suggestions.
        /// </summary>
        BindingList<string> NetworkAddressSuggestions { get; }

        /// <summary>
        /// Gets or sets the network address.
        /// </summary>
        string NetworkAddress { get; set; }

        /// <summary>
        /// Whether the remote host needs credentials before connecting.
        /// </summary>
        bool IsAuthenticationRequired { get; }

        /// <summary>
        /// User name used to connect when authentication is required.
        /// </summary>
        string UserName { get; set; }

        /// <summary>
        /// Password used together with UserName.
        /// </summary>
        string Password { get; set; }

        /// <summary>
        /// Gets an adapter list from the server.
        /// </summary>
        BindingList<NetworkInterfaceInfo> AdapterList { get; }

        /// <summary>
        /// Gets or sets the adapter on the selected server to configure.
        /// </summary>
        NetworkInterfaceInfo Adapter { get; set; }

        /// <summary>
        /// Gets the current state.
        /// </summary>
        RrasConfigurationState State { get; }

        /// <summary>
        /// Configuration progress in percent.
        /// </summary>
        int Progress { get; }

        /// <summary>
        /// Status or error text to display for the current state.
        /// </summary>
        string Message { get; }

        /// <summary>
        /// Gets the result of the process.
        /// </summary>
        RrasConfigurationResult Result { get; }

        /// <summary>
        /// Initiate connection to a remote system.
        /// </summary>
        void Connect();

        /// <summary>
        /// Starts the RRAS configuration process.
        /// </summary>
        void Start();

        /// <summary>
        /// Cancels the current operation.
        /// </summary>
        void Cancel();
    }
}
