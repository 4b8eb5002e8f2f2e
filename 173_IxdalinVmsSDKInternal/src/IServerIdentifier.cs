namespace Ixdalin.Vms.SDK.Internal
{
    using System;

    /// <summary>
    /// The server identification interface.
    /// </summary>
    internal interface IServerIdentifier
    {
        /// <summary>
        /// Gets the server Id.
        /// </summary>
        /// <returns>
        /// The server GUID.
        /// </returns>
        Guid GetServerId();
    }
}
