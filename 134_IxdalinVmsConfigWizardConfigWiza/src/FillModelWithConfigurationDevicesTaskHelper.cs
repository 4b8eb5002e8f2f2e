/*
 * Adds to the main model the streaming gateways of every VRM's default pool, as returned by
 * TasksHelper.GetDefaultPool. Each gateway follows the same pattern as the other device groups: it
 * is skipped when already a key, otherwise described by a DeviceData, created by the device
 * creator, given the gateway's network credentials and stored in a device model keyed by the
 * gateway. Unlike the other groups, it passes the gateway's SupportsHttps flag and copies both the
 * user and the live password.
 */
#region

using System;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.DeviceData;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Vrm;
using Device = Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces.DeviceModel;

#endregion

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    public static class FillModelWithConfigurationDevicesTaskHelper
    {
        /// <summary>
        /// Fills model with devices.
        /// </summary>
        public static void FillModelWithStreamingGateways(MainModel mainModel,
            IConfigurationContext configurationContext,
            IDeviceCreator deviceCreator)
        {
            // All three arguments are checked before anything is added, so a null argument leaves
            // the model unchanged.
            if (mainModel == null)
            {
                throw new ArgumentNullException("mainModel");
            }

            if (configurationContext == null)
            {
                throw new ArgumentNullException("configurationContext");
            }

            if (deviceCreator == null)
            {
                throw new ArgumentNullException("deviceCreator");
            }

            // Only the default pool of each VRM is read, so gateways in other pools are not added.
            foreach (var vrm in configurationContext.DeviceManagement.GetAllVrm<IVrm>())
            {
                foreach (
                    var sg in
                        TasksHelper.GetDefaultPool(vrm).StreamingGateways)
                {
                    // If the same gateway object appears under more than one VRM, this check adds
                    // it only once.
                    if (!mainModel.ConfigurationDevices.ContainsKey(sg))
                    {
                        var deviceData = new DeviceData.DeviceData(sg.DeviceType, sg.VsdkDeviceTypeName ?? ScanDeviceTypeEnum.Unknown, null,
                            sg.NetworkAddress,
                            sg.ProgId, sg.DisplayName, sg.DisplayName, StreamProcessingType.Default,
                            null,
                            sg.SupportsHttps,
                            sg.HasAudio);
                        var streamingGateway = deviceCreator.CreateDevice(deviceData);
                        streamingGateway.UserName = sg.NetworkCredential.UserName;
                        streamingGateway.Password = sg.NetworkCredential.Password;
                        // Both the user and the live password are kept on the model entry so that
                        // the password helpers can compare them with the gateway and write them
                        // back later.
                        mainModel.ConfigurationDevices.Add(sg,
                            new Device(streamingGateway)
                            {
                                UserPassword = sg.UserPassword,
                                LivePassword = sg.LivePassword
                            });
                    }
                }
            }
        }
    }
}
