using System;
using System.Collections.Generic;

using Ixdalin.Vms.Shared.WebServices.Contracts.SharedResourcesBroker;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.SharedResourcesBroker.ResourceManagement;

/// <summary>
/// One instance guards a single resource and turns lock and unlock requests into tokens and events.
/// </summary>
internal interface IResourceManager
{
    /// <summary>
    /// Runs when the manager becomes active. Reservations must not be taken through this instance
    /// before it has run.
    /// </summary>
    void HandleActivation();

    /// <summary>
    /// Locks the resource that was specified in the constructor.
    /// </summary>
    /// <param name="reservationToken">
    /// The reservation token.
    /// On the initial reservation, it will be <see cref="ReservationToken.EmptyToken" />.
    /// On following requests, it will contain a token which is unique to the requested operation.
    /// </param>
    /// <param name="objectId">
    /// The object id.
    /// </param>
    /// <param name="lockerId">
    /// The locker id.
    /// </param>
    /// <param name="userName">The user name.</param>
    /// <param name="unlockedEntries">
    /// The list of entries which may not be available anymore, but which can be overridden by
    /// <paramref name="reservationToken" /> and <paramref name="objectId" />.
    /// </param>
    /// <param name="info">
    /// Whatever is placed here is being persisted on the backend and sent to other clients
    /// together with <see cref="ResourceReservationUpdateWebNotification" />.
    /// </param>
    /// <returns>
    /// Returns the <see cref="ReservationResult" /> of the current resource manager.
    /// </returns>
    ReservationResult Lock(ReservationToken reservationToken, ResourceId objectId, LockerId lockerId, string userName, ICollection<ReservationInfo> unlockedEntries, out ReservationInfo info);

    /// <summary>
    /// Unlocks the resource with the given <paramref name="reservationToken" />.
    /// </summary>
    /// <param name="reservationToken">
    /// The reservation token.
    /// </param>
    /// <returns>
    /// Returns <c>true</c> if the object was unlocked, <c>false</c> otherwise (e.g. because
    /// the <paramref name="reservationToken" /> is invalid).
    /// </returns>
    bool Unlock(ReservationToken reservationToken);

    /// <summary>
    /// The reservation has been established.
    /// </summary>
    event EventHandler<ReservationEventArgs> ResourceLocked;

    /// <summary>
    /// The reservation has been released.
    /// </summary>
    event EventHandler<ReservationEventArgs> ResourceUnlocked;

    /// <summary>
    /// An entry has been unlocked forcibly.
    /// </summary>
    event EventHandler<ForcedUnlockEventArgs> ForcedUnlock;

    /// <summary>
    /// Called when the lease time is being checked.
    /// </summary>
    event EventHandler<EventArgs> CheckingLeaseTimeout;

    /// <summary>
    /// Looks up the <see cref="ReservationInfo" /> corresponding to <paramref name="reservationToken" />.
    /// </summary>
    /// <param name="reservationToken">
    /// The reservation token.
    /// </param>
    /// <returns>
    /// Returns a <see cref="ReservationInfo" /> that is matching the reservation, or <c>null</c> if no
    /// such reservation can be found.
    /// </returns>
    ReservationInfo LookupReservationEntry(ReservationToken reservationToken);
}
