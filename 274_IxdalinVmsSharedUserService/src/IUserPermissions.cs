using System;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.DeviceApi.DeviceData;
using Ixdalin.Vms.Core;
using ObjectRepository.Packages.Core;
using ICamera = Ixdalin.Cctv.DeviceApi.ICamera;

namespace Ixdalin.Vms.Shared.UserService
{
    /// <summary>
    /// What the logged-on user may do. Members without a camera argument are user-wide settings;
    /// methods taking a camera are answered for that camera.
    /// </summary>
    public interface IUserPermissions
    {
        /// <summary>
        /// Whether the user may use the device or object with the given id.
        /// </summary>
        bool IsPermitted(Guid id);

        bool Live(ICameraDeviceData camera);

        bool PTZ(ICameraDeviceData camera);

        bool Aux(ICameraDeviceData camera);

        bool MetaData(ICameraDeviceData camera);

        bool ManualAlarmRecording(ICameraDeviceData camera);

        bool HasCameraReferenceImagePermission(ICameraDeviceData camera);

        bool PTZControl { get; }

        bool AlarmDisplay { get; }

        bool AlarmProcessing { get; }

        AlarmMode AlarmMode { get; }

        /// <summary>
        /// Alarms with a priority number up to this value pop up in live mode.
        /// </summary>
        int LiveAlarmPriority { get; }

        /// <summary>
        /// Alarms with a priority number up to this value pop up in playback mode.
        /// </summary>
        int PlaybackAlarmPriority { get; }

        bool RepeatAlarmAudio { get; }

        int AlarmAudioRepeatTime { get; }

        int AlarmPlaybackRewindTime { get; }

        bool InterruptScreenSaver { get; }

        bool AudioIntercom { get; }

        bool OperatorClientAlwaysMaximized { get; }

        bool IntrusionPanelArmAreas { get; }

        bool IntrusionPanelDisarmAreas { get; }

        bool IntrusionPanelForceArmAreas { get; }

        bool IntrusionPanelSilenceBellsForAreas { get; }

        bool IntrusionPanelUnlockDoors { get; }

        bool IntrusionPanelSecureAndUnsecureDoors { get; }

        bool IntrusionPanelCycleDoors { get; }

        bool IntrusionPanelBypassPoints { get; }


        bool IsSetReferenceImage { get; }

        bool SelectAreaForReferenceImage { get; }

        /// <summary>
        /// Id of the monitor setup configured for the user.
        /// </summary>
        Guid MonitorSetupId { get; }

        /// <summary>
        /// Whether a user of the given group may close the operator client.
        /// </summary>
        bool CloseOperatorClientForUser(CoreDataUserGroup userGroup);

        // The members below come from the copy of this interface in
        // Ixdalin.Vms.Shared.Infrastructure.Services (206), which this one replaces.

        int PTZControlPriority { get; }

        bool Presets(ICamera camera);

        bool SetPresets(ICamera camera);

        bool LiveAudio(ICamera camera);
    }
}
