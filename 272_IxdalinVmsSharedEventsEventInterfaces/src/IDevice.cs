namespace Ixdalin.Vms.Shared.Infrastructure.Services
{
    /// <summary>
    /// The device an event comes from, as the server's event and alarm consumers see it.
    /// </summary>
    public interface IDevice
    {
        System.Guid Id { get; }

        string Name { get; }

        /// <summary>
        /// Type name of the device's data object; malfunction relay mappings are keyed by it.
        /// </summary>
        string QualifiedTypeName { get; }
    }
}
