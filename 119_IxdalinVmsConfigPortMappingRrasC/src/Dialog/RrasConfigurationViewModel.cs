/*
 * View model for a dialog that connects to Routing and Remote Access on the local machine or a
 * remote one, lists its network adapters and writes port mappings to a chosen adapter. Connect
 * starts a background thread that builds an RrasConfigurator over local or WMI access, fills the
 * adapter list and moves State to Connected. Only the most recent connect thread may change state.
 * Start needs a prior successful connect, because it uses the stored configurator and the selected
 * Adapter. Cancel sets a flag that the progress callback reports back to the configuration run.
 */
using log4net;
using System;
using System.Threading;
using Ixdalin.Configuration;
using Ixdalin.HostApplication.Api;
using Ixdalin.Net;
using Ixdalin.Vms.Config.PortMapping.RrasConfiguration.Configurator;
using Ixdalin.Vms.Config.PortMapping.RrasConfiguration.Data;
using Ixdalin.Vms.Config.PortMapping.RrasConfiguration.MachineAccess;

namespace Ixdalin.Vms.Config.PortMapping.RrasConfiguration.Dialog
{
    internal class RrasConfigurationViewModel : RrasConfigurationViewModelBase
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(RrasConfigurationViewModel));
        private const string NetworkAddressUserPreference = "NetworkAddress";
        private const string UserNameUserPreference = "UserName";
        private const string NetworkAdapterUserPreference = "AdapterName";
        private readonly IMappingProvider mappingProvider;
        private RrasConfigurator rrasConfigurator;
        /// <summary>
        /// Set by Cancel; lets the configuration thread tell a user abort apart from a failed run.
        /// </summary>
        private bool requestAbort;
        /// <summary>
        /// Marks the latest connect attempt; a worker thread keeps changing state only while this
        /// still points at it. Volatile so UI-thread assignments are seen by the workers.
        /// </summary>
        private volatile Thread connectThread;

        public RrasConfigurationViewModel(IMappingProvider mappingProvider, UserPreferences userPreferences)
        {
            this.mappingProvider = mappingProvider;
            UserPreferences = userPreferences;
            // Stays Canceled unless a configuration run finishes successfully or with errors.
            Result = RrasConfigurationResult.Canceled;
            UserName = userPreferences.OfTypeString()[UserNameUserPreference, Resources.DefaultAdministratorUserName];
            // Suggestions are added in this order: the saved address, then the configuration
            // mode's remote IP if it is not local, then localhost.
            AddNetworkAddressSuggestion(userPreferences.OfTypeString()[NetworkAddressUserPreference, null]);
            if (!Network.IsLocalHostAddress(ConfigurationMode.RemoteIp))
            {
                AddNetworkAddressSuggestion(ConfigurationMode.RemoteIp);
            }
            AddNetworkAddressSuggestion("localhost");
        }

        public UserPreferences UserPreferences { get; private set; }

        public sealed override string NetworkAddress
        {
            get { return base.NetworkAddress; }
            set
            {
                base.NetworkAddress = value;
                // Clearing the marker makes a still-running attempt for the old address stop
                // changing state, so its late results cannot overwrite the new address's state.
                connectThread = null;
                SetState(RrasConfigurationState.Init, null);
                Adapter = null;
                AdapterList.Clear();
                // Only remote machines need credentials; a local address connects at once without
                // waiting for input.
                IsAuthenticationRequired = !IsLocal;
                if (IsLocal)
                {
                    Connect();
                }
            }
        }

        private void SetState(RrasConfigurationState state, string message)
        {
            State = state;
            Message = message;
        }

        private bool IsCurrentConnect()
        {
            return connectThread == Thread.CurrentThread;
        }

        private void SetConnectState(RrasConfigurationState state, string message)
        {
            if (IsCurrentConnect())
            {
                SetState(state, message);
            }
        }

        private bool IsLocal
        {
            get { return Network.IsLocalHostAddress(NetworkAddress); }
        }

        private IMachineAccess CreateMachineAccess()
        {
            if (IsLocal)
            {
                // Local access uses no credentials; remote access goes through WMI with the
                // entered user name and password.
                return new LocalMachineAccess { Enable64BitProcesses = true };
            }
            return new WmiRemoteMachineAccess(NetworkAddress, UserName, Password);
        }

        public override void Connect()
        {
            SetState(RrasConfigurationState.Connecting, Resources.Connecting);
            AdapterList.Clear();
            var thread = new Thread(ConnectAsynchronously) { Name = "ConnectRRAS" };
            // Assigned before Start, so the new thread already counts as current when it first
            // checks.
            connectThread = thread;
            thread.Start();
        }

        private void ConnectAsynchronously()
        {
            try
            {
                var configurator = new RrasConfigurator(CreateMachineAccess());
                if (configurator.IsRrasAvailable())
                {
                    if (configurator.IsFileAccessAvailable())
                    {
                        var networkInterfaces = configurator.GetNetworkInterfaces();
                        // Another Connect or an address change may have happened during the
                        // interface query; then the results are dropped without touching
                        // rrasConfigurator or the adapter list.
                        if (!IsCurrentConnect())
                        {
                            return;
                        }
                        rrasConfigurator = configurator;
                        // The adapter name saved by the last Start is passed along with the
                        // interface list.
                        ChangeAdpaterList(networkInterfaces, UserPreferences.OfTypeString()[NetworkAdapterUserPreference, null]);
                        SetConnectState(RrasConfigurationState.Connected, string.Format(Resources.Connected, NetworkAddress));
                    }
                    else
                    {
                        SetConnectState(RrasConfigurationState.Init, Resources.AccessDenied);
                    }
                }
                else
                {
                    SetConnectState(RrasConfigurationState.Init, Resources.NoRrasAvailable);
                }
                // Address and user name are saved for any attempt that ended without an exception
                // and is still current, including the no-RRAS and access-denied outcomes.
                if (!IsCurrentConnect())
                {
                    return;
                }
                UserPreferences.OfTypeString()[NetworkAddressUserPreference] = NetworkAddress;
                UserPreferences.OfTypeString()[UserNameUserPreference] = UserName;
            }
            catch (MachineAccessException ex)
            {
                Logger.InfoFormat("Error while connecting to RRAS: {0}", ex.Message);
                // An UnauthorizedAccessException inside the machine-access error is shown as
                // access denied; any other cause is shown as could-not-connect.
                SetConnectState(RrasConfigurationState.Init, ex.InnerException is UnauthorizedAccessException
                                       ? Resources.AccessDenied
                                       : Resources.CouldNotConnect);
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("Error while connecting to RRAS: {0}", ex.Message), ex);
                SetConnectState(RrasConfigurationState.Init, Resources.CouldNotConnect);
            }
        }

        public override void Start()
        {
            SetState(RrasConfigurationState.Configuring, null);
            Progress = 0;
            requestAbort = false;
            // Adapter must already be selected, since its Name is read here and saved before the
            // run begins.
            UserPreferences.OfTypeString()[NetworkAdapterUserPreference] = Adapter.Name;
            // Configuration threads are not tracked like connect threads, so their state changes
            // always apply.
            new Thread(ConfigureAsynchronously) { Name = "ConfigureRRAS" }.Start();
        }

        private void ConfigureAsynchronously()
        {
            try
            {
                SetState(RrasConfigurationState.Configuring, Resources.RrasResetting);
                var mappings = mappingProvider.GetMappings();
                // A false result means either errors or a cancelled run, and requestAbort decides
                // which. An abort returns to Connected so the user can start again, and it leaves
                // Result unchanged.
                if (rrasConfigurator.ConfigurePortMappings(Adapter, mappings, OnConfigurationProgress))
                {
                    SetState(RrasConfigurationState.Finished, Resources.FinishedSuccessfully);
                    Result = RrasConfigurationResult.Successful;
                }
                else if (requestAbort)
                {
                    SetState(RrasConfigurationState.Connected, Resources.Aborted);
                }
                else
                {
                    SetState(RrasConfigurationState.Finished, Resources.FinishedWithErrors);
                    Result = RrasConfigurationResult.Erroneous;
                    // Progress is reset only on this path. After an exception it keeps its last
                    // value.
                    Progress = 0;
                }
            }
            catch (Exception ex)
            {
                Logger.ErrorFormat("Error while configuring RRAS: {0}", ex.Message);
                Logger.Debug("Error while configuring RRAS", ex);
                SetState(RrasConfigurationState.Finished, Resources.FinishedWithErrors);
                Result = RrasConfigurationResult.Erroneous;
            }
        }

        /// <summary>
        /// Returns false once Cancel has been called and then stops updating State and Progress, so
        /// the Aborting message stays shown.
        /// </summary>
        private bool OnConfigurationProgress(int progress)
        {
            if (!requestAbort)
            {
                SetState(RrasConfigurationState.Configuring, Resources.RrasConfiguring);
                Progress = progress;
            }
            return !requestAbort;
        }

        public override void Cancel()
        {
            // Only raises the flag. The running configuration sees it at its next progress
            // callback.
            SetState(RrasConfigurationState.Aborting, Resources.Aborting);
            requestAbort = true;
        }
    }
}
