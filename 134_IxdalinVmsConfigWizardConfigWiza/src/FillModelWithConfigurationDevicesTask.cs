/*
 * Fills the main model's ConfigurationDevices dictionary from the configuration context, one
 * device group after another: encoders whose Prog equals "GCA.VIP.DeviceProxy" (treated as
 * cameras), then all decoders, then all DVR servers, and last the streaming gateways through
 * FillModelWithConfigurationDevicesTaskHelper. For each source device that is not yet a key, it
 * builds a DeviceData, has the device creator create a device, copies the source's network
 * credentials onto it and stores a device model under the source object as key.
 * UpdateRelatedConfigurationDevicesTaskHelper later walks this same dictionary to compare and
 * write back passwords. Any exception is logged and reported through RaiseDone(false), and
 * cancelling is not supported.
 */
#region

using System;

using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.DeviceData;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Decoder;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Dvr;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Encoder;
using Device = Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces.DeviceModel;
using log4net;

#endregion

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    public class FillModelWithConfigurationDevicesTask : ExecutableTask
    {
        private readonly MainModel mainModel;
        private readonly IConfigurationContext configurationContext;
        private readonly IDeviceCreator deviceCreator;
        private readonly ILog logger = LogManager.GetLogger(typeof(FillModelWithConfigurationDevicesTask));

        /// <summary>
        /// Public constructor
        /// </summary>
        public FillModelWithConfigurationDevicesTask(MainModel mainModel,
            IConfigurationContext configurationContext,
            IDeviceCreator deviceCreator)
        {
            this.mainModel = mainModel;
            this.configurationContext = configurationContext;
            this.deviceCreator = deviceCreator;
        }

        /// <summary>
        /// Execution - Start the process
        /// </summary>
        protected override void RunImpl()
        {
            // One try covers all groups, and entries are added to the model as they are built, so
            // a failure partway leaves the devices added so far in the dictionary while the task
            // still reports failure.
            try
            {
                // Cameras
                foreach (var camera in configurationContext.DeviceManagement.GetEncoders<IEncoder>(
                    encoder => !String.IsNullOrEmpty(encoder.Prog) && encoder.Prog == "GCA.VIP.DeviceProxy"))
                {
                    // Skipping keys already present keeps Add from meeting a duplicate, so a
                    // second run adds only new devices and leaves existing model entries, with any
                    // passwords edited in them, as they are.
                    if (!mainModel.ConfigurationDevices.ContainsKey(camera))
                    {
                        // A null VsdkDeviceTypeName falls back to ScanDeviceTypeEnum.Unknown;
                        // cameras use StreamProcessingType.Transition, while decoders use Playback
                        // and DVRs and gateways use Default.
                        var deviceData = new DeviceData.DeviceData(camera.DeviceType,
                            camera.VsdkDeviceTypeName ?? ScanDeviceTypeEnum.Unknown,
                            null,
                            camera.NetworkAddress,
                            camera.Prog,
                            camera.DisplayName,
                            camera.DisplayName,
                            StreamProcessingType.Transition,
                            null,
                            false,
                            camera.HasAudio);
                        var cameraDevice = deviceCreator.CreateDevice(deviceData);
                        // A source with a null NetworkCredential throws here and ends the whole
                        // run in the catch block.
                        cameraDevice.UserName = camera.NetworkCredential.UserName;
                        cameraDevice.Password = camera.NetworkCredential.Password;

                        var device = new Device(cameraDevice);
                        // A camera may implement IUserPasswordDevice, ILivePasswordDevice, both or
                        // neither; for any interface it lacks, the matching password on the model
                        // stays unset.
                        var userPassDevice = camera as IUserPasswordDevice;

                        if (userPassDevice != null)
                        {
                            device.UserPassword = userPassDevice.UserPassword;
                        }

                        var liveDevice = camera as ILivePasswordDevice;

                        if (liveDevice != null)
                        {
                            device.LivePassword = liveDevice.LivePassword;
                        }

                        mainModel.ConfigurationDevices.Add(camera, device);
                    }
                }

                // Decoders
                foreach (var decoder in configurationContext.DeviceManagement.GetAllDecoders())
                {
                    if (!mainModel.ConfigurationDevices.ContainsKey(decoder))
                    {
                        var deviceData = new DeviceData.DeviceData(decoder.DeviceType,
                            decoder.VsdkDeviceTypeName ?? ScanDeviceTypeEnum.Unknown,
                            null,
                            decoder.NetworkAddress,
                            decoder.ProgId,
                            decoder.DisplayName, decoder.DisplayName, StreamProcessingType.Playback,
                            null,
                            false,
                            decoder.HasAudio);
                        var decoderDevice = deviceCreator.CreateDevice(deviceData);
                        decoderDevice.UserName = decoder.NetworkCredential.UserName;
                        decoderDevice.Password = decoder.NetworkCredential.Password;
                        // Decoders expose UserPassword directly, so it is copied without a cast,
                        // and no live password is taken.
                        mainModel.ConfigurationDevices.Add(decoder,
                            new Device(decoderDevice) { UserPassword = decoder.UserPassword });
                    }
                }

                // DVR server
                foreach (var dvr in configurationContext.DeviceManagement.GetAllDvrServer())
                {
                    if (!mainModel.ConfigurationDevices.ContainsKey(dvr))
                    {
                        // DVR servers pass 0 as the first argument, use their DeviceType in the
                        // type-name slot (Unknown when null) and never claim audio.
                        var deviceData = new DeviceData.DeviceData(0,
                            dvr.DeviceType ?? ScanDeviceTypeEnum.Unknown, null,
                            dvr.NetworkAddress,
                            dvr.ProgId,
                            dvr.DisplayName,
                            dvr.DisplayName, StreamProcessingType.Default,
                            null,
                            false,
                            false);
                        var dvrDevice = deviceCreator.CreateDevice(deviceData);
                        dvrDevice.UserName = dvr.NetworkCredential.UserName;
                        dvrDevice.Password = dvr.NetworkCredential.Password;
                        mainModel.ConfigurationDevices.Add(dvr, new Device(dvrDevice));
                    }
                }

                // The helper throws ArgumentNullException on null arguments; that exception is
                // caught below like any other failure.
                FillModelWithConfigurationDevicesTaskHelper.FillModelWithStreamingGateways(mainModel,
                    configurationContext, deviceCreator);

                // Success is reported only after all four device groups have been processed
                // without an exception.
                RaiseDone(true);
            }
            catch (Exception e)
            {
                logger.Error(e.Message, e.InnerException);
                RaiseDone(false);
            }
        }

        /// <summary>
        /// Cancel execution
        /// </summary>
        protected override void CancelImpl()
        {
            // Cancel is not supported; a caller that cancels this task gets a
            // NotSupportedException.
            throw new NotSupportedException();
        }
    }
}
