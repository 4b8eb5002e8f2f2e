/*
 * Stages a local MVS device in the main model during an upgrade, so a later step can add it to the
 * configuration. It stages one only when none is staged yet, the options ask for it, and the
 * configuration holds no MVS of its own. The configured path must also pass the validation rule.
 * The device gets default credentials and, where its host is a local host address, the local
 * adapter's IP instead. Each skip is logged and still counts as success; only an exception ends
 * the task with failure.
 */
using Ixdalin.Net;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.DeviceData;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
using System.Windows.Controls;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If;
using log4net;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
    {
    public class PrepareLocalMobileVideoServiceDeviceTask : ExecutableTask
        {
        private readonly ILog logger = LogManager.GetLogger(typeof(PrepareLocalMobileVideoServiceDeviceTask));

        /// <summary>
        /// Credentials given to the staged device; PrepareLocalMobileVideoServiceTask passes them
        /// on to CreateMobileVideoService.
        /// </summary>
        private const string DefaultUserName = "SDK";
        private const string DefaultPassword = "SDK";
        private const string LocalMvs = "ConfigWizardLocalMvs";

        private readonly MainModel mainModel;
        private readonly IConfigurationContext configurationContext;
        private readonly ValidationRule mvsUriValidationRule;
        private readonly IOptionsProvider optionsProvider;

        public PrepareLocalMobileVideoServiceDeviceTask(MainModel mainModel, IConfigurationContext configurationContext, 
            ValidationRule mvsUriValidationRule, IOptionsProvider optionsProvider)
            {
            this.mainModel = mainModel;
            this.configurationContext = configurationContext;
            this.mvsUriValidationRule = mvsUriValidationRule;
            this.optionsProvider = optionsProvider;
            }
            
        protected override void RunImpl()
            {
            try
                {
                // A device that is already staged is left as it is, so running the task again does
                // not replace it.
                if (mainModel.MvsDevice == null)
                    {
                    var startupMode = optionsProvider.GetMode();
                    if (startupMode == StartupMode.Upgrade && optionsProvider.ShouldLocalMvsBeAdded())
                        {
                        // MVS should not be added if config already contain other mvss
                        var mobileVideoServices = new List<Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.OtherDevices.IMobileVideoService>(configurationContext.DeviceManagement.GetAllMobileVideoService());
                        // The list is built from GetAllMobileVideoService only to count it; any
                        // existing entry blocks the local one.
                        if (mobileVideoServices.Count == 0)
                            {
                            string mvsPath = optionsProvider.GetLocalMvsPath();

                            var validationResult = mvsUriValidationRule.Validate(mvsPath, CultureInfo.CurrentCulture);
                            if (validationResult.IsValid)
                                {
                                // The path is parsed only after validation passed. UriBuilder lets
                                // the host be swapped while scheme, port and path stay the same.
                                var urlBuilder = new UriBuilder(new Uri(mvsPath));
                                // The host is swapped only when the adapter exists and has a
                                // non-empty IP; otherwise the local address is kept.
                                if (Network.IsLocalHostAddress(urlBuilder.Host) && mainModel.LocalHostNetworkAdapter != null && !string.IsNullOrEmpty(mainModel.LocalHostNetworkAdapter.IpAddress))
                                    {
                                    // 0.0.0.0, 127.0.0.1 addresses are unreachable from clients.
                                    urlBuilder.Host = mainModel.LocalHostNetworkAdapter.IpAddress;
                                    }

                                // Only the display name, processing type and rebuilt URL carry
                                // values; the other strings are empty and the id is zero.
                                var deviceData = new DeviceData.DeviceData(
                                    deviceId: 0,
                                    displayName: LocalMvs,
                                    dnsName: string.Empty,
                                    deviceType: string.Empty,
                                    descriptor: string.Empty,
                                    property: string.Empty,
                                    protocol: string.Empty,
                                    processingType: StreamProcessingType.Internal,
                                    url: urlBuilder.Uri.ToString(),
                                    isPasswordProtected: false,
                                    underFirewall: false);
                                // The Device host comes from the URL host, which may already have
                                // been replaced.
                                mainModel.MvsDevice = new Device(null, urlBuilder.Host, deviceData) { UserName = DefaultUserName, Password = DefaultPassword };
                                }
                            else
                                {
                                logger.Info("Local MVS device was not added: problems with local MVS url.");
                                }
                            }
                        else
                            {
                            logger.Info("Local MVS device was not added: configuration contain other MVSs.");
                            }
                        }
                    else
                        {
                        logger.Info($"Local MVS device was not added: StartupMode is {startupMode}, ShouldLocalMvsBeAdded: {optionsProvider.ShouldLocalMvsBeAdded()}");
                        }
                    }
                else
                    {
                    logger.Info($"Local MVS device already configured by ConfigWizard.");
                    }

                // Success is raised on every branch, including the skipped ones, so the wizard
                // goes on.
                RaiseDone(true);
                }
            catch (Exception ex)
                {
                logger.Error(ex.Message, ex.InnerException);
                RaiseDone(false);
                }
            }

        protected override void CancelImpl()
            {
            // Cancelling is not supported; calling it throws.
            throw new NotSupportedException();
            }
        }
    }
