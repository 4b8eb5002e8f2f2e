/*
 * Plain DataContract classes that DataContractSerializer turns into messages and back. Members are
 * serialized under their property names, and types under their class names and a namespace derived
 * from the CLR namespace, so renaming either changes the wire format. A field typed by a base
 * class carries subclasses only if the base lists them with KnownType. DVRInfo lists DVRInfo2,
 * SubDeviceInfo lists the three sub-device kinds, and Metadata lists the four metadata kinds.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ixdalin.VideoSDKs.DVR.DVRService.DataContracts
{
    // The data contracts of the DiBos DVR web service (IDVR/IDVR2), written from their callers: the
    // connector (152) and the central server's DiBos adapter (176).

    /// <summary>The login of a client: name and password encrypted by the LogOnServer encryptor.</summary>
    [DataContract]
    public class UserCredentials
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public string Password { get; set; }
        [DataMember] public string ClientHost { get; set; }
        [DataMember] public string ClientInfo { get; set; }
    }

    /// <summary>
    /// Has no members, so only the type itself carries meaning on the wire; the same holds for the
    /// two contracts below.
    /// </summary>
    [DataContract] public class WrongUserCredentialsException { }

    [DataContract] public class InvalidSubDeviceIdException { }

    [DataContract] public class AccessDeniedException { }

    [DataContract]
    public class LiveStreamRequest
    {
        [DataMember] public Guid VideoInputId { get; set; }
    }

    /// <summary>What Initialize returns: the recorder's sub-devices and version.</summary>
    [DataContract]
    [KnownType(typeof(DVRInfo2))]
    public class DVRInfo
    {
        [DataMember] public string Version { get; set; }
        [DataMember] public SubDeviceInfo[] SubDevices { get; set; }
    }

    /// <summary>DVRInfo of IDVR2: also maps each sub-device's guid to the recorder's numeric id.</summary>
    [DataContract]
    public class DVRInfo2 : DVRInfo
    {
        /// <summary>
        /// A Dictionary is serialized as a list of key and value pairs, and each sub-device guid
        /// can appear at most once as a key.
        /// </summary>
        [DataMember] public Dictionary<Guid, long> GuidToLongIdDictionary { get; set; }
    }

    /// <summary>One sub-device (camera, alarm input, relay) and its state at TimeStamp.</summary>
    [DataContract]
    [KnownType(typeof(VideoInputInfo))]
    [KnownType(typeof(AlarmInputInfo2))]
    [KnownType(typeof(RelayInfo))]
    public class SubDeviceInfo
    {
        [DataMember] public Guid Id { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public SubDeviceType DeviceType { get; set; }
        [DataMember] public DateTime TimeStamp { get; set; }

        /// <summary>
        /// The o specifier writes TimeStamp in the round-trip ISO 8601 form, with fractional
        /// seconds and, for a UTC or local value, the offset.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} {1} {2} {3:o}", DeviceType, Name, Id, TimeStamp);
        }
    }

    [DataContract]
    public class VideoInputInfo : SubDeviceInfo
    {
        [DataMember] public VideoInputSignalPresence SignalPresence { get; set; }
        [DataMember] public VideoInputSignalQuality SignalQuality { get; set; }
        [DataMember] public MotionDetection MotionDetection { get; set; }
        [DataMember] public RecordingMode RecordingMode { get; set; }
    }

    [DataContract]
    public class AlarmInputInfo2 : SubDeviceInfo
    {
        [DataMember] public AlarmInputStatus Status { get; set; }
        /// <summary>
        /// Declared as Metadata, so the subclass that arrives is resolved through Metadata's
        /// KnownType list. A new metadata class must be added there, or deserializing it fails.
        /// </summary>
        [DataMember] public Metadata Metadata { get; set; }
    }

    [DataContract]
    public class RelayInfo : SubDeviceInfo
    {
        [DataMember] public RelayStatus Status { get; set; }
    }

    /// <summary>Data an alarm input carries with its state (virtual input or ATM data).</summary>
    [DataContract]
    [KnownType(typeof(VirtualInputMetadata))]
    [KnownType(typeof(AtmMetadata))]
    [KnownType(typeof(PosMetadata))]
    [KnownType(typeof(CardReaderMetadata))]
    public class Metadata
    {
    }

    [DataContract]
    public class VirtualInputMetadata : Metadata
    {
        [DataMember] public string DataString1 { get; set; }
        [DataMember] public string DataString2 { get; set; }
        [DataMember] public string DataString3 { get; set; }
        [DataMember] public string DataString4 { get; set; }
        [DataMember] public string DataString5 { get; set; }
        [DataMember] public string DataString6 { get; set; }
        [DataMember] public string DataString7 { get; set; }
        [DataMember] public string DataString8 { get; set; }
        [DataMember] public string DataString9 { get; set; }
        [DataMember] public string DataString10 { get; set; }
        [DataMember] public string ExtAlarmId { get; set; }
    }

    [DataContract]
    public class AtmMetadata : Metadata
    {
        [DataMember] public string DeviceId { get; set; }
        [DataMember] public string TxnNo { get; set; }
        [DataMember] public string AccountNo { get; set; }
        [DataMember] public string BLZ { get; set; }
        /// <summary>
        /// decimal keeps the amount exact, without the binary rounding a double would bring.
        /// </summary>
        [DataMember] public decimal Amount { get; set; }
    }

    [DataContract]
    public class PosMetadata : Metadata
    {
        [DataMember] public string[] Fields { get; set; }
    }

    [DataContract]
    public class CardReaderMetadata : Metadata
    {
        [DataMember] public string AccountNo { get; set; }
        [DataMember] public string BLZ { get; set; }
        [DataMember] public string CreditCardNo { get; set; }
    }

    /// <summary>The events of one sub-device since the last poll.</summary>
    [DataContract]
    public class SubDeviceEvents
    {
        /// <summary>
        /// The list is typed by the base class, so each event comes back as VideoInputInfo,
        /// AlarmInputInfo2 or RelayInfo through SubDeviceInfo's KnownType list.
        /// </summary>
        [DataMember] public List<SubDeviceInfo> Events { get; set; }
        [DataMember] public bool BufferOverflow { get; set; }
    }

    [DataContract]
    public class DVREvents
    {
        [DataMember] public SubDeviceEvents[] SubDeviceEvents { get; set; }
        [DataMember] public bool ConfigurationChanged { get; set; }
    }

    [DataContract]
    public class DriveInfo
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public DriveState State { get; set; }
    }

    [DataContract]
    public class DatabaseInfo
    {
        [DataMember] public DriveInfo[] DriveInfo { get; set; }
    }

    /// <summary>How the recorder buffers events for GetEvents (times in ms).</summary>
    [DataContract]
    public class NotificationSettings
    {
        [DataMember] public int HoldTime { get; set; }
        [DataMember] public int MaxBufferSize { get; set; }
        [DataMember] public int WaitTime { get; set; }
    }

    [DataContract]
    public class PTZDeviceInfo
    {
        [DataMember] public string[] Prepositions { get; set; }
        [DataMember] public string[] Commands { get; set; }
    }
}
