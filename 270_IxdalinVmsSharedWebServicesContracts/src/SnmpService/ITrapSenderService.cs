namespace Ixdalin.Vms.Shared.WebServices.Contracts.SnmpService
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.ServiceModel;

    /// <summary>
    /// Sends SNMPv2 traps on the caller's behalf to one trap receiver per session: Init names the
    /// receiver, SendTrapV2 sends a trap with the given variable bindings, KeepAlive keeps the
    /// session open.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Required)]
    public interface ITrapSenderService
    {
        [OperationContract]
        void Init(string receiverIp);

        [OperationContract]
        void SendTrapV2(int requestId, List<VblItemDto> vblItems);

        [OperationContract]
        void KeepAlive();
    }

    /// <summary>
    /// The syntax of a variable binding; each has its VblItemDto subclass.
    /// </summary>
    [DataContract]
    public enum SyntaxType
    {
        [EnumMember] VblInt,
        [EnumMember] VblOctet,
        [EnumMember] VblOid,
        [EnumMember] VblTimeSpan,
    }

    /// <summary>
    /// One variable binding of a trap: the variable's OID (Key) and, in the subclass of its
    /// VblType, its value.
    /// </summary>
    [DataContract]
    [KnownType(typeof(VblInt32ItemDto))]
    [KnownType(typeof(VblOctetItemDto))]
    [KnownType(typeof(VblOidItemDto))]
    [KnownType(typeof(VblTimeSpanItemDto))]
    public abstract class VblItemDto
    {
        protected VblItemDto(string key, SyntaxType vblType)
        {
            Key = key;
            VblType = vblType;
        }

        [DataMember]
        public string Key { get; set; }

        [DataMember]
        public SyntaxType VblType { get; set; }
    }

    [DataContract]
    public class VblInt32ItemDto : VblItemDto
    {
        public VblInt32ItemDto(string key, int value) : base(key, SyntaxType.VblInt) { Value = value; }

        [DataMember]
        public int Value { get; set; }
    }

    [DataContract]
    public class VblOctetItemDto : VblItemDto
    {
        public VblOctetItemDto(string key, string value) : base(key, SyntaxType.VblOctet) { Value = value; }

        [DataMember]
        public string Value { get; set; }
    }

    /// <summary>A binding whose value is an OID in dotted form.</summary>
    [DataContract]
    public class VblOidItemDto : VblItemDto
    {
        public VblOidItemDto(string key, string value) : base(key, SyntaxType.VblOid) { Value = value; }

        [DataMember]
        public string Value { get; set; }
    }

    /// <summary>A binding whose value is sent as time ticks (hundredths of a second).</summary>
    [DataContract]
    public class VblTimeSpanItemDto : VblItemDto
    {
        public VblTimeSpanItemDto(string key, TimeSpan value) : base(key, SyntaxType.VblTimeSpan) { Value = value; }

        [DataMember]
        public TimeSpan Value { get; set; }
    }
}
