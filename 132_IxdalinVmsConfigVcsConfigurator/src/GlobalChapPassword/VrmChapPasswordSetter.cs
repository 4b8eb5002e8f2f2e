/*
 * Applies one CHAP password to each VRM device in a list, one device after another, and reports a
 * status for each device through a callback supplied by the caller. For each device, the proxy's
 * callback API is bridged into a Task: a proxy is created, a config login is made, and the
 * password is written under a fixed config key only after a successful login. Devices that already
 * hold the password are reported without being contacted. Failures are logged and reported as
 * Failed, and the loop carries on with the next device.
 */
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Models.GlobalChapPassword;
using Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService.VrmConnection;
using Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService.VrmConnection.Response;
using Ixdalin.Utilities;
using log4net;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Ixdalin.Vms.Config.VcsConfigurator.GlobalChapPassword
{
    public class VrmChapPasswordSetter : IChapPasswordSetter
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof (VrmChapPasswordSetter));

        private readonly IVrmProxyFactory vrmProxyFactory;
        /// <summary>
        /// Config path under which the VRM stores the iSCSI CHAP password; it is sent as the only
        /// entry of the update.
        /// </summary>
        private static readonly string VrmConfigKey = "/system/config/iscsipassword";

        public VrmChapPasswordSetter(IVrmProxyFactory vrmProxyFactory)
        {
            this.vrmProxyFactory = vrmProxyFactory ?? throw new ArgumentNullException(nameof(vrmProxyFactory));
        }

        public bool WorksWith(ChapPasswordDeviceTypes deviceType)
        {
            switch (deviceType)
            {
                case ChapPasswordDeviceTypes.Vrm:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Each device is awaited before the next one starts. Cancellation is checked before each
        /// device and ends the method without reporting the devices not yet handled. The status
        /// callback may be null.
        /// </summary>
        public async Task SetChapPasswordAsync(string chapPassword, IEnumerable<DeviceDataModel> dataModels,
            Action<DeviceDataModel, ChapPasswordStatus, string> setChapPasswordStatus, CancellationToken cancellationToken)
        {
            foreach (var dataModel in dataModels)
            {
                if (!WorksWith(dataModel.ChapPasswordDeviceType))
                {
                    continue;
                }

                try
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    // Compares against the password stored in the model, so an unchanged device
                    // gets AlreadyUpdated and no network call is made.
                    if (dataModel.ChapPassword == chapPassword)
                    {
                        setChapPasswordStatus?.Invoke(dataModel, ChapPasswordStatus.AlreadyUpdated, chapPassword);
                        continue;
                    }

                    var status = await SetChapPasswordAsync(chapPassword, dataModel);

                    setChapPasswordStatus?.Invoke(dataModel, status, chapPassword);
                }
                catch (Exception e) when (!ExceptionHandler.IsCritical(e))
                {
                    // Non-critical exceptions, including ones thrown synchronously by the proxy
                    // and passed on through the task, mark only this device as Failed.
                    Logger.Warn($"Failed to set chap password on {dataModel.DeviceDisplayName}. Exception: {e}");
                    setChapPasswordStatus?.Invoke(dataModel, ChapPasswordStatus.Failed, chapPassword);
                }
            }
        }

        /// <summary>
        /// Turns the callback-based login and update sequence into a Task whose result is the
        /// status passed to the response callback. A synchronous exception faults the task instead
        /// of escaping from this method.
        /// </summary>
        private Task<ChapPasswordStatus> SetChapPasswordAsync(string chapPassword, DeviceDataModel dataModel)
        {
            var tcs = new TaskCompletionSource<ChapPasswordStatus>();
            try
            {
                SetChapPassword(dataModel, chapPassword, (x) =>
                {
                    tcs.SetResult(x);
                });
            }
            catch (Exception e)
            {
                tcs.SetException(e);
            }

            return tcs.Task;
        }

        private void SetChapPassword(DeviceDataModel dataModel, string chapPassword,
            Action<ChapPasswordStatus> responseCallback)
        {
            var vrm = vrmProxyFactory.Create(
                dataModel.Protocol,
                dataModel.NetworkAddress,
                dataModel.UserName,
                dataModel.Password);

            // The update is sent only from inside the login callback, so it always follows a
            // successful login. A failed login reports Failed and skips the update.
            vrm.ConfigLogin(loginResponse =>
            {
                if (loginResponse.Success)
                {
                    var newSettings = new Dictionary<string, string>
                    {
                        {VrmConfigKey, chapPassword}
                    };

                    vrm.ConfigUpdate(updateResponse =>
                    {
                        var returnValue = ChapPasswordStatus.Success;
                        if (!updateResponse.Success)
                        {
                            returnValue = ChapPasswordStatus.Failed;
                            Logger.Info($"Config update on VRM {dataModel.DeviceDisplayName} failed. Status: {updateResponse.Status}");
                        }
                        responseCallback.Invoke(returnValue);
                    }, newSettings);
                }
                else
                {
                    Logger.Info($"Config login on VRM {dataModel.DeviceDisplayName} failed. Status: {loginResponse.Status}");
                    responseCallback.Invoke(ChapPasswordStatus.Failed);
                }
            });
        }
    }
}
