/*
 * Gives the alarm service read access to the logged-on user's alarm settings and the system's
 * alarm settings, decides for each alarm whether it opens by itself, and resolves resource display
 * names.
 */
using System;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;
using Ixdalin.Vms.Shared.UserService.Objects;

namespace Ixdalin.Vms.Client.Services.AlarmService
{
    /// <summary>
    /// The alarm settings of the logged-on user and of the system.
    /// </summary>
    public interface IAlarmConfigurationProvider
    {
        bool InterruptScreenSaver { get; }

        AlarmMode AlarmMode { get; }

        AlarmDisplayMode AlarmDisplayMode { get; }

        int AlarmMaxCameos { get; }

        int AlarmAudioRepeatTime { get; }

        bool RepeatAlarmAudio { get; }

        int AlarmPlaybackRewindTime { get; }

        bool IsAutoPopupAlarm(IAlarmItem alarm);

        /// <summary>
        /// Takes both the resource id and the server id, because resources are looked up per
        /// server.
        /// </summary>
        string GetResourceDisplayname(Guid resourceId, Guid serverId);
    }
}
