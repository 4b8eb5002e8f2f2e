/*
 * Prepares DVR devices by building one PrepareDivarDeviceTask per DVR in the model and running
 * them one after another through ExecutableTasksSequentialRunner. The task passes itself to each
 * subtask. SetConflictInfo fills a dictionary of DVR addresses to camera addresses, and the
 * runner's completion handler reads it. If the run succeeded but conflicts were recorded, the
 * result becomes a failure carrying a warning. Otherwise recording settings are generated, and any
 * non-DVR device that a DVR already records is stored in the model as a conflict, with an info
 * message. Every outcome is reported as a PrepareDivarDevicesTaskResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator.Imp;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.EventArguments;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults;
using Ixdalin.Vms.ConfigWizard.UiStrings;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Cameras;
using ObjectRepository;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Vms.ConfigurationObjects.DeviceData;
using DeviceModel = Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces.DeviceModel;
using IDevice=Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces.IDevice;
using log4net;
using MainModel = Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces.MainModel;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    public class PrepareDivarDevicesTask: ExecutableTask, Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces.IConfigurationChanger
    {
        private readonly MainModel mainModel;
        private readonly ObjectBroker broker;
        private readonly IConfigurationContext configurationContext;
        private readonly INetworkAddressValidatorFactory networkAddressValidatorFactory;
        private ExecutableTasksSequentialRunner executableTasksSequentialRunner;
        private readonly ILog logger = LogManager.GetLogger(typeof(PrepareDivarDevicesTask));
        /// <summary>
        /// Maps a DVR address to the camera addresses that conflict with it. The map is emptied at
        /// the start of each run.
        /// </summary>
        private readonly Dictionary<string, IEnumerable<string>> dvrDevicesInConflict = new Dictionary<string, IEnumerable<string>>();


        public PrepareDivarDevicesTask(MainModel mainModel, 
                                       ObjectBroker broker, 
                                       IConfigurationContext configurationContext)
        {
            this.mainModel = mainModel;
            this.broker = broker;
            this.configurationContext = configurationContext;

            networkAddressValidatorFactory = new NetworkValidatorFactory();
        }

        /// <summary>
        /// Events from any sender other than the sequential runner are ignored, and in that case
        /// this task raises no Done.
        /// </summary>
        private void OnExecutableTasksSequentialRunnerDone(object sender, TaskDoneEventArgs e)
        {
            var succeeded = e.TaskResult.Succeeded;
            if (sender is ExecutableTasksSequentialRunner)
            {
                string warningMessage = null;
                string infoMessage = null;
                if (succeeded)
                {
                    // Example: entries A→[c1, c2] and B→[c3] give the DVR list "A, B" and the
                    // camera list "c1, c2, c3".
                    if ( dvrDevicesInConflict.Count > 0 )
                    {
                        var dvrDevicesIpAddresses = string.Join(", ", dvrDevicesInConflict.Keys.ToArray());
                        List<string> cameras = new List<string>();
                        foreach ( var ipAddresses in dvrDevicesInConflict )
                        {
                            cameras.AddRange(ipAddresses.Value);
                        }
                        var camerasIpAddresses = string.Join(", ", cameras.ToArray());
                        warningMessage = string.Format(ResConfigWizardAppTasks.DEVICES_ARE_IN_CONFLICT_WITH_DVR,
                                                                               dvrDevicesIpAddresses,
                                                                               camerasIpAddresses);
                        // A run that succeeded is turned into a failure once any DVR conflict was
                        // recorded, and recording settings are not generated.
                        succeeded = false;
                    }
                    else
                    {
                        logger.Debug("Divar devices preparation: Generate recording settings.");
                        RecordingSettingsPackage.GenerateRecordingSettings(broker);

                        IDvrNetworkCameraFinder dvrNetworkCameraFinder = new DvrNetworkCameraFinder(broker);

                        var conflictDevices = new List<DeviceModel>();
                        var dvrInfo = new List<DvrInfo>();

                        foreach ( var device in mainModel.Devices )
                        {
                            // DVRs themselves are skipped. Every other device whose address the
                            // finder maps to DVR recorders becomes a conflict, and its recorders
                            // are collected.
                            if ( !DeviceValidationHelper.IsDvr(device.Device.DeviceDescriptor) &&
                                 dvrNetworkCameraFinder.TryGetDvrNetworkCameraRecorders(device.Device.DeviceDescriptor.IpAddress, out var networkCameraRecorders) )
                            {
                                conflictDevices.Add(device);
                                dvrInfo.AddRange(networkCameraRecorders);
                            }
                        }

                        // Recorders are joined in collection order without removing duplicates. A
                        // DVR that records several of the devices therefore appears once per
                        // device.
                        var dvrDevicesIpAddresses = string.Join(", ", dvrInfo.Select(d => d.Recorder.NetworkAddress).ToArray());

                        // The conflict list goes to the model even when it is empty. The info
                        // message is built only when at least one conflict exists.
                        mainModel.SetConflictDevices(conflictDevices);
                        if ( conflictDevices.Count > 0 )
                        {
                            var conflictDevicesIpAddress = string.Join(", ", conflictDevices.Select(d => d.Device.DeviceDescriptor.IpAddress).ToArray());
                            infoMessage = string.Format(ResConfigWizardAppTasks.DEVICES_ARE_IN_CONFLICT_WITH_DVR_REMOVED,
                                                                           dvrDevicesIpAddresses,
                                                                           conflictDevicesIpAddress);
                        }
                    }
                }
                logger.DebugFormat("Divar devices preparation done status = {0}.", succeeded);
                RaiseDone(new PrepareDivarDevicesTaskResult(this, succeeded, warningMessage, infoMessage));
            }
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if the same DVR address is reported twice within
        /// one run.
        /// </summary>
        public void SetConflictInfo(string dvrDeviceIpAddress, IEnumerable<string> conflictCamerasIpAddresses)
        {
            dvrDevicesInConflict.Add(dvrDeviceIpAddress, conflictCamerasIpAddresses);
        }

        private void ClearProperties()
        {
            dvrDevicesInConflict.Clear();
        }

        protected override void RunImpl()
        {
            try
            {
                var tasks = new List<ExecutableTask>();

                // Clearing here keeps conflicts from an earlier run out of this run's result.
                ClearProperties();

                foreach (var device in mainModel.Devices)
                {
                    if (DeviceValidationHelper.IsDvr(device.Device.DeviceDescriptor))
                    {
                        // Each DVR subtask gets its own validator created from the broker.
                        var networkAddressValidator = networkAddressValidatorFactory.Create(broker);
                        tasks.Add(new PrepareDivarDeviceTask(device.Device, broker, this, configurationContext, networkAddressValidator));
                    }
                }
                // With no DVRs, no runner is created and the task reports success immediately.
                if(tasks.Count > 0)
                {
                    executableTasksSequentialRunner = new ExecutableTasksSequentialRunner(tasks);
                    // The handler is attached before Run, so completion is caught even if the
                    // runner finishes during the call.
                    executableTasksSequentialRunner.Done += OnExecutableTasksSequentialRunnerDone;
                    executableTasksSequentialRunner.Run();
                    logger.Debug("Divar devices preparing was started.");
                }
                else
                {
                    logger.Debug("There are no Divar devices to be prepared!");
                    RaiseDone(new PrepareDivarDevicesTaskResult(this, true));
                }
            }
            catch(Exception ex)
            {
                logger.Error(ex.Message, ex.InnerException);
                // The exception message travels in the result as its third argument, which is the
                // warning text in the success path.
                RaiseDone(new PrepareDivarDevicesTaskResult(this, false, ex.Message));
            }
        }

        public bool HasPendingChanges
        {
            get{ return mainModel.Devices.Any(a => DeviceValidationHelper.IsDvr(a.Device.DeviceDescriptor)); }
        }
    }
}
