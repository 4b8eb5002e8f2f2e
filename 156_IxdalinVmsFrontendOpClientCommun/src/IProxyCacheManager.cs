namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    using Ixdalin.HostApplication.Api;

    /// <summary>
    /// Provides an interface to access the proxy cache.
    /// </summary>
    public interface IProxyCacheManager
    {
        /// <summary>
        /// Gets or creates the cache.
        /// </summary>
        /// <param name="keys">The keys to identify the cache.</param>
        /// <returns>Returns an instance of the <see cref="UserPreferences"/>.</returns>
        UserPreferences GetOrCreateCache(params string[] keys);

        /// <summary>
        /// Persists the cache.
        /// </summary>
        void Flush();
    }
}
