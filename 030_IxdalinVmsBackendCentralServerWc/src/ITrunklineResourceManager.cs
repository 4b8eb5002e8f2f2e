namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.SharedResourcesBroker.ResourceManagement;

/// <summary>
/// Represents the service object used to manage reservations between different identities.
/// </summary>
internal interface ITrunklineResourceManager : IResourceManager
{
    /// <summary>
    /// Gets a value indicating if ID represents a Trunkline identity.
    /// </summary>
    /// <param name="id">The id of the reservation owner.</param>
    /// <returns>True if it is a Identity, false otherwise.</returns>
    bool IsTrunklineId(ResourceId id);
}
