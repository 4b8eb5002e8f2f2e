namespace Ixdalin.Vms.SDK.Internal
{
    /// <summary>
    ///     Provides the server address.
    /// </summary>
    internal interface IServerAddress
    {
        /// <summary>
        ///     Gets the current server address.
        /// </summary>
        /// <returns>Current server address.</returns>
        string GetMainServerAddress();
    }
}
