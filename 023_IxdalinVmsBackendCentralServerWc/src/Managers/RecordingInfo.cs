namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DeviceControlService.Controllers.Managers
{
    using System;
    using System.Collections.Generic;
    using Ixdalin.Utilities;

    public enum TrackerRecordingType : byte
    {
        Alarm = 0,
        Tracker,
    }

    public enum RecordingCameraState : byte
    {
        Started = 0,
        Stopped,
        Failed,
    }

    /// <summary>
    /// A camera's part in a recording: its pre- and post-event times (whole seconds are stored),
    /// its state and why it failed.
    /// </summary>
    public class RecordingCameraInfo
    {
        public RecordingCameraInfo(Guid cameraId, TimeSpan preEventTime)
        {
            CameraId = cameraId;
            PreEventTime = preEventTime;
        }

        public Guid CameraId { get; private set; }

        public TimeSpan PreEventTime { get; set; }

        public TimeSpan? PostEventTime { get; set; }

        public RecordingCameraState? State { get; set; }

        public string FailureReason { get; set; }
    }

    /// <summary>
    /// A recording started through the server SDK: its id, type, name, the user it was started
    /// for, its time span and its cameras.
    /// </summary>
    public class ServerSdkRecordingInfo
    {
        public ServerSdkRecordingInfo(Guid recordingId, TrackerRecordingType recordingType, DateTime startTimeInUtc)
        {
            RecordingId = recordingId;
            RecordingType = recordingType;
            StartTimeInUtc = startTimeInUtc;
            Cameras = new RecordingCameraInfo[0];
        }

        public Guid RecordingId { get; private set; }

        public TrackerRecordingType RecordingType { get; private set; }

        public string Name { get; set; }

        public Guid? UserGroupId { get; set; }

        public string UserName { get; set; }

        public DateTime StartTimeInUtc { get; set; }

        public DateTime? StopTimeInUtc { get; set; }

        public RecordingCameraInfo[] Cameras { get; set; }
    }

    /// <summary>
    /// Stores the recording info of the recordings started through the server SDK.
    /// </summary>
    public interface IRecordingInfoGateway
    {
        void CreateRecordingInfo(ServerSdkRecordingInfo recordingInfo);

        void UpdateRecordingInfo(ServerSdkRecordingInfo recordingInfo);

        IEnumerable<ServerSdkRecordingInfo> GetRecordingsInfo(Guid[] recordingIds, string name, DateTime? triggeredAfter, DateTime? triggeredBefore, Guid? userGroupId, string userName, bool readRecordingCamerasInfo);

        IEnumerable<int> GetIncompleteRecordingInfoCount(IList<InstanceId> cameraIds, DateTime earliestRecordingStartTime, RecordingCameraState? recordingCameraState);

        TrackerRecordingType GetRecordingType(Guid recordingId);

        bool IsRecordingIdAlreadyUsed(Guid recordingId);
    }
}
