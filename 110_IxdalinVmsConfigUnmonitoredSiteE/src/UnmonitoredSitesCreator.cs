/*
 * Writes imported site device rows into the object broker. Rows are grouped by site name, ignoring
 * case, and each group finds or creates its site. Each site's rows are then grouped by device
 * type, and addresses the site does not yet have are added as devices. A newly created site takes
 * its time zone from the group's first row only. With isPowerViewer set, each device-type group
 * first passes a limit check; a refused group is reported through the callback and skipped, while
 * the other groups still go through.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Config.UnmonitoredSiteExtensions.Properties;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.OtherDevices.UnmonitoredSites;

namespace Ixdalin.Vms.Config.UnmonitoredSiteExtensions
{
    /// <summary>
    /// Adds imported site device rows to the configuration: a site named in a row is taken from the
    /// configuration or created (with the row's time zone), and each device whose address the site does not
    /// hold yet is added to it. In a viewer-only configuration the per-site device limits apply.
    /// </summary>
    internal class UnmonitoredSitesCreator
    {
        internal const string SiteNameHeader = "SiteName";
        internal const string DeviceTypeHeader = "DeviceType";
        internal const string NetworkAddressHeader = "NetworkAddress";
        internal const string UserNameHeader = "UserName";
        internal const string PasswordHeader = "Password";
        internal const string TimeZoneHeader = "TimeZone";

        /// <summary>
        /// A file must contain these three columns. The other names in AllHeaderElements are
        /// optional, and UnmonitoredSitesValidator reads them as empty when they are absent.
        /// </summary>
        internal static readonly IList<string> ExpectedHeaderElements = new[] { SiteNameHeader, DeviceTypeHeader, NetworkAddressHeader };
        internal static readonly IList<string> AllHeaderElements = new List<string> { SiteNameHeader, DeviceTypeHeader, NetworkAddressHeader, UserNameHeader, PasswordHeader, TimeZoneHeader };

        private readonly IObjectBroker objectBroker;

        internal UnmonitoredSitesCreator(IObjectBroker objectBroker)
        {
            this.objectBroker = objectBroker;
        }

        /// <summary>
        /// True when anything was added; each refused device type of a site is told through <paramref name="showInformation"/>.
        /// </summary>
        internal bool CreateDataObjects(IList<UnmonitoredSiteDeviceRawData> rows, Action<string> showInformation, bool isPowerViewer)
        {
            var anyChange = false;
            // The group key is the spelling of the first row, so rows for "North" and "NORTH" form
            // one site named as the first of them is written.
            foreach (var siteRows in rows.GroupBy(row => row.SiteName, StringComparer.OrdinalIgnoreCase))
            {
                // Existing sites are matched by display name ignoring case, so an import does not
                // create a second site that differs only in case.
                var site = objectBroker[typeof(UnmonitoredSiteDataObject)].Cast<UnmonitoredSiteDataObject>()
                                                                           .FirstOrDefault(s => string.Equals(s.DisplayName, siteRows.Key, StringComparison.OrdinalIgnoreCase));
                if (site == null)
                {
                    site = new UnmonitoredSiteDataObject { DisplayName = siteRows.Key };
                    // Only the first row's time zone is used. Later rows of the same new site
                    // cannot change it, and an existing site keeps its own time zone.
                    var timeZoneInfo = siteRows.First().TimeZoneInfo;
                    if (timeZoneInfo != null)
                    {
                        site.TimeZoneInfoId = timeZoneInfo.Id;
                    }
                    objectBroker.Add(site);
                    objectBroker.GetFirst<UnmonitoredSiteStructureDataObject>().AddSite(site);
                    anyChange = true;
                }

                foreach (var typeRows in siteRows.GroupBy(row => row.DeviceType))
                {
                    var newRows = typeRows.Where(row => !site.NetworkDeviceList.Any(device => string.Equals(device.NetworkAddress, row.NetworkAddress, StringComparison.OrdinalIgnoreCase)))
                                          .GroupBy(row => row.NetworkAddress, StringComparer.OrdinalIgnoreCase).Select(same => same.First()).ToList();
                    string message;
                    // The limit check gets the count after duplicates are removed, so repeated
                    // lines in the file do not count against the limit. Without isPowerViewer no
                    // limit check is made.
                    if (isPowerViewer && !UnmonitoredDeviceTypeItemsDefinitions.CanNetworkDevicesBeAddedToExistingSite(typeRows.Key, site, newRows.Count, out message))
                    {
                        showInformation(message);
                        continue;
                    }
                    foreach (var row in newRows)
                    {
                        site.NetworkDeviceList.Add(new UnmonitoredNetworkDeviceDataObject
                                                   {
                                                       DisplayName = string.Format(Resources.DefaultDeviceDisplayNameFormat, row.NetworkAddress),
                                                       DeviceType = row.DeviceType,
                                                       NetworkAddress = row.NetworkAddress,
                                                       UserName = row.UserName,
                                                       UserPassword = row.UserPassword
                                                   });
                        // anyChange becomes true only on an actual add. A file whose devices all
                        // exist already returns false unless it created a site.
                        anyChange = true;
                    }
                }
            }
            return anyChange;
        }
    }
}
