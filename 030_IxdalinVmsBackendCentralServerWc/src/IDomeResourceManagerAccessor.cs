/*
 * Declares a single dome reservation call that takes a resource id, session id and user name, and
 * returns a ReservationResult.
 */
using System;

using Ixdalin.Vms.Shared.WebServices.Contracts.SharedResourcesBroker;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.SharedResourcesBroker.ResourceManagement;

public interface IDomeResourceManagerAccessor
{
    ReservationResult RequestOrContinueDomeReservation(Guid resourceId, string sessionId, string userName);
}
