namespace Ixdalin.Vms.Shared.WebServices.Contracts.FaceRecognition
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>A subject (person) as clients see it; Id is the VMS side id of the subject.</summary>
    [DataContract]
    public class SubjectData
    {
        [DataMember] public Guid Id { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string Comment { get; set; }
        [DataMember] public Guid GroupId { get; set; }
        [DataMember] public string DefaultImageId { get; set; }
    }

    [DataContract]
    public class SubjectImage
    {
        [DataMember] public string Id { get; set; }
        [DataMember] public byte[] Image { get; set; }
    }
}
