/*
 * Applies changed host-name and network-adapter settings from the model to the server, then
 * reports which of the applied adapters use DHCP. MainModelDataChangesChecker decides what
 * differs, each change goes out through ISystemSettingsClient, and only after that call returns is
 * the value copied into mainModel.ServerSystemSettings. Each run raises exactly one Done: a
 * success result carrying the DHCP list, or a failure result with an empty list when any step
 * throws.
 */
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults;
using Ixdalin.Vms.Frontend.OpClient.Wcf;
using Ixdalin.Net;
using System;
using System.Linq;
using System.Collections.Generic;

using log4net;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    /// <summary>
    /// Performs apply of the network configuration.
    /// </summary>
    public class ApplyNetworkSettingsTask : ExecutableTask
    {
        private readonly MainModel mainModel;
        private readonly ISystemSettingsClient systemSettingsClient;
        private readonly ILog logger = LogManager.GetLogger(typeof(ApplyNetworkSettingsTask));

        /// <summary>
        /// Creates an instance of  ApplyNetworkSettingsTask with given mainModel and systemSettingsClient
        /// </summary>
        /// <param name="mainModel">MainModel structure with new settings must be assigned</param>
        /// <param name="systemSettingsClient">System settings client.</param>
        public ApplyNetworkSettingsTask(MainModel mainModel, ISystemSettingsClient systemSettingsClient)
        {
            if (mainModel == null)
            {
                throw new ArgumentNullException("mainModel");
            }
            if (systemSettingsClient == null)
            {
                throw new ArgumentNullException("systemSettingsClient");
            }

            this.mainModel = mainModel;
            this.systemSettingsClient = systemSettingsClient;
        }

        /// <summary>
        /// Apply the initial setting of the network parameters. 
        /// After successfully applying of the configuration, raises Done("true") event.
        /// In case of error raises Done("false") event. 
        /// </summary>
        protected override void RunImpl()
        {
            try
            {
                logger.Debug("Network settings configuration task is started.");

                // Set new computer name 
                if (MainModelDataChangesChecker.IsComputerNameChanged(mainModel))
                {
                    // The host name is sent before any adapter, so if this call throws, no adapter
                    // change is attempted.
                    systemSettingsClient.SetComputerName(mainModel.SystemSettings.HostName);
                    // Update ServerSystemSettings.
                    mainModel.ServerSystemSettings.HostName = mainModel.SystemSettings.HostName;
                }

                // Get DTO for network adapter configurations that were changed
                List<Vms.Shared.WebServices.Contracts.SystemSettings.NetworkAdapterConfigurationData> changedAdapters =
                    (from adapter in MainModelDataChangesChecker.GetChangedAdapterConfigurations(mainModel)
                     select new Vms.Shared.WebServices.Contracts.SystemSettings.NetworkAdapterConfigurationData
                     {
                         Name = adapter.Name,
                         DhcpModeEnabled = adapter.IsDHCPMode,
                         IpAddress = adapter.IpAddress,
                         SubnetMask = adapter.SubnetMask,
                         DefaultGateway = adapter.DefaultGateway,
                         DnsServer = adapter.DNSServer
                     }).ToList();

                // Collects the ServerSystemSettings entries of applied adapters whose
                // DhcpModeEnabled is true. The caller receives this list in the success result.
                List<AdapterConfiguration> dhcpEnabledAdapterConfigurations = new List<AdapterConfiguration>();

                // Set new network settings for changed adapter configurations
                foreach (Vms.Shared.WebServices.Contracts.SystemSettings.NetworkAdapterConfigurationData adapterConfiguration in changedAdapters)
                {
                    // Each adapter is applied on its own. If a later one throws, earlier adapters
                    // stay applied on the server and in ServerSystemSettings, yet the run still
                    // reports failure with an empty list.
                    systemSettingsClient.SetNetworkAdapterConfiguration(adapterConfiguration.Name, adapterConfiguration);

                    // FindIndex returns -1 when no adapter has that name, and indexing with -1
                    // throws into the catch below. The same index is then used on
                    // ServerSystemSettings, so both adapter lists must hold adapters in the same
                    // order.
                    int index = mainModel.SystemSettings.AdapterConfigurations.FindIndex(0,
                        item => item.Name == adapterConfiguration.Name);

                    // Update ServerSystemSettings.
                    mainModel.ServerSystemSettings.AdapterConfigurations[index] =
                        (AdapterConfiguration)mainModel.SystemSettings.AdapterConfigurations[index].Clone();

                    // Tested on the DTO, which copied IsDHCPMode from this same model entry.
                    if (adapterConfiguration.DhcpModeEnabled)
                    {
                        dhcpEnabledAdapterConfigurations.Add(mainModel.ServerSystemSettings.AdapterConfigurations[index]);
                    }
                }

                logger.Debug("Network settings configuration task is finished.");
                RaiseDone(new ApplyNetworkSettingsTaskResult(this, true, dhcpEnabledAdapterConfigurations));
            }
            catch (Exception exception)
            {
                logger.Error(exception.Message, exception.InnerException);
                // The failure result gets a new empty list rather than null, so consumers can
                // enumerate it without a null check.
                RaiseDone(new ApplyNetworkSettingsTaskResult(this, false, new List<AdapterConfiguration>()));
            }
        }
    }
}
