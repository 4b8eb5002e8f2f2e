namespace Ixdalin.Vms.Shared.WebServices.Contracts.SnmpService
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// The PDU type of a message an SNMP agent received; the values are the PDU tags of the
    /// SNMP API (wsnmp32DLL.PDUTypes), which the conversion casts by number.
    /// </summary>
    [DataContract]
    public enum PduPacketType
    {
        [EnumMember] GetRequest = 0xA0,
        [EnumMember] GetNextRequest = 0xA1,
        [EnumMember] GetBulkRequest = 0xA5,
        [EnumMember] Trap = 0xA7,
    }

    /// <summary>
    /// A request an SNMP agent received: its PDU fields, addresses, community (Context), the
    /// handle of the sender entity to answer to, and its variable bindings as OID and value.
    /// </summary>
    [DataContract]
    public class SnmpAgentMessageDto
    {
        [DataMember] public PduPacketType PacketType { get; set; }
        [DataMember] public int Id { get; set; }
        [DataMember] public int Status { get; set; }
        [DataMember] public int Index { get; set; }
        [DataMember] public string DestinationIp { get; set; }
        [DataMember] public string SourceIp { get; set; }
        [DataMember] public string Context { get; set; }
        [DataMember] public IntPtr SourceHandle { get; set; }
        [DataMember] public List<KeyValuePair<string, string>> Parameterlist { get; set; }
    }

    [DataContract]
    public enum SnmpVersionDto
    {
        [EnumMember] V1,
        [EnumMember] V2C,
    }

    /// <summary>
    /// A received trap: version, sender, the V1 trap type (OID) and its variable bindings.
    /// </summary>
    [DataContract]
    public class SnmpTrapDto
    {
        [DataMember] public SnmpVersionDto SnmpVersionDto { get; set; }
        [DataMember] public string SenderIp { get; set; }
        [DataMember] public string SnmpV1Type { get; set; }
        [DataMember] public SnmpTrapDataDto[] allDataEntries { get; set; }
    }

    [DataContract]
    public class SnmpTrapDataDto
    {
        [DataMember] public string Oid { get; set; }
        [DataMember] public string Value { get; set; }
    }
}
