/*
 * Requests a camera's firmware version through the VCS device configurator as an
 * AsyncRequestResponseCommand. The request finishes at once when the read can't be started, or
 * else from the read callback. The callback only logs the outcome, and every path ends in
 * SetFinished.
 */
using Ixdalin.IoCServiceProvider;
using log4net;
using Ixdalin.Vms.Service.Server.Modules.Vcs.VcsDeviceConfigurator;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures;
using Ixdalin.Vms.Shared.Vcs.VcsAlarmRecording.Async;
namespace Ixdalin.Vms.Server.AlarmRecordingMgr
{
    internal class AsyncRequestFirmwareVersion : AsyncRequestResponseCommand
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(RequestFirmwareVersionCmd));
        private readonly string deviceIp;
        private readonly string protocol;
        /// <summary>
        /// Resolved once from the service provider when the type is first used, and shared by all
        /// instances.
        /// </summary>
        private static readonly IVcsDeviceConfiguratorController VcsDeviceConfiguratorController = ServiceProvider.GetObject<IVcsDeviceConfiguratorController>();
        public AsyncRequestFirmwareVersion(string protocol, string deviceIp)
        {
            this.protocol = protocol;
            this.deviceIp = deviceIp;
        }
        public override void SendRequest()
        {
            // When the read cannot be started, the request is finished here with a warning.
            if(!VcsDeviceConfiguratorController.ReadFirmwareVersion(protocol, deviceIp, OnFirmwareVersionRead))
            {
                Logger.WarnFormat("Requesting firmware version for camera '{0}' is currently not possible.",
                                  deviceIp);
                SetFinished();
            }
        }
        private void OnFirmwareVersionRead(VcsFirmwareReadResponse firmwareReadResponse)
        {
            try
            {
                if(!firmwareReadResponse.Success)
                {
                    Logger.WarnFormat("Reading firmware version of camera '{0}' failed.", deviceIp);
                    return;
                }
                if(Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat("Firmware version of camera '{0}' has been retrieved (version is '{1}')", deviceIp, firmwareReadResponse.FirmwareVersion);
                }
            }
            finally
            {
                // Placed in finally so that success, failure and any exception while logging all
                // finish the request.
                SetFinished();
            }
        }
    }
}
