/*
 * Permission queries for a user: camera-specific checks take an ICamera, while general rights and
 * integer priorities are read-only properties.
 */
using Ixdalin.Cctv.DeviceApi;

namespace Ixdalin.Vms.Shared.Infrastructure.Services
{
    public interface IUserPermissions
    {
        /// <summary>
        /// Checks permission by Guid alone, without needing a camera object.
        /// </summary>
        bool IsPermitted(System.Guid id);
        bool Presets(ICamera camera);
        bool Aux(ICamera camera);
        bool SetPresets(ICamera camera);
        int PTZControlPriority { get; }
        bool PTZControl { get; }
        bool AlarmProcessing { get; }
        int LiveAlarmPriority { get; }
        int PlaybackAlarmPriority { get; }
        bool PTZ(ICamera camera);
        bool LiveAudio(ICamera cam);
        bool Live(ICamera camera);
    }

}
