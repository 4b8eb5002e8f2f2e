using Ixdalin.Vms.Shared.Infrastructure.Services;
namespace ObjectRepository.Packages.OtherDevices.AccessControl
{
    /// <summary>
    /// Interface which expose additional information about the different ACS entity objects.
    /// </summary>
    public interface IAcsEntity : INamedObject
    {
        /// <summary>
        /// Gets or sets the ACS entity id.
        /// </summary>
        string AcsEntityId { get; set; }
    }
}
