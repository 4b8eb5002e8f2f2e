namespace Ixdalin.Vms.Shared.WebServices.Contracts.Repository
{
    using System;
    using System.Runtime.Serialization;
    using ObjectRepository.Elements;
    using TypeCode = ObjectRepository.Types.TypeCode;

    /// <summary>
    /// One set key of the repository (ObjectRepository.Elements.SetKey) in transferable form;
    /// Style and Option carry the SetStyle and SetOption values, versions the ElementVersion values.
    /// </summary>
    [DataContract]
    public class RepositoryKey
    {
        public SetType SetType { get; set; }

        /// <summary>
        /// The set type as its number: a key's set type (SetKey.GetSetType) combines style and option, which no
        /// member of SetType names, and the serializer sends only named enum values.
        /// </summary>
        [DataMember(Name = "SetType")]
        private long SetTypeValue { get { return (long)SetType; } set { SetType = (SetType)value; } }

        [DataMember]
        public int Style { get; set; }

        [DataMember]
        public int Option { get; set; }

        [DataMember]
        public TypeCode TypeCode { get; set; }

        [DataMember]
        public RepositoryObjectId Owner { get; set; }

        [DataMember]
        public RepositoryObjectId Ref { get; set; }

        [DataMember]
        public Guid Element { get; set; }

        [DataMember]
        public int Version { get; set; }

        [DataMember]
        public bool History { get; set; }

        [DataMember]
        public int DeltaStartVersion { get; set; }

        [DataMember]
        public int DeltaEndVersion { get; set; }
    }

    /// <summary>
    /// An ObjectRepository.Types.ObjectId in transferable form; an empty Id means none.
    /// </summary>
    [DataContract]
    public class RepositoryObjectId
    {
        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public TypeCode TypeCode { get; set; }
    }

    /// <summary>
    /// A portion of serialized elements; TransactionVersion and Prefetched are set on the first
    /// portion read.
    /// </summary>
    [DataContract]
    public class RepositoryPortion
    {
        [DataMember]
        public byte[][] Portion { get; set; }

        [DataMember]
        public bool LastPortion { get; set; }

        [DataMember]
        public bool[] Prefetched { get; set; }

        [DataMember]
        public int TransactionVersion { get; set; }
    }
}
