using System;

using Ixdalin.Vms.Shared.WebServices.Contracts.SharedResourcesBroker;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.SharedResourcesBroker.ResourceManagement;

/// <summary>
/// A reservation that has been established or released.
/// </summary>
public class ReservationEventArgs : EventArgs
{
    public ReservationEventArgs(ReservationInfo reservation)
    {
        Reservation = reservation;
    }

    public ReservationInfo Reservation { get; }
}

/// <summary>
/// A reservation that was taken away from its holder before the holder released it.
/// </summary>
public class ForcedUnlockEventArgs : ReservationEventArgs
{
    public ForcedUnlockEventArgs(ReservationInfo reservation)
        : base(reservation)
    {
    }
}

/// <summary>
/// A trunkline whose reservation was taken away; TrunklineId is the object the trunkline is bound to.
/// </summary>
public class TrunklineForcedUnlockEventArgs : EventArgs
{
    public TrunklineForcedUnlockEventArgs(Guid trunklineId)
    {
        TrunklineId = trunklineId;
    }

    public Guid TrunklineId { get; }
}
