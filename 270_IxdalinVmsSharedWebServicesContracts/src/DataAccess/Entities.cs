/*
 * Data contracts for configuration entities. Every item shares Entity's id, short id, display
 * name, parent id and int type, and subclasses add what a device kind needs; NetworkEntity adds an
 * address, a port and connection URIs. The KnownType list on Entity lets DataContractSerializer
 * send and receive any listed subclass where an Entity is declared, as in the Entity[] replies of
 * IDataAccessService. A new subclass missing from that list fails to serialize there.
 */
namespace Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;

    /// <summary>
    /// One item of the configuration as the data access service serves it. EntityType holds an
    /// EntityTypeAll value.
    /// </summary>
    [DataContract]
    [KnownType(typeof(Camera)), KnownType(typeof(Monitor)), KnownType(typeof(MonitorChannel)), KnownType(typeof(MonitorGroup))]
    [KnownType(typeof(Sequence)), KnownType(typeof(Encoder)), KnownType(typeof(Recorder)), KnownType(typeof(VrmRecorder))]
    [KnownType(typeof(Relay)), KnownType(typeof(Input)), KnownType(typeof(UserButton)), KnownType(typeof(TrsDevice))]
    [KnownType(typeof(LogicalTreeFolder)), KnownType(typeof(Storage)), KnownType(typeof(SiteInfo)), KnownType(typeof(AcsServer))]
    [KnownType(typeof(AuthenticationGroupEntity)), KnownType(typeof(EmailProvider))]
    public class Entity
    {
        /// <summary>
        /// Id is the Guid key that GetEntitiesByIds looks up, ParentId links an entity to its
        /// parent by that key, and ShortId is a separate int.
        /// </summary>
        [DataMember] public Guid Id { get; set; }
        [DataMember] public int ShortId { get; set; }
        [DataMember] public string DisplayName { get; set; }
        [DataMember] public Guid ParentId { get; set; }
        /// <summary>
        /// This is an int rather than an enum, so values outside any enum still deserialize.
        /// </summary>
        [DataMember] public int EntityType { get; set; }
    }

    /// <summary>
    /// An entity reached over the network.
    /// </summary>
    [DataContract]
    public class NetworkEntity : Entity
    {
        [DataMember] public string NetworkAddress { get; set; }
        [DataMember] public int Port { get; set; }
        [DataMember] public string ConnectionUri { get; set; }
        /// <summary>
        /// RemoteConnectionUri sits beside ConnectionUri, so one entity can carry two URIs to reach
        /// it.
        /// </summary>
        [DataMember] public string RemoteConnectionUri { get; set; }
    }

    [DataContract]
    public class Camera : Entity
    {
        [DataMember] public int LogicalCameraNumber { get; set; }
    }

    [DataContract]
    public class Monitor : Entity
    {
        /// <summary>
        /// ChannelIds refers to other entities by Guid instead of nesting them, so the channels are
        /// looked up separately, for example through GetEntitiesByIds.
        /// </summary>
        [DataMember] public Guid[] ChannelIds { get; set; }
    }

    [DataContract]
    public class MonitorChannel : Entity
    {
        [DataMember] public int ChannelNumber { get; set; }
        [DataMember] public int LogicalNumber { get; set; }
    }

    [DataContract]
    public class MonitorGroup : Entity
    {
    }

    [DataContract]
    public class Sequence : Entity
    {
        [DataMember] public int LogicalNumber { get; set; }
    }

    [DataContract]
    public class Encoder : NetworkEntity
    {
        [DataMember] public int MaxCountStreams { get; set; }
        [DataMember] public int EncoderFamily { get; set; }
        [DataMember] public string EncoderType { get; set; }
        [DataMember] public string DteEncoderType { get; set; }
        [DataMember] public string ProgId { get; set; }
        [DataMember] public string FriendlyEncoderTypeName { get; set; }
        [DataMember] public bool SupportsUdpEncryption { get; set; }
        /// <summary>Streaming gateways: input number to the id of the camera on that input.</summary>
        [DataMember] public Dictionary<int, Guid> VsgCameraMapping { get; set; }
    }

    [DataContract]
    public class Recorder : NetworkEntity
    {
        /// <summary>
        /// Typed as RecorderType, unlike Entity.EntityType, so a member name the receiver's enum
        /// lacks fails deserialization.
        /// </summary>
        [DataMember] public RecorderType RecorderType { get; set; }
        [DataMember] public string ProgId { get; set; }
    }

    [DataContract]
    public class VrmRecorder : Recorder
    {
        [DataMember] public string ConnectionUriForRestrictedUser { get; set; }
        [DataMember] public string ConnectionUriForUnrestrictedUser { get; set; }
        /// <summary>
        /// AssociatedRecorderIds points at other recorders by Guid; IsSecondary and IsFailover are
        /// independent flags.
        /// </summary>
        [DataMember] public Guid[] AssociatedRecorderIds { get; set; }
        [DataMember] public bool IsSecondary { get; set; }
        [DataMember] public bool IsFailover { get; set; }
        /// <summary>
        /// HttpsPort is kept apart from the inherited Port.
        /// </summary>
        [DataMember] public int HttpsPort { get; set; }
    }

    [DataContract]
    public class Relay : Entity
    {
        [DataMember] public int Number { get; set; }
    }

    [DataContract]
    public class Input : Entity
    {
        /// <summary>An InputType value.</summary>
        [DataMember] public int InputType { get; set; }
        [DataMember] public int Number { get; set; }
    }

    [DataContract]
    public class UserButton : Entity
    {
        [DataMember] public int Number { get; set; }
    }

    [DataContract]
    public class TrsDevice : Entity
    {
        /// <summary>
        /// TrsDevice derives from Entity, not NetworkEntity, so code that handles NetworkEntity
        /// never sees its address and port.
        /// </summary>
        [DataMember] public string NetworkAddress { get; set; }
        [DataMember] public int Port { get; set; }
        [DataMember] public bool IsCoreNode { get; set; }
    }

    [DataContract]
    public class LogicalTreeFolder : Entity
    {
    }

    [DataContract]
    public class Storage : NetworkEntity
    {
        [DataMember] public string TypeDescription { get; set; }
        [DataMember] public int TypeMinor { get; set; }
        [DataMember] public bool TypeIsUnknown { get; set; }
        /// <summary>
        /// Logical disks are referred to by Guid rather than nested.
        /// </summary>
        [DataMember] public Guid[] LogicalDiskIds { get; set; }
    }

    [DataContract]
    public class SiteInfo : NetworkEntity
    {
        /// <summary>
        /// RoutedAccessNetworkAddress is a second address beside the inherited NetworkAddress.
        /// </summary>
        [DataMember] public string RoutedAccessNetworkAddress { get; set; }
        [DataMember] public int SiteNumber { get; set; }
        [DataMember] public string Description { get; set; }
    }

    [DataContract]
    public class AcsServer : Entity
    {
    }

    [DataContract]
    public class EmailProvider : Entity
    {
    }

    [DataContract]
    public class AuthenticationGroupEntity : Entity
    {
        /// <summary>
        /// GetLoggedInUsersGroup also returns this type, so GroupType there tells the kind of the
        /// caller's own group.
        /// </summary>
        [DataMember] public AuthenticationGroupType GroupType { get; set; }
    }
}
