/*
 * Moves the configuration to a newly chosen local network adapter and then updates passwords. The
 * video network stores the current local host IPv4 address. When the adapter in mainModel has a
 * different address, every VRM, streaming gateway and VRM storage in each VRM's default pool that
 * uses the old address is switched to the new one. The old address is also replaced inside their
 * display names, and the video network is then rewritten. HasPendingChanges applies the same
 * address comparison plus the password check, so it predicts whether RunImpl would change
 * anything.
 */
namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    #region Usings

    using System;
    using System.Collections.Generic;

    using Ixdalin.Net;
    using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.DeviceData;
    using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
    using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If;
    using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices;
    using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.StreamingGateway;
    using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Vrm;
    using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.SystemSettings;

    using log4net;

    using IDevice = Ixdalin.Vms.ConfigWizard.ConfigWizardApp.DeviceData.IDevice;

    #endregion

    /// <summary>
    /// Task which implements <see cref="IConfigurationChanger" /> interface. 
    /// </summary>
    public class UpdateRelatedConfigurationDevicesTask : ExecutableTask, IConfigurationChanger
    {
        #region Constants

        /// <summary>
        /// Passed to FullNetworkAddress.TryParse as the port to use when a streaming gateway's
        /// address string gives none.
        /// </summary>
        private const int DefaultPort = 8756;
        private readonly ILog logger = LogManager.GetLogger(typeof(UpdateRelatedConfigurationDevicesTask));

        #endregion

        #region Fields

        private readonly MainModel mainModel;
        private readonly IConfigurationContext configurationContext;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateRelatedConfigurationDevicesTask"/> class.
        /// </summary>
        /// <param name="mainModel">The main model.</param>
        /// <param name="configurationContext">The configuration context.</param>
        public UpdateRelatedConfigurationDevicesTask(
            MainModel mainModel, 
            IConfigurationContext configurationContext)
        {
            this.mainModel = mainModel;
            this.configurationContext = configurationContext;
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets a value indicating whether pending changes exist or not.
        /// </summary>
        public bool HasPendingChanges
        {
            get
            {
                IVideoNetwork videoNetwork =
                    configurationContext.SystemSettingsManagement.GetVideoNetwork();

                // A null adapter means no adapter was chosen, so only the password check can make
                // this true.
                return (mainModel.LocalHostNetworkAdapter != null &&
                        videoNetwork.LocalHostIPv4Address != mainModel.LocalHostNetworkAdapter.IpAddress) ||
                       UpdateRelatedConfigurationDevicesTaskHelper.HasPasswordsPendingChanges(mainModel);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Internal implementation of UpdateRelatedConfigurationDevicesTask.
        /// </summary>
        protected override void RunImpl()
        {
            try
            {
                // Every comparison below uses this old address. SetVideoNetwork runs only after
                // all devices have been updated.
                IVideoNetwork localSystemNetworkInfo =
                    configurationContext.SystemSettingsManagement.GetVideoNetwork();

                // Like HasPendingChanges, no chosen adapter counts as no address change;
                // passwords are still updated below.
                if (mainModel.LocalHostNetworkAdapter != null &&
                    localSystemNetworkInfo.LocalHostIPv4Address != mainModel.LocalHostNetworkAdapter.IpAddress)
                {
                    foreach (IVrm vrm in configurationContext.DeviceManagement.GetAllVrm<IVrm>())
                    {
                        IVrmPool vrmPool = TasksHelper.GetDefaultPool(vrm);

                        if (vrm.NetworkAddress == localSystemNetworkInfo.LocalHostIPv4Address)
                        {
                            vrm.DisplayName =
                                vrm.DisplayName.Replace(vrm.NetworkAddress, mainModel.LocalHostNetworkAdapter.IpAddress);

                            vrm.SetNetworkAddress(mainModel.LocalHostNetworkAdapter.IpAddress);

                            // The logged name is the one already rewritten.
                            logger.DebugFormat(
                                "VRM (VRM name = '{0}') network address is updated. Old value = {1}, new value = {2}.",
                                vrm.DisplayName,
                                localSystemNetworkInfo.LocalHostIPv4Address,
                                mainModel.LocalHostNetworkAdapter.IpAddress);

                            // Update VRM device as well if its IP address differs
                            if (mainModel.VrmDevice.Key.DeviceDescriptor.IpAddress !=
                                mainModel.LocalHostNetworkAdapter.IpAddress)
                            {
                                // A KeyValuePair cannot be modified, so a copy of the device
                                // carrying the new IP address is paired with the old Value.
                                mainModel.VrmDevice = new KeyValuePair<IDevice, bool>(
                                    DeviceFactory.CreateDevice(
                                        mainModel.VrmDevice.Key,
                                        mainModel.LocalHostNetworkAdapter.IpAddress),
                                    mainModel.VrmDevice.Value);
                            }
                        }

                        // Gateways are checked for every VRM, whether or not the VRM's own address
                        // matched.
                        foreach (var streamingGateway in vrmPool.StreamingGateways)
                        {
                            FullNetworkAddress localGatewayNetworkAddress;

                            // A gateway address that cannot be parsed is logged and left
                            // unchanged.
                            if (!FullNetworkAddress.TryParse(
                                streamingGateway.NetworkAddress, DefaultPort, out localGatewayNetworkAddress))
                            {
                                logger.DebugFormat(
                                    "Streaming gateway (Streaming gateway name = '{0}') network address ({1}) could not be parsed.",
                                    streamingGateway.DisplayName,
                                    streamingGateway.NetworkAddress);
                            }
                            else if (localGatewayNetworkAddress.Host == localSystemNetworkInfo.LocalHostIPv4Address)
                            {
                                string localHostFullNetworkAddress =
                                    new FullNetworkAddress(
                                        mainModel.LocalHostNetworkAdapter.IpAddress,
                                        localGatewayNetworkAddress.Port).ToString();

                                // The parsed host, not the full address string, is the text
                                // replaced in the display name.
                                streamingGateway.DisplayName =
                                    streamingGateway.DisplayName.Replace(
                                        localGatewayNetworkAddress.Host, mainModel.LocalHostNetworkAdapter.IpAddress);

                                streamingGateway.SetNetworkAddress(localHostFullNetworkAddress);

                                logger.DebugFormat(
                                    "Streaming gateway (Streaming gateway name = '{0}') network address is updated. Old value = {1}, new value = {2}.",
                                    streamingGateway.DisplayName,
                                    localGatewayNetworkAddress,
                                    localHostFullNetworkAddress);
                            }
                        }

                        // Storages follow the same exact-match rule as the VRM itself.
                        foreach (IVrmStorage vrmStorage in vrmPool.VrmStorages)
                        {
                            if (vrmStorage.NetworkAddress == localSystemNetworkInfo.LocalHostIPv4Address)
                            {
                                vrmStorage.DisplayName =
                                    vrmStorage.DisplayName.Replace(
                                        vrmStorage.NetworkAddress, mainModel.LocalHostNetworkAdapter.IpAddress);

                                vrmStorage.SetNetworkAddress(mainModel.LocalHostNetworkAdapter.IpAddress);

                                logger.DebugFormat(
                                    "VRM storage (VRM storage name = '{0}') network address is updated. Old value = {1}, new value = {2}.",
                                    vrmStorage.DisplayName,
                                    localSystemNetworkInfo.LocalHostIPv4Address,
                                    mainModel.LocalHostNetworkAdapter.IpAddress);
                            }
                        }
                    }

                    // The video network is written only after the device loop, so it is never
                    // changed while devices still use the old address.
                    configurationContext.SystemSettingsManagement.SetVideoNetwork(
                        mainModel.LocalHostNetworkAdapter.NetworkAdapterId,
                        mainModel.LocalHostNetworkAdapter.NetworkAdapterName,
                        mainModel.LocalHostNetworkAdapter.IpAddress);

                    logger.DebugFormat(
                        "Video network object updated ({0}; {1}; {2}).",
                        mainModel.LocalHostNetworkAdapter.NetworkAdapterId,
                        mainModel.LocalHostNetworkAdapter.NetworkAdapterName,
                        mainModel.LocalHostNetworkAdapter.IpAddress);

                    logger.DebugFormat(
                        "Update of related configuration devices was succeeded. New local host network adapter address is set ({0}).",
                        mainModel.LocalHostNetworkAdapter.IpAddress);
                }
                else
                {
                    // This branch is taken when the addresses are equal or no adapter was chosen;
                    // the logged address is the unchanged stored one.
                    logger.DebugFormat(
                        "Update of related configuration devices was not actually performed. Local host network adapter address equals ({0}).",
                        localSystemNetworkInfo.LocalHostIPv4Address);
                }

                // Passwords are updated in both branches.
                UpdateRelatedConfigurationDevicesTaskHelper.UpdatePasswords(mainModel);

                RaiseDone(true);
            }
            catch (Exception x)
            {
                // There is no rollback, so devices updated before an exception keep their new
                // addresses while the task reports false.
                logger.Error(x.Message, x.InnerException);
                RaiseDone(false);
            }
        }

        #endregion
    }
}
