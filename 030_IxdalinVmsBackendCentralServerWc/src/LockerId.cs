using System;
using System.Runtime.Serialization;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.SharedResourcesBroker.ResourceManagement;

/// <summary>
/// Who holds or requests a reservation (the client session); compares by value.
/// </summary>
[DataContract]
public sealed class LockerId
{
    public LockerId(string id)
    {
        Id = id;
    }

    [DataMember]
    public string Id { get; private set; }

    public override bool Equals(object obj)
    {
        return obj is LockerId other && string.Equals(other.Id, Id, StringComparison.Ordinal);
    }

    public override int GetHashCode()
    {
        return Id == null ? 0 : Id.GetHashCode();
    }

    public override string ToString()
    {
        return Id;
    }
}
