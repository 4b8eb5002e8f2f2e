using System.Collections.Generic;
using System.Reflection;
using ObjectRepository.Attributes;
using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;
using Ixdalin.Infrastructure.ArgumentGuard;
using log4net;

namespace ObjectRepository.Packages.OtherDevices.UnmonitoredSites
{
    /// <summary>
    /// Only one instance of this structure may exist. Sites are stored as its children.
    /// </summary>
    [DataClass(typeof(OtherDevicesPackage))]
    [InstanceLimit(1)]
    public class UnmonitoredSiteStructureDataObject : CoreDataObject
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(UnmonitoredSiteStructureDataObject));

        /// <summary>
        /// Returns snapshot of sites.
        /// Note: the returned list cannot be changed.
        /// </summary>
        /// <returns>Snapshot of sites.</returns>
        public IList<UnmonitoredSiteDataObject> Sites()
        {
            // Returns ToList() to quarantee that caller thread cannot trigger
            // InvalidOperationException: Collection was modified; enumeration operation may not execute.
            return new List<UnmonitoredSiteDataObject>(this.SitesImp);
        }

        /// <summary>
        /// Adds the given site to the internal list of sites. Only sites in this structure are saved with the data-model,
        /// meaning that this function is the only way to add sites to the object broker.
        /// </summary>
        /// <param name="site">The site to add to the structure.</param>
        /// <exception cref="System.ArgumentNullException">If site is a null reference.</exception>
        public void AddSite(UnmonitoredSiteDataObject site)
        {
            ArgumentGuard.VerifyNullObject(site, "site");
            // A site that is already present is not added a second time. In that case only a debug
            // message is logged.
            if (!this.SitesImp.Contains(site))
            {
                this.SitesImp.Add(site);
                Logger.DebugFormat("UnmonitoredSiteDataObject \"{0}\" successfully added to internal list.", site.DisplayName);
            }
            else
            {
                Logger.DebugFormat("UnmonitoredSiteDataObject \"{0}\" is already element of internal list.", site.DisplayName);
            }
        }

        /// <summary>
        /// Removes the given site from the internal list of sites.
        /// </summary>
        /// <param name="site">The site to remove from the internal list.</param>
        /// <returns><see langword="true"/> if the site was successfully removed; otherwise <see langword="false"/>.</returns>
        /// <exception cref="System.ArgumentNullException">If site is a null reference.</exception>
        public bool RemoveSite(UnmonitoredSiteDataObject site)
        {
            ArgumentGuard.VerifyNullObject(site, "site");
            // If the site is not in the list, nothing changes and false is returned.
            if (this.SitesImp.Contains(site))
            {
                this.SitesImp.Remove(site);
                Logger.DebugFormat("UnmonitoredSiteDataObject \"{0}\" successfully removed from internal list.", site.DisplayName);
                return true;
            }

            Logger.DebugFormat("UnmonitoredSiteDataObject \"{0}\" is not element of internal list.", site.DisplayName);
            return false;
        }

        /// <summary>
        /// Gets internal list of sites.
        /// </summary>
        [Child]
        [DataMember(typeof(UnmonitoredSiteDataObject), Binding.Composite)]
        internal ValueCollection<UnmonitoredSiteDataObject> SitesImp => new ValueCollection<UnmonitoredSiteDataObject>(this[MethodInfo.GetCurrentMethod()], this);
    }
}
