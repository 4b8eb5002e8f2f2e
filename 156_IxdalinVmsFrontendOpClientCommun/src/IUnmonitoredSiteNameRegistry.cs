namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    using Ixdalin.Utilities;

    /// <summary>The site (and the server owning it) of a device that belongs to an unmonitored site.</summary>
    public interface IUnmonitoredSiteNameRegistry
    {
        bool TryGetSiteName(InstanceId instanceId, out SiteData siteData);
    }

    /// <summary>An unmonitored site's name and the name of the server that owns it.</summary>
    public class SiteData
    {
        public SiteData(string siteName, string owningServerName)
        {
            SiteName = siteName;
            OwningServerName = owningServerName;
        }

        public string SiteName { get; }

        public string OwningServerName { get; }
    }
}
