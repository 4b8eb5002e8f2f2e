namespace Ixdalin.Vms.SDK
{
    using System;

    /// <summary>
    ///     Interface for ServiceBouncer objects.
    /// </summary>
    public interface IServiceBouncerService
    {
        /// <summary>
        ///     Request remote service.
        /// </summary>
        /// <param name="remoteName">The name of the remote service.</param>
        /// <returns>The service object.</returns>
        MarshalByRefObject RequestService(string remoteName);

        /// <summary>
        ///     Gets a value indicating whether Request service.
        /// </summary>
        bool Enabled { get; }
    }
}
