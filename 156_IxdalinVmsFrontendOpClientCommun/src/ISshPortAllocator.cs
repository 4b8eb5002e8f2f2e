namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    /// <summary>
    ///     Allocates port numbers for the ssh tunnel.
    /// </summary>
    public interface ISshPortAllocator
    {
        /// <summary>
        ///     Creates a new allocator session.
        /// </summary>
        /// <param name="displayName">The name of the session that will be used in the VRM.</param>
        /// <param name="userData">
        ///     The port allocator plugin can be extended if the application sets this object. Currently this is the username.
        /// </param>
        /// <returns>A new ssh port allocator session</returns>
        ISshPortAllocatorSession CreateSession(string displayName, object userData);
    }
}
