using System.Runtime.Serialization;
using Ixdalin.Vms.Shared.WebServices.Contracts.SharedResourcesBroker;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.SharedResourcesBroker.ResourceManagement;

/// <summary>
/// One reservation as the broker keeps it: the token it issued, the resource, the locker and the
/// user name of the locker.
/// </summary>
[DataContract]
public class ReservationInfo
{
    [DataMember]
    public ReservationToken ReservationToken { get; set; }

    [DataMember]
    public ResourceId Resource { get; set; }

    [DataMember]
    public LockerId Locker { get; set; }

    [DataMember]
    public string UserName { get; set; }
}
