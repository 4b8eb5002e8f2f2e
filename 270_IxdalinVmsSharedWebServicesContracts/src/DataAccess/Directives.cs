/*
 * Contracts for the directive rights of user groups. GetDirectiveDenialsFirst returns a
 * FirstDirectiveDenialResults carrying the group order and the first chunk. Each
 * DirectiveDenialResults then hands back a DenialsOperationToken for GetDirectiveDenialsNext until
 * IsOperationFinished is set. Denials are bit masks, one per entity and directive, whose bits
 * follow AuthenticationGroupIds from the first reply. ClientDirectives holds the per-group client
 * settings read through GetClientDirectives.
 */
namespace Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// One bit per user group (group g: byte g / 8, bit g % 8); a set bit denies the directive.
    /// </summary>
    [DataContract]
    public class DenialBytes
    {
        /// <summary>
        /// Example: for group 10 of AuthenticationGroupIds, the bit is bit 2 of byte 1, and 10
        /// groups need at least 2 bytes.
        /// </summary>
        [DataMember] public byte[] DenialMask { get; set; }
    }

    /// <summary>
    /// The denial masks of one entity, one per directive of its DirectiveDenialResults.
    /// </summary>
    [DataContract]
    public class EntityDirectiveDenials
    {
        [DataMember] public Guid EntityId { get; set; }
        /// <summary>
        /// Denials[i] belongs to Directives[i] of the enclosing DirectiveDenialResults, so both
        /// arrays must keep one order.
        /// </summary>
        [DataMember] public DenialBytes[] Denials { get; set; }
    }

    [DataContract]
    public class DenialsOperationToken
    {
        /// <summary>
        /// Next and ChunkSize give the offset and size of the next chunk within the entity type at
        /// EntityTypeIndex.
        /// </summary>
        [DataMember] public int Next { get; set; }
        [DataMember] public int ChunkSize { get; set; }
        /// <summary>Position in the list of all entity types.</summary>
        [DataMember] public int EntityTypeIndex { get; set; }
    }

    [DataContract]
    public class DirectiveDenialResults
    {
        /// <summary>
        /// EntityType is a plain int, as in Entity, and Directives lists the directives the masks
        /// of every entity follow.
        /// </summary>
        [DataMember] public int EntityType { get; set; }
        [DataMember] public int[] Directives { get; set; }
        [DataMember] public EntityDirectiveDenials[] DenialsPerEntity { get; set; }
        [DataMember] public DenialsOperationToken OperationToken { get; set; }
        /// <summary>
        /// A caller keeps passing OperationToken to GetDirectiveDenialsNext until this is true.
        /// </summary>
        [DataMember] public bool IsOperationFinished { get; set; }
    }

    [DataContract]
    public class FirstDirectiveDenialResults
    {
        [DataMember] public DirectiveDenialResults DenialResults { get; set; }
        /// <summary>
        /// Only the first reply carries this and the group ids, so a caller keeps them to read the
        /// masks of every later chunk.
        /// </summary>
        [DataMember] public int LengthOfDenialBits { get; set; }
        /// <summary>The user groups in the order of the denial bits.</summary>
        [DataMember] public Guid[] AuthenticationGroupIds { get; set; }
    }

    /// <summary>
    /// What a user group may do in the clients. Times of -1 mean the feature is off.
    /// </summary>
    [DataContract]
    public class ClientDirectives
    {
        /// <summary>
        /// Names the group these settings belong to, so replies to GetClientDirectives can be
        /// matched to the ids asked for.
        /// </summary>
        [DataMember] public Guid UserGroupId { get; set; }
        [DataMember] public int LiveAlarmPriority { get; set; }
        [DataMember] public int PlaybackAlarmPriority { get; set; }
        [DataMember] public bool AlarmModeLifo { get; set; }
        [DataMember] public int AlarmPlaybackRewindTime { get; set; }
        [DataMember] public int AlarmAudioRepeatTime { get; set; }
        [DataMember] public bool AlarmDisplay { get; set; }
        [DataMember] public bool AlarmProcessing { get; set; }
        [DataMember] public bool InterruptScreenSaver { get; set; }
        [DataMember] public bool Live { get; set; }
        [DataMember] public bool Playback { get; set; }
        [DataMember] public int MaxPlaybackRewindTime { get; set; }
        [DataMember] public bool ExportVideo { get; set; }
        /// <summary>
        /// This is separate from ExportVideo, so a group can be allowed native export without being
        /// allowed other formats.
        /// </summary>
        [DataMember] public bool ExportVideoToNonNativeFormat { get; set; }
        [DataMember] public bool ProtectVideo { get; set; }
        [DataMember] public bool UnprotectVideo { get; set; }
        [DataMember] public bool RestrictVideo { get; set; }
        [DataMember] public bool UnrestrictVideo { get; set; }
        [DataMember] public bool DeleteVideo { get; set; }
        [DataMember] public bool VideoAccess { get; set; }
        [DataMember] public bool PrintSaveVideo { get; set; }
        [DataMember] public int InactivityLogoffTime { get; set; }
        [DataMember] public bool MaximizeOperatorClient { get; set; }
        [DataMember] public bool CloseOperatorClient { get; set; }
        [DataMember] public bool UserEvents { get; set; }
        [DataMember] public bool ManualAlarmRecording { get; set; }
        [DataMember] public bool FlexibleCameos { get; set; }
        [DataMember] public bool OperatorChat { get; set; }
        [DataMember] public bool AudioIntercom { get; set; }
        [DataMember] public bool LogbookAccess { get; set; }
        [DataMember] public bool LogbookExport { get; set; }
        [DataMember] public bool LogbookImportAndSearch { get; set; }
        [DataMember] public bool LogbookErasureOfAdditionalData { get; set; }
        [DataMember] public bool PtzControlOfCameras { get; set; }
        [DataMember] public bool Allegiant { get; set; }
        [DataMember] public bool SetReferenceImage { get; set; }
        [DataMember] public bool SelectReferenceImageArea { get; set; }
        [DataMember] public bool IntrusionPanelSilenceBellsForAreas { get; set; }
        [DataMember] public bool IntrusionPanelCycleDoors { get; set; }
        [DataMember] public bool IntrusionPanelUnlockDoors { get; set; }
        [DataMember] public bool IntrusionPanelSecureAndUnsecureDoors { get; set; }
        [DataMember] public bool IntrusionPanelBypassPoints { get; set; }
    }
}
