using Ixdalin.Vms.Shared.WebServices.Contracts.SharedResourcesBroker;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.SharedResourcesBroker.ResourceManagement;

/// <summary>
/// Tokens are keyed per resource and locker, so one locker holds at most one cached token for a
/// given resource. Because it is also an ICacheInvalidator, every entry may vanish at any time. A
/// failed lookup therefore has to be handled by asking the resource manager for a new reservation,
/// not treated as an error.
/// </summary>
internal interface IReservedResourcesCache : ICacheInvalidator
{
    /// <summary>
    /// Tries to lookup a token in the <see cref="IReservedResourcesCache"/> that has been stored with <see cref="AddReservationToken"/>.
    /// </summary>
    /// <param name="resource">The <see cref="ResourceId"/> for which to lookup a <see cref="ReservationToken"/>.</param>
    /// <param name="locker">The <see cref="LockerId"/> which requests the <see cref="ReservationToken"/>.</param>
    /// <param name="reservationToken">The <see cref="ReservationToken"/> which was found, if there was one found for that resource and locker.</param>
    /// <returns><c>true</c> if a <see cref="ReservationToken"/> was found for that <see cref="ResourceId"/> and <see cref="LockerId"/>, <c>false</c> otherwise.</returns>
    bool TryLookupReservationToken(ResourceId resource, LockerId locker, out ReservationToken reservationToken);

    /// <summary>
    /// Adds a <see cref="ReservationToken"/> to the <see cref="IReservedResourcesCache"/> for the given key-triplet of resource, locker and service instance.<br />
    /// If there already was a token for that triplet, then the newly given token will replace the old one.
    /// </summary>
    /// <param name="resource">The resource for which the <paramref name="reservationToken"/> was issued.</param>
    /// <param name="locker">The locker who requested the <paramref name="reservationToken"/>.</param>
    /// <param name="reservationToken">The reservation token to be added to the cache.</param>
    void AddReservationToken(ResourceId resource, LockerId locker, ReservationToken reservationToken);

    /// <summary>
    /// Removes the given <see cref="ReservationToken"/> from the <see cref="IReservedResourcesCache"/>.<br />
    /// If there was no corresponding <see cref="ReservationToken"/>, then nothing happens.
    /// </summary>
    /// <param name="resource">The resource for which the <paramref name="reservationToken"/> should be removed from the cache.</param>
    /// <param name="locker">The locker to which the token which should be removed was issued.</param>
    void RemoveReservationToken(ResourceId resource, LockerId locker);
}
