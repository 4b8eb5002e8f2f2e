/*
 * Command that makes sure a camera's firmware version is known. If the configuration provider
 * reports Unknown for the device address, it runs an AsyncRequestFirmwareVersion and blocks for up
 * to 5 seconds waiting for it. Timeouts and exceptions are only logged, so Execute does not throw
 * into the queue that runs it.
 */
using System;
using log4net;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Core.CommandExecutor;
using Ixdalin.Vms.Service.Server.Modules.Vcs.VcsDeviceConfigurator;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures;
using Ixdalin.Vms.Shared.Vcs.VcsAlarmRecording.Async;
namespace Ixdalin.Vms.Server.AlarmRecordingMgr
{
    internal class RequestFirmwareVersionCmd : ICmd
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(RequestFirmwareVersionCmd));
        private readonly string protocol;
        private readonly string deviceIp;
        /// <summary>
        /// Resolved once per type from the service provider and shared by all commands.
        /// </summary>
        private static readonly IVcsDeviceConfiguration VcsDeviceConfigurationProvider = ServiceProvider.GetObject<IVcsDeviceConfiguration>();
        /// <summary>
        /// Upper bound for blocking on the async request in Execute.
        /// </summary>
        private static TimeSpan maxWaitTime = TimeSpan.FromSeconds(5);
        public RequestFirmwareVersionCmd(string protocol, string deviceIp)
        {
            this.protocol = protocol;
            this.deviceIp = deviceIp;
        }
        public void Execute()
        {
            try
            {
                VcsEncoderFirmwareVersion.Version firmwareVersion = VcsDeviceConfigurationProvider.GetFirmwareVersion(deviceIp);
                // Only an Unknown version triggers a request; a known version is just logged at
                // debug level.
                if(firmwareVersion.Equals(VcsEncoderFirmwareVersion.Version.Unknown))
                {
                    var request = new AsyncRequestFirmwareVersion(protocol, deviceIp);
                    var task = request.RunAsTaskAsync();
                    // On timeout the wait ends and only an error is logged; the task itself is not
                    // cancelled here.
                    if(!task.Wait(maxWaitTime))
                    {
                        Logger.ErrorFormat("Could not retrieve firmware version for camera '{0}' within {1} seconds.", deviceIp, maxWaitTime.TotalSeconds);
                    }
                }
                else if(Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat("Firmware version of camera '{0}' is already known (version '{1}')", deviceIp, firmwareVersion);
                }
            }
            catch(Exception ex)
            {
                Logger.Error("Exception when trying to retrieve firmware version of camera " + deviceIp + "!", ex);
            }
        }
        /// <summary>
        /// Used whenever the command is formatted into log text, such as the debug trace in
        /// AsyncCommandExecutor.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Retrieve firmware version command | camera = '{0}'", deviceIp ?? string.Empty);
        }
    }
}
