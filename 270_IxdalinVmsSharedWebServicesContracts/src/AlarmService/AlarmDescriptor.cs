namespace Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Describes an alarm setting for one device to alarm clients; Key is its position in the
    /// server's descriptor list.
    /// </summary>
    [DataContract]
    public class AlarmDescriptor
    {
        [DataMember]
        public int Key { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public int Priority { get; set; }

        [DataMember]
        public int ColorArgb { get; set; }

        [DataMember]
        public bool IsRecordOnly { get; set; }

        /// <summary>The sound the alarm plays (a resource of the configuration); empty when none.</summary>
        [DataMember]
        public Guid MediaResourceId { get; set; }

        [DataMember]
        public Guid WorkflowDocumentId { get; set; }

        /// <summary>
        /// The event (type and, for a state event, the state name) that raises the alarm.
        /// </summary>
        [DataMember]
        public string EventTypeId { get; set; }

        [DataMember]
        public string EventState { get; set; }

        [DataMember]
        public Guid DeviceId { get; set; }

        [DataMember]
        public string DeviceName { get; set; }

        [DataMember]
        public AlarmCameraOption[] Cameras { get; set; }

        /// <summary>
        /// The image panes by index; an empty pane is null.
        /// </summary>
        [DataMember]
        public AlarmCameoDisplayable[] Cameos { get; set; }
    }

    /// <summary>
    /// A camera of an alarm setting: aux command and preposition to run (-1 for none) and how
    /// the alarm records it.
    /// </summary>
    [DataContract]
    public class AlarmCameraOption
    {
        [DataMember]
        public Guid CameraId { get; set; }

        [DataMember]
        public int AuxCommandId { get; set; }

        [DataMember]
        public int PredefinedPositionIndex { get; set; }

        [DataMember]
        public AlarmRecordingMode AlarmRecordingMode { get; set; }
    }

    [DataContract]
    public enum AlarmRecordingMode
    {
        [EnumMember] None = 0,
        [EnumMember] Alarm,
        [EnumMember] Protected,
    }

    /// <summary>
    /// What an alarm shows in one of its image panes (Index), and how.
    /// </summary>
    [DataContract]
    public class AlarmCameoDisplayable
    {
        [DataMember]
        public int Index { get; set; }

        [DataMember]
        public Guid IdOfDisplayable { get; set; }

        [DataMember]
        public AlarmDisplayableContentType ContentType { get; set; }

        /// <summary>
        /// The cameo action value of the alarm setting (live or playback).
        /// </summary>
        [DataMember]
        public int ShowMode { get; set; }

        [DataMember]
        public PanoramicCameraPosition PanoramicPosition { get; set; }
    }

    [DataContract]
    public enum AlarmDisplayableContentType
    {
        [EnumMember] Unknown = 0,
        [EnumMember] Camera,
        [EnumMember] AllOtherCameos,
    }

    /// <summary>
    /// Dewarped view of a panoramic camera; ViewMode holds a PanoramicViewMode value.
    /// </summary>
    [DataContract]
    public class PanoramicCameraPosition
    {
        [DataMember]
        public float AngleOfView { get; set; }

        [DataMember]
        public float PanAngle { get; set; }

        [DataMember]
        public float TiltAngle { get; set; }

        [DataMember]
        public int ViewMode { get; set; }
    }

    [DataContract]
    public enum PanoramicViewMode
    {
        [EnumMember] Ceiling = 0,
        [EnumMember] Wall,
        [EnumMember] TwoPPlusOne,
        [EnumMember] OnePP,
    }
}
