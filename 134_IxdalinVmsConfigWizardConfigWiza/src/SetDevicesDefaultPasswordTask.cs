/*
 * Saves the default device password settings on the server, then pushes the default password to
 * devices without a password and to the VRM device when its password is empty. RunImpl saves
 * changed settings, checks which unprotected devices really have empty passwords, and starts
 * asynchronous writes for them and for the VRM. Each write reports through OnDeviceChangePassword
 * or OnVrmChangePassword into OnPasswordChange, which stores the new passwords on the device model
 * and counts results. The task is done when the counts reach allCount, or at once when nothing is
 * to be written. RCP client disconnects are enabled for the run and turned off at the end.
 */
using Ixdalin.Vms.Client.ConfigClient.RcpPlus.RcppConnector;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.DeviceData;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.Enums;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults;
using Ixdalin.Vms.Config.DeviceStatePinger;
using Ixdalin.Vms.Config.VcsConfigurator.DefaultPassword;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
    {
    using DeviceData = Ixdalin.Vms.Config.DeviceStatePinger.DeviceData;

    public class SetDevicesDefaultPasswordTask : ExecutableTask, IConfigurationChanger
        {
        private readonly ILog logger = LogManager.GetLogger(typeof(SetDevicesDefaultPasswordTask));

        private readonly MainModel mainModel;
        private readonly IConfigurationContext configurationContext;
        private readonly IPasswordChanger passwordChanger;
        private readonly IVrmPasswordSetter vrmPasswordSetter;
        private readonly ICallSequencerManager callSequencerManager;
        private readonly ICheckEmptyPasswordsManager checkEmptyPasswordsManager;

        /// <summary>
        /// The empty password check waits at most 2000 ms plus 500 ms per checked device, so four
        /// devices wait up to 4000 ms.
        /// </summary>
        private const int WaitTimeInMsec = 2000;
        private const int WaitTimePerDeviceInMsec = 500;

        /// <summary>
        /// allCount is the number of writes expected. succeededCount and failedCount are raised
        /// from callbacks under countLock, and together they decide when Done fires.
        /// </summary>
        private volatile Int32 allCount;
        private volatile Int32 succeededCount;
        private volatile Int32 failedCount;
        private readonly object countLock = new object();

        public SetDevicesDefaultPasswordTask(MainModel mainModel, IConfigurationContext configurationContext,
            IPasswordChanger passwordChanger, IVrmPasswordSetter vrmPasswordSetter, ICallSequencerManager callSequencerManager, 
            ICheckEmptyPasswordsManager checkEmptyPasswordsManager)
            {
            this.mainModel = mainModel;
            this.configurationContext = configurationContext;
            this.passwordChanger = passwordChanger;
            this.vrmPasswordSetter = vrmPasswordSetter;
            this.callSequencerManager = callSequencerManager;
            this.checkEmptyPasswordsManager = checkEmptyPasswordsManager;
            }

        /// <summary>
        /// Maps a result back to its DeviceModel through the ChangePasswordAwareDevice set as the
        /// tag in GetDeviceData; results for devices without that wrapper are ignored and not
        /// counted.
        /// </summary>
        private void OnDeviceChangePassword(IPasswordDevice device, bool succeeded, bool serviceChanged, string newServicePassword, bool userChanged,
            string newUserPassword, bool liveChanged, string newLivePassword)
            {
            DeviceModel deviceModel = (((device as DefaultPasswordDevice)?.ChangePasswordAwareDevice) as ChangePasswordAwareDevice)?.DeviceModel;

            if (deviceModel == null)
                {
                return;
                }

            OnPasswordChange(deviceModel, succeeded, serviceChanged, newServicePassword, userChanged, newUserPassword, liveChanged, newLivePassword);
            }

        private void OnVrmChangePassword(object sender, VrmNewPasswordResultEventArgs args)
            {
            // Unsubscribes first, so each subscription made in RunImpl handles exactly one VRM
            // result.
            vrmPasswordSetter.WritingResult -= this.OnVrmChangePassword;

            // For the VRM, only the service password is stored, and only when the write succeeded;
            // user and live passwords are left alone.
            OnPasswordChange(new DeviceModel(mainModel.VrmDevice.Key), args.Succeeded, args.Succeeded, args.NewPassword, false, null, false, null);
            }

        private void OnPasswordChange(DeviceModel device, bool succeeded, bool serviceChanged, string newServicePassword, bool userChanged,
            string newUserPassword, bool liveChanged, string newLivePassword)
            {
            if (serviceChanged)
                {
                device.Password = newServicePassword;
                }

            if (userChanged)
                {
                device.UserPassword = newUserPassword;
                }

            if (liveChanged)
                {
                device.LivePassword = newLivePassword;
                }

            // The passwords are written before the count, so that Done sees every device's new password.
            bool allReported;
            lock (countLock)
                {
                if (succeeded)
                    {
                    succeededCount++;
                    }
                else
                    {
                    failedCount++;
                    }

                // The lock makes each increment and the completion check one step, so only the
                // callback that brings the total to allCount sees it reached.
                allReported = allCount == succeededCount + failedCount;
                }

            if (allReported)
                {
                logger.Debug("Config Wizard: ends setting devices default password procedure.");
                // Disconnects the RCP clients used for the writes and turns disconnects off again,
                // undoing the enable in RunImpl.
                callSequencerManager.RcpCallFactory.DisconnectAllRcpClients();
                callSequencerManager.RcpCallFactory.EnableDisconnectOfRcpClients(false);
                // For example, five writes with four successes and one failure give
                // FailureForSomeDevices with counts 4 and 1.
                DevicesPasswordSetState devicesPasswordSetState = failedCount == 0 ? DevicesPasswordSetState.SuccessForAllDevices : DevicesPasswordSetState.FailureForSomeDevices;
                RaiseDone(new SetDevicesDefaultPasswordTaskResult(this, true, devicesPasswordSetState, succeededCount, failedCount));
                }
            }

        /// <summary>
        /// Saves the enforce flag and the default password on the server only when they differ from
        /// the server copy. It then mirrors them into ServerSystemSettings so later checks see the
        /// saved values.
        /// </summary>
        private void UpdateDefaultPasswordDataInObjectRespository()
            {
            if (MainModelDataChangesChecker.IsEnforceDefaultPasswordChanged(mainModel))
                {
                configurationContext.SystemSettingsManagement.SetEnforceDefaultPassword(mainModel.SystemSettings.EnforceDefaultPassword);
                mainModel.ServerSystemSettings.EnforceDefaultPassword = mainModel.SystemSettings.EnforceDefaultPassword;
                }

            if (MainModelDataChangesChecker.IsDevicesDefaultPasswordChanged(mainModel))
                {
                configurationContext.SystemSettingsManagement.SetDefaultPassword(mainModel.SystemSettings.DevicesDefaultPassword);
                mainModel.ServerSystemSettings.DevicesDefaultPassword = mainModel.SystemSettings.DevicesDefaultPassword;
                }
            }

        protected override void RunImpl()
            {
            try
                {
                // Must run before the check below, which reads ServerSystemSettings and so needs
                // the values just saved.
                UpdateDefaultPasswordDataInObjectRespository();

                // With enforcement off or no default password, nothing is written to devices and
                // the task ends successfully.
                if (!mainModel.ServerSystemSettings.EnforceDefaultPassword || string.IsNullOrEmpty(mainModel.ServerSystemSettings.DevicesDefaultPassword))
                    {
                    logger.DebugFormat("DefaultPasswordEnforcing is turned off or default password empty. Raising done and bailing out.");
                    RaiseDone(new SetDevicesDefaultPasswordTaskResult(this, true, DevicesPasswordSetState.DefaultPasswordEnforcingTurnedOff));
                    return;
                    }

                logger.Debug("Config Wizard: starts setting devices default password procedure.");
                // The counters are reset before any write starts, so results from an earlier run
                // do not count toward this one.
                allCount = succeededCount = failedCount = 0;
                callSequencerManager.RcpCallFactory.EnableDisconnectOfRcpClients(true);
                
                // Devices that are not a decoder, encoder or streaming gateway get null from
                // GetDeviceData and are skipped.
                List<DeviceData> devicesDefaultPasswordToBeChecked = mainModel.PasswordNotProtectedDevices
                    .Select(GetDeviceData)
                    .Where(x => x != null)
                    .ToList();

                // Blocks until the empty password check has answered for every device or its
                // timeout has passed.
                List<IPasswordDevice> devicesNeedDefaultPasswordSet = GetDevicesNeedDefaultPasswordSet(devicesDefaultPasswordToBeChecked);

                allCount = devicesNeedDefaultPasswordSet.Count;

                IDevice vrmDevice = mainModel.VrmDevice.Key;

                // The VRM adds one expected result before its write starts, so its callback is
                // counted against the right total.
                if (vrmDevice != null && string.IsNullOrEmpty(vrmDevice.Password))
                    {
                    allCount++;
                    }

                if (vrmDevice != null && string.IsNullOrEmpty(vrmDevice.Password))
                    {
                    vrmPasswordSetter.WritingResult += OnVrmChangePassword;
                    // The VRM's current password, empty here, is sent as the old one.
                    vrmPasswordSetter.WriteNewPasswordAsynchronously("rcpp", vrmDevice.DeviceDescriptor.IpAddress, vrmDevice.UserName, vrmDevice.Password,
                        mainModel.SystemSettings.DevicesDefaultPassword);
                    }

                // Results come back through OnDeviceChangePassword, one per device in the array.
                passwordChanger.ChangePasswords(mainModel.SystemSettings.DevicesDefaultPassword, devicesNeedDefaultPasswordSet.ToArray(), OnDeviceChangePassword);

                // When nothing is to be written, no callback will arrive, so the cleanup and Done
                // that OnPasswordChange would do happen here instead.
                if (allCount == 0)
                    {
                    callSequencerManager.RcpCallFactory.DisconnectAllRcpClients();
                    callSequencerManager.RcpCallFactory.EnableDisconnectOfRcpClients(false);
                    }
                
                if (allCount == 0)
                    {
                    RaiseDone(new SetDevicesDefaultPasswordTaskResult(this, true, DevicesPasswordSetState.SuccessForAllDevices));
                    }
                }
            catch (Exception ex)
                {
                // Any exception ends the task with an Error result and the success flag false.
                logger.Error(ex.Message, ex.InnerException);
                RaiseDone(new SetDevicesDefaultPasswordTaskResult(this, false, DevicesPasswordSetState.Error));
                }
            }

        /// <summary>
        /// Asks the empty password check about each device and keeps the devices passed to the
        /// first callback. The other three outcomes only count the device as answered.
        /// </summary>
        private List<IPasswordDevice> GetDevicesNeedDefaultPasswordSet(List<DeviceData> devicesDefaultPasswordToBeChecked)
            {
            List<IPasswordDevice> devicesNeedDefaultPasswordSet = new List<IPasswordDevice>();
            // One count per device; with no devices the event starts set and Wait returns at once.
            CountdownEvent countdown = new CountdownEvent(devicesDefaultPasswordToBeChecked.Count);

            checkEmptyPasswordsManager.StopEvents();
            checkEmptyPasswordsManager.CheckForEmptyPasswords(devicesDefaultPasswordToBeChecked,
                (x) =>
                {
                    lock (devicesNeedDefaultPasswordSet)
                        {
                        devicesNeedDefaultPasswordSet.Add(x);
                        }
                    countdown.Signal();
                },
                (x) => countdown.Signal(),
                (x) => countdown.Signal(),
                (x) => countdown.Signal());

            // The Wait result is ignored. On timeout, devices that have not answered yet are left
            // out and do not get the default password.
            countdown.Wait(WaitTimeInMsec + WaitTimePerDeviceInMsec * devicesDefaultPasswordToBeChecked.Count);

            // Callbacks may still add devices after a timeout, so a copy is taken under the same
            // lock.
            lock (devicesNeedDefaultPasswordSet)
                {
                return new List<IPasswordDevice>(devicesNeedDefaultPasswordSet);
                }
            }

        protected override void CancelImpl()
            {
            throw new NotSupportedException();
            }

        /// <summary>
        /// True when enforcement is on and some device or the VRM lacks a password. Also true when
        /// the local enforce flag or default password differs from the server value.
        /// </summary>
        public bool HasPendingChanges
            {
            get
                {
                IDevice vrmDevice = mainModel.VrmDevice.Key;

                bool devicesDefaultPasswordWasSetToEmptyString = mainModel.ServerSystemSettings.EnforceDefaultPassword &&
                                                                 (mainModel.PasswordNotProtectedDevices.Any() ||
                                                                 (vrmDevice != null && string.IsNullOrEmpty(vrmDevice.Password)));

                return devicesDefaultPasswordWasSetToEmptyString ||
                       mainModel.ServerSystemSettings.EnforceDefaultPassword !=
                       mainModel.SystemSettings.EnforceDefaultPassword ||
                       !string.Equals(mainModel.ServerSystemSettings.DevicesDefaultPassword,
                           mainModel.SystemSettings.DevicesDefaultPassword);
                }
            }

        /// <summary>
        /// The three branches build the same data apart from the device class in the tag, and that
        /// class later decides HasLiveUser.
        /// </summary>
        private static DeviceData GetDeviceData(DeviceModel deviceModel)
            {
            if (DeviceValidationHelper.IsDecoder(deviceModel.Device.DeviceDescriptor.ProcessingType))
                {
                return DeviceData.Builder
                    .NetworkAddress(deviceModel.IpAddress)
                    .UserName(deviceModel.UserName)
                    .Password(deviceModel.Password)
                    .Protocol(deviceModel.Protocol)
                    .DeviceType(deviceModel.Device.DeviceDescriptor.DeviceType)
                    .ProgId("GCA.VIP.DeviceProxy")
                    .Tag(new ChangePasswordAwareDevice(deviceModel, PasswordDeviceClassEnum.Decoder))
                    .Create();
                }

            if (DeviceValidationHelper.IsEncoder(deviceModel.Device.DeviceDescriptor))
                {
                return DeviceData.Builder
                    .NetworkAddress(deviceModel.IpAddress)
                    .UserName(deviceModel.UserName)
                    .Password(deviceModel.Password)
                    .Protocol(deviceModel.Protocol)
                    .DeviceType(deviceModel.Device.DeviceDescriptor.DeviceType)
                    .ProgId("GCA.VIP.DeviceProxy")
                    .Tag(new ChangePasswordAwareDevice(deviceModel, PasswordDeviceClassEnum.Encoder))
                    .Create();
                }

            if (DeviceValidationHelper.IsStreamingGateway(deviceModel.Device.DeviceDescriptor))
                {
                return DeviceData.Builder
                    .NetworkAddress(deviceModel.IpAddress)
                    .UserName(deviceModel.UserName)
                    .Password(deviceModel.Password)
                    .Protocol(deviceModel.Protocol)
                    .DeviceType(deviceModel.Device.DeviceDescriptor.DeviceType)
                    .ProgId("GCA.VIP.DeviceProxy")
                    .Tag(new ChangePasswordAwareDevice(deviceModel, PasswordDeviceClassEnum.StreamingGateway))
                    .Create();
                }

            return null;
            }

        /// <summary>
        /// Adapter that lets the password changer read and write the passwords of a DeviceModel;
        /// the setters write straight through to the model.
        /// </summary>
        private class ChangePasswordAwareDevice
            : IChangePasswordAwareDevice
            {
            public ChangePasswordAwareDevice(DeviceModel deviceModel, PasswordDeviceClassEnum deviceClass)
                {
                DeviceModel = deviceModel;
                DeviceClass = deviceClass;
                }

            public DeviceModel DeviceModel { get; private set; }

            public string Descriptor { get; } = string.Empty;

            public string DisplayName { get; } = string.Empty;

            /// <summary>
            /// Decoders have no live user; every other class has one.
            /// </summary>
            public bool HasLiveUser => DeviceClass != PasswordDeviceClassEnum.Decoder;

            public PasswordDeviceClassEnum DeviceClass { get; private set; }

            public string Protocol => DeviceModel.Protocol;

            public string IpAddress => DeviceModel.IpAddress;

            public string UserPassword { get { return DeviceModel.UserPassword; } set { DeviceModel.UserPassword = value; } }

            public string Password { get { return DeviceModel.Password; } set { DeviceModel.Password = value; } }

            public string LivePassword { get { return DeviceModel.LivePassword; } set { DeviceModel.LivePassword = value; } }

            public string UserName => DeviceModel.UserName;
            }
        }
    }
