namespace Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Every kind of entity the data access service serves. Its value is the entity's EntityType
    /// number; the order of the values is the order denials are paged in.
    /// </summary>
    [DataContract]
    public enum EntityTypeAll
    {
        [EnumMember] Server = 0,
        [EnumMember] Folder = 1,
        [EnumMember] Recorder = 2,
        [EnumMember] EncoderVcs = 3,
        [EnumMember] Camera = 4,
        [EnumMember] Relay = 5,
        [EnumMember] Input = 6,
        [EnumMember] Storage = 7,
        [EnumMember] UserButton = 8,
        [EnumMember] MapFolder = 9,
        [EnumMember] Monitor = 10,
        [EnumMember] MonitorChannel = 11,
        [EnumMember] MonitorGroup = 12,
        [EnumMember] Sequence = 13,
        [EnumMember] TrsDevice = 14,
        [EnumMember] AuthenticationGroup = 15,
        [EnumMember] AcsServer = 16,
        [EnumMember] IntrusionPanel = 17,
        [EnumMember] EmailProvider = 18,
    }

    /// <summary>
    /// The entity types of the public interface (same numbers as in EntityTypeAll).
    /// </summary>
    [DataContract]
    public enum EntityType
    {
        [EnumMember] Server = 0,
        [EnumMember] Folder = 1,
        [EnumMember] Recorder = 2,
        [EnumMember] EncoderVcs = 3,
        [EnumMember] Camera = 4,
        [EnumMember] Relay = 5,
        [EnumMember] Input = 6,
        [EnumMember] Storage = 7,
        [EnumMember] UserButton = 8,
        [EnumMember] MapFolder = 9,
        [EnumMember] Monitor = 10,
        [EnumMember] MonitorChannel = 11,
        [EnumMember] Sequence = 13,
        [EnumMember] TrsDevice = 14,
    }

    /// <summary>
    /// Entity type numbers for filters.
    /// </summary>
    public static class DeviceTypes
    {
        public const int Input = (int)EntityType.Input;
    }

    [DataContract]
    public enum RecorderType
    {
        [EnumMember] Gartevo = 0,
        [EnumMember] Dvr,
        [EnumMember] DiBos,
        [EnumMember] Nvr,
        [EnumMember] Vdb,
    }

    [DataContract]
    public enum EncoderFamily
    {
        [EnumMember] C = 0,
        [EnumMember] E,
        [EnumMember] Dec,
        [EnumMember] Mp4,
        [EnumMember] JpegVirtual,
        [EnumMember] CPlus,
        [EnumMember] VSG,
    }

    /// <summary>
    /// Kind of an input entity (Input.InputType).
    /// </summary>
    [DataContract]
    public enum InputType
    {
        [EnumMember] Unknown = 0,
        [EnumMember] VideoInput,
        [EnumMember] DigitalInput,
        [EnumMember] VirtualInput,
    }

    /// <summary>
    /// Where an input's signal comes from; the values are those of InputType.
    /// </summary>
    [DataContract]
    public enum SourceType
    {
        [EnumMember] Unknown = InputType.Unknown,
        [EnumMember] VideoInput = InputType.VideoInput,
        [EnumMember] DigitalInput = InputType.DigitalInput,
        [EnumMember] VirtualInput = InputType.VirtualInput,
    }

    [DataContract]
    public enum CameraType
    {
        [EnumMember] Fixed = 0,
        [EnumMember] Dome,
    }

    /// <summary>
    /// The permissions a denial mask can refuse on an entity.
    /// </summary>
    [DataContract]
    public enum Directive
    {
        [EnumMember] Access = 0,
        [EnumMember] Owner,
        [EnumMember] ReportAccess,
        [EnumMember] Live,
        [EnumMember] LiveAudio,
        [EnumMember] Playback,
        [EnumMember] PlaybackAudio,
        [EnumMember] Export,
        [EnumMember] ManualRecording,
        [EnumMember] MetaData,
        [EnumMember] PTZ,
        [EnumMember] PTZPresets,
        [EnumMember] PTZAux,
        [EnumMember] ReferenceImage,
        [EnumMember] IntrusionPanelArmAreas,
        [EnumMember] IntrusionPanelForceArmAreas,
        [EnumMember] IntrusionPanelDisarmAreas,
        [EnumMember] IntrusionPanelSilenceBellsForAreas,
        [EnumMember] IntrusionPanelUnlockDoors,
        [EnumMember] IntrusionPanelSecureAndUnsecureDoors,
        [EnumMember] IntrusionPanelCycleDoors,
        [EnumMember] IntrusionPanelBypassPoints,
    }

    /// <summary>
    /// Kind of an EntityFilter, so the service knows which filter class it holds.
    /// </summary>
    [DataContract]
    public enum FilterType
    {
        [EnumMember] Entity = 0,
        [EnumMember] Input,
    }

    [DataContract]
    public enum DataAccessFaultType
    {
        [EnumMember] InvalidToken = 0,
        [EnumMember] InvalidChunkSize,
        [EnumMember] UnknownFilter,
        [EnumMember] InvalidParameter,
    }
}
