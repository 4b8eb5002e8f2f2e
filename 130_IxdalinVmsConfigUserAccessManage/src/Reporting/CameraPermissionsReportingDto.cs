/*
 * Carries one camera row of the device-permissions report. It holds the name, location and access
 * flag from DevicePermissionsReportingDto, plus one flag for each camera feature, from live view
 * and audio through playback, export, PTZ and ROI to reference images. All values are set once by
 * the constructor and have private setters, so a built instance does not change.
 */
namespace Ixdalin.Vms.Config.UserAccessManagement.Reporting
{
    public class CameraPermissionsReportingDto : DevicePermissionsReportingDto
    {
        public bool HasLivePermission { get; private set; }

        public bool HasLiveAudioPermission { get; private set; }

        public bool HasManualAlarmRecordingPermission { get; private set; }

        public bool HasPlaybackPermission { get; private set; }

        public bool HasPlaybackAudioPermission { get; private set; }

        public bool HasMetadataPermission { get; private set; }

        public bool HasExportPermission { get; private set; }

        public bool HasPtzPermission { get; private set; }

        public bool HasRoiPermission { get; private set; }

        public bool HasPtzAuxPermission { get; private set; }

        public bool HasPtzPresetsPermission { get; private set; }

        public bool HasReferenceImagePermission { get; private set; }

        /// <summary>
        /// The thirteen bool parameters are taken by position, so swapping two of them still
        /// compiles; the argument order in UserReportingDataProvider must match this list.
        /// </summary>
        public CameraPermissionsReportingDto(
            string cameraDisplayName,
            string locationName,
            bool hasAccessPermission,
            bool hasLivePermission,
            bool hasLiveAudioPermission,
            bool hasManualAlarmRecordingPermission,
            bool hasPlaybackPermission,
            bool hasPlaybackAudioPermission,
            bool hasMetadataPermission,
            bool hasExportPermission,
            bool hasPtzPermission,
            bool hasRoiPermission,
            bool hasPtzAuxPermission,
            bool hasPtzPresetsPermission,
            bool hasReferenceImagePermission)
            : base(cameraDisplayName, locationName, hasAccessPermission)
        {
            // The display name, location and access flag go to the base class; only the
            // camera-specific flags are stored here.
            HasLivePermission = hasLivePermission;
            HasLiveAudioPermission = hasLiveAudioPermission;
            HasManualAlarmRecordingPermission = hasManualAlarmRecordingPermission;
            HasPlaybackPermission = hasPlaybackPermission;
            HasPlaybackAudioPermission = hasPlaybackAudioPermission;
            HasMetadataPermission = hasMetadataPermission;
            HasExportPermission = hasExportPermission;
            HasPtzPermission = hasPtzPermission;
            HasRoiPermission = hasRoiPermission;
            HasPtzAuxPermission = hasPtzAuxPermission;
            HasPtzPresetsPermission = hasPtzPresetsPermission;
            HasReferenceImagePermission = hasReferenceImagePermission;
        }
    }
}
