/*
 * Chooses the VRM the wizard will work with and checks that it is reachable and runs a sufficient
 * software version. RunImpl rejects configurations that hold secondary or failover VRMs, more than
 * one VRM, more than one pool, an unmanaged pool or a failover pool. With no VRM it prepares a
 * local VRM at loopback, if the app setting allows it. With exactly one VRM it uses that VRM, and
 * uses loopback when its address is the local host. Initialization then runs asynchronously.
 * OnInitializeVrmFinished stores the ports and checks the version on a thread-pool thread, and
 * mainModel.VrmDevice is set on success or on invalid credentials.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.ConfigClient.RcpPlus.RcppConnector;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.DeviceData;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.Enums;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Vrm;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer;
using log4net;
using Constants = Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.Constants;
using IDevice = Ixdalin.Vms.ConfigWizard.ConfigWizardApp.DeviceData.IDevice;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    public class VrmRunningCheckTask : ExecutableTask
    {
        private readonly ILog logger = LogManager.GetLogger(typeof(VrmRunningCheckTask));
        /// <summary>
        /// Fallback for the AddLocalVrm setting when the configuration does not supply it.
        /// </summary>
        private const bool DefaultAddLocalVrm = true;
        private const string AddLocalVrmTag = "AddLocalVrm";
        private const string RequiredMinVrmVersionTag = "RequiredMinVrmVersion";

        private readonly MainModel mainModel;
        private readonly IVrmSoftwareVersionGetter vrmSoftwareVersionGetter;
        private readonly IVrmInitializer vrmInitializer;
        private readonly IConfigurationContext configurationContext;
        private IDevice vrmDevice;
        /// <summary>
        /// Stays empty when the local VRM is checked, and is set only to a remote VRM's address.
        /// </summary>
        private string checkedVrmIpAddress = string.Empty;
        private const string VrmDisplayName = "Local VRM";
        /// <summary>
        /// Set in RunImpl and read by the initialization callback to choose which failure state to
        /// report.
        /// </summary>
        private bool isVrmAlreadyPresentInConfiguration;
        private bool isLocalVrmChecked;

        public VrmRunningCheckTask(
            MainModel mainModel,
            IConfigurationContext configurationContext,
            IVrmSoftwareVersionGetter vrmSoftwareVersionGetter,
            IVrmInitializer vrmInitializer)
        {
            this.mainModel = mainModel;
            this.configurationContext = configurationContext;
            this.vrmSoftwareVersionGetter = vrmSoftwareVersionGetter;
            this.vrmInitializer = vrmInitializer;
        }

        /// <summary>
        /// Returns false when the version query fails, when the version text is not an integer (for
        /// example "1.2"), or when the version is below the minimum. The minimum comes from the
        /// RequiredMinVrmVersion setting, falling back to the constant. Example: reported "35"
        /// against a minimum of 30 returns true.
        /// </summary>
        private bool IsVrmVersionValid()
        {
            var versionResult = vrmSoftwareVersionGetter.GetSoftwareVersion("rcpp", vrmDevice.DeviceDescriptor.IpAddress, vrmDevice.UserName, vrmDevice.Password);
            if (versionResult.Succeeded)
            {
                int vrmSoftwareVersion;
                if (!int.TryParse(versionResult.SoftwareVersion, out vrmSoftwareVersion))
                {
                    logger.ErrorFormat("Conversion of VRM software version ({0}) to integer was failed!", versionResult.SoftwareVersion);
                    return false;
                }

                var requiredSoftwareVersion = ConfigReader.GetInt(RequiredMinVrmVersionTag, Constants.RequiredMinVrmVersion);
                if (vrmSoftwareVersion >= requiredSoftwareVersion)
                {
                    return true;
                }
                
            }
            return false;
        }

        /// <summary>
        /// An invalid version ends the task without touching mainModel.VrmDevice. A valid version
        /// stores the device with the flag true.
        /// </summary>
        private void OnConnectionSucceededImpl()
        {
            logger.Debug("VRM service is running.");
            if (!IsVrmVersionValid())
            {
                logger.Debug("VRM software version is not valid.");
                RaiseDone(new VrmRunningCheckTaskResult(this, false, VrmCheckState.InvalidVersion, checkedVrmIpAddress, isLocalVrmChecked));
                return;
            }
            mainModel.VrmDevice = new KeyValuePair<IDevice, bool>(vrmDevice, true);
            RaiseDone(new VrmRunningCheckTaskResult(this, true, VrmCheckState.ConnectionSucceeded, checkedVrmIpAddress, isLocalVrmChecked));
        }

        private void OnInitializeVrmFinished(VrmInitializerResultEventArgs result)
        {
            if (result.Succeeded)
            {
                mainModel.HttpPort = result.HttpPort;
                mainModel.HttpsPort = result.HttpsPort;
                // The version query runs on a thread-pool thread, so this callback returns before
                // it starts.
                ThreadPool.QueueUserWorkItem(_ => OnConnectionSucceededImpl());
            }
            else
            {
                logger.Debug("VRM service check is failed.");
                // Result code 160 maps to InvalidCredentials. Otherwise a local VRM that is
                // already configured gives LocalVrmConnectionFailed, a local VRM that is not yet
                // configured gives LocalVrmAbsentInConfiguration, and a remote VRM gives
                // RemoteVrmConnectionFailed.
                var vrmCheckState = result.Result == 160 ? VrmCheckState.InvalidCredentials : isLocalVrmChecked ?
                                                                                    isVrmAlreadyPresentInConfiguration ? VrmCheckState.LocalVrmConnectionFailed : VrmCheckState.LocalVrmAbsentInConfiguration
                                                                                    : VrmCheckState.RemoteVrmConnectionFailed;
                
                if (vrmCheckState == VrmCheckState.InvalidCredentials)
                {
                    // With invalid credentials the device is still stored, but its flag is false.
                    mainModel.VrmDevice = new KeyValuePair<IDevice, bool>(vrmDevice, false);
                }
                // The success flag is true only for InvalidCredentials. Every other failed
                // initialization reports false.
                RaiseDone(new VrmRunningCheckTaskResult(this, vrmCheckState == VrmCheckState.InvalidCredentials, vrmCheckState, checkedVrmIpAddress, isLocalVrmChecked));
            }
        }

        protected override void RunImpl()
        {
            try
            {
                logger.Debug("VRM service is running check was started.");
                // Any secondary or failover VRM ends the task before the primary VRMs are
                // examined.
                var allSecondaryVrmEntries = configurationContext.DeviceManagement.GetAllVrm<ISecondaryVrm>();
                var allPrimaryFailoverVrmEntries = configurationContext.DeviceManagement.GetAllVrm<IPrimaryFailoverVrm>();
                var allSecondaryFailoverVrmEntries = configurationContext.DeviceManagement.GetAllVrm<ISecondaryFailoverVrm>();
                if (allSecondaryVrmEntries.Any() || allPrimaryFailoverVrmEntries.Any() || allSecondaryFailoverVrmEntries.Any())
                {
                    logger.Debug("Secondary or Failover VRMs are already present in configuration. Config Wizard should be closed.");
                    RaiseDone(new VrmRunningCheckTaskResult(this, false, VrmCheckState.SecondaryOrFailoverVrmArePresentInConfiguration));
                    return;
                }
                var allVrm = configurationContext.DeviceManagement.GetAllVrm<IVrm>().ToList();

                if (allVrm.Count == 0)
                {
                    if ( !ConfigReader.GetBool(AddLocalVrmTag, DefaultAddLocalVrm) )
                    {
                        logger.DebugFormat("Adding of local VRM is restricted by application configuration file (app settings key = '{0}').", AddLocalVrmTag);
                        RaiseDone(new VrmRunningCheckTaskResult(this, false, VrmCheckState.LocalVrmAddRestricted));
                        return;
                    }
                    // With no configured VRM, a local device at loopback is prepared and marked as
                    // not yet present in the configuration.
                    vrmDevice = DeviceFactory.CreateVrmDevice("127.0.0.1", VrmDisplayName, String.Empty, true);
                    
                    isLocalVrmChecked = true;
                    isVrmAlreadyPresentInConfiguration = false;
                }
                
                if (allVrm.Count == 1)
                {
                    var actualVrm = allVrm[0];

                    // Two or more pools stop the task. Exactly one pool continues, and zero pools
                    // throw just below.
                    if (actualVrm.VrmPools.Count() > 1)
                    {
                        logger.DebugFormat("More than one VRM pool are found in the existing configuration. Config Wizard should be closed.");
                        RaiseDone(new VrmRunningCheckTaskResult(this, false, VrmCheckState.MoreThanOnePoolConfigured));
                        return;
                    }
                    
                    var vrmPool = actualVrm.VrmPools.FirstOrDefault();
                    if (vrmPool == null)
                    {
                        // The catch at the end turns this into VrmCheckState.Error.
                        throw new InvalidOperationException("There are no VRM pools present! At least one VRM pool should be present!");
                    }
                    if (!vrmPool.Managed)
                    {
                        logger.DebugFormat("The VRM pool in the the existing configuration is undefined. Config Wizard should be closed.");
                        RaiseDone(new VrmRunningCheckTaskResult(this, false, VrmCheckState.OnePoolOfUnknownTypeConfigured));
                        return;
                    }
                    if (vrmPool.LoadBalancingMode == Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Vrm.LoadBalancingMode.Failover)
                    {
                        logger.DebugFormat("The VRM pool in the existing configuration is defined as a failover pool. Config Wizard should be closed.");
                        RaiseDone(new VrmRunningCheckTaskResult(this, false, VrmCheckState.OnePoolOfFailoverTypeConfigured));
                        return;
                    }

                    var videoNetwork = configurationContext.SystemSettingsManagement.GetVideoNetwork();
                    
                    isLocalVrmChecked = actualVrm.NetworkAddress == videoNetwork.LocalHostIPv4Address;
                    var ipAddress = isLocalVrmChecked ? "127.0.0.1" : actualVrm.NetworkAddress;
                    
                    if (!isLocalVrmChecked) { checkedVrmIpAddress = ipAddress; }
                    isVrmAlreadyPresentInConfiguration = true;

                    vrmDevice = DeviceFactory.CreateVrmDevice(ipAddress,
                                                              actualVrm.DisplayName,
                                                              actualVrm.NetworkCredential.UserName,
                                                              actualVrm.NetworkCredential.Password,
                                                              actualVrm.SecureConnection);
                }
                // Covers both the zero and the one VRM cases, and vrmDevice has been set in each
                // of them. The final state is reported from the callback.
                if (allVrm.Count <= 1)
                {
                    vrmInitializer.InitializeVrmAsynchronously(
                        vrmDevice.DeviceDescriptor.IpAddress, 
                        vrmDevice.UserName, 
                        vrmDevice.Password, 
                        "rcpp", 
                        vrmInitializer.DefaultLicenseNumbers(), 
                        OnInitializeVrmFinished);
                }

                // With two or more VRMs no initialization starts, and the task fails with
                // MoreThanOneVrmDataObject.
                if (allVrm.Count > 1)
                {
                    RaiseDone(new VrmRunningCheckTaskResult(this, false, VrmCheckState.MoreThanOneVrmDataObject));
                }
            }
            catch (Exception ex)
            {
                // Any exception thrown here, including the missing pool, is reported as Error with
                // the local and remote flags left at their defaults.
                logger.Error(ex.Message, ex.InnerException);
                RaiseDone(new VrmRunningCheckTaskResult(this, false, VrmCheckState.Error));
            }
        }
    }
}
