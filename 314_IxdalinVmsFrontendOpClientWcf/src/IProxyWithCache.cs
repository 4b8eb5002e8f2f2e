namespace Ixdalin.Vms.Frontend.OpClient.Wcf
{
    /// <summary>
    /// A client that keeps what it read from its server, so it can answer while the server is
    /// not reachable. RefreshCache reads again where the server is reachable and tells whether the
    /// cache holds valid data afterwards.
    /// </summary>
    public interface IProxyWithCache
    {
        bool RefreshCache(out bool cacheInvalidToGetTimeZone);
    }
}
