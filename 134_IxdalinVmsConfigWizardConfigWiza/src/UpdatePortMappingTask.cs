/*
 * Stores the wizard's port-mapping choices (enabled flag, local adapter address and external
 * address or DNS name) in the system settings, then asks the port mapping manager to update its
 * mappings and warns when devices remain unmapped. HasPendingChanges reads the stored settings
 * back and compares them with the model to tell whether running the task would change anything.
 * Failures are logged and reported through RaiseDone(false), and cancelling is not supported.
 */
#region

using System;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
using Ixdalin.Vms.ConfigWizard.UiStrings;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.SystemSettings;
using Ixdalin.Vms.Frontend.Shared.PortAllocation;

using log4net;

#endregion

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    /// <summary>
    /// Task, which updates the port mappings
    /// </summary>
    public class UpdatePortMappingTask : ExecutableTask, IConfigurationChanger
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(UpdatePortMappingTask));

        private readonly MainModel mainModel;
        private readonly IConfigurationContext configurationContext;
        private readonly IPortMappingManager portMappingManager;

        /// <summary>
        /// Public constructor
        /// </summary>
        public UpdatePortMappingTask(MainModel mainModel,
            IConfigurationContext configurationContext,
            IPortMappingManager portMappingManager)
        {
            this.mainModel = mainModel;
            this.configurationContext = configurationContext;
            this.portMappingManager = portMappingManager;
        }

        /// <summary>
        /// Execution - Start the process
        /// </summary>
        protected override void RunImpl()
        {
            try
            {
                // Unlike HasPendingChanges, this line does not check LocalHostNetworkAdapter for
                // null; a null adapter throws here and the task reports failure.
                configurationContext.SystemSettingsManagement.SetPortMappingSettings(mainModel.EnablePortMapping,
                    mainModel.LocalHostNetworkAdapter.IpAddress,
                    mainModel.ServerExternalAddressOrDnsName);

                portMappingManager.UpdatePortMappings();

                //Show an information that unmapped addresses are present after port mapping was updated
                if (portMappingManager.UnmappedDevices.Count > 0)
                {
                    // Unmapped devices only produce a warning with their count; with, for example,
                    // 3 unmapped devices, the warning is logged and the task still reports
                    // success.
                    Logger.WarnFormat(ResConfigWizardAppTasks.PortMappingUnmappedAdressesFormatString,
                        portMappingManager.UnmappedDevices.Count);
                }

                RaiseDone(true);
            }
            catch (Exception e)
            {
                Logger.Error(e.Message, e.InnerException);
                RaiseDone(false);
            }
        }

        /// <summary>
        /// Cancel execution
        /// </summary>
        protected override void CancelImpl()
        {
            // Cancel is not supported and throws NotSupportedException.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Checks for pending changes
        /// </summary>
        public bool HasPendingChanges
        {
            get
            {
                // The stored settings are fetched again on every read, so the result follows the
                // current configuration rather than a cached copy.
                IPortMappingSettings currentPortMappingSettings =
                    configurationContext.SystemSettingsManagement.GetPortMappingSettings();

                // The static Equals treats two nulls as equal and a single null as different, so
                // missing values compare without throwing.
                bool portMappingEnableFlagChanged = !Equals(currentPortMappingSettings.PortMappingEnabled, mainModel.EnablePortMapping);

                // With no local adapter selected, the local address never counts as changed.
                bool serverLocalAddressChanged = mainModel.LocalHostNetworkAdapter != null
                                            && !Equals(currentPortMappingSettings.ServerLocalAddress, mainModel.LocalHostNetworkAdapter.IpAddress);

                bool externalAddressChanged = !Equals(currentPortMappingSettings.ServerExternalAddressOrDnsName,
                    mainModel.ServerExternalAddressOrDnsName);

                // A difference in any one of the three settings is enough to report pending
                // changes.
                return portMappingEnableFlagChanged || serverLocalAddressChanged || externalAddressChanged;
            }
        }
    }
}
