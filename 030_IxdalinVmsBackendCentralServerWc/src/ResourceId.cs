using System;
using System.Runtime.Serialization;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.SharedResourcesBroker.ResourceManagement;

/// <summary>
/// The shared resource (e.g. a dome camera or a trunkline) a reservation is for; compares by value.
/// </summary>
[DataContract]
public sealed class ResourceId
{
    public ResourceId(Guid id)
    {
        Id = id;
    }

    [DataMember]
    public Guid Id { get; private set; }

    public override bool Equals(object obj)
    {
        return obj is ResourceId other && other.Id == Id;
    }

    public override int GetHashCode()
    {
        return Id.GetHashCode();
    }

    public override string ToString()
    {
        return Id.ToString();
    }
}
