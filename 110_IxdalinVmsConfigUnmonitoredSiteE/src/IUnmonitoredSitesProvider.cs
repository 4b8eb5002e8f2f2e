/*
 * Contract for listing the unmonitored site data objects and for adding or removing one site at a
 * time.
 */
using System.Collections.Generic;
using ObjectRepository.Packages.OtherDevices.UnmonitoredSites;

namespace Ixdalin.Vms.Config.UnmonitoredSiteExtensions
{
    internal interface IUnmonitoredSitesProvider
    {
        IEnumerable<UnmonitoredSiteDataObject> GetUnmonitoredSites();

        void Add(UnmonitoredSiteDataObject unmonitoredSiteDataObject);

        void Remove(UnmonitoredSiteDataObject unmonitoredSiteDataObject);
    }
}
