/*
 * Holds one imported device's values: its type, site name, address, credentials and time zone. The
 * values are set once through the constructor, and the private setters keep them fixed afterwards.
 * CsvFileHandler.ImportFile fills lists of these, which are then passed to
 * UnmonitoredSitesCreator.CreateDataObjects.
 */
using System;
using ObjectRepository.Packages.OtherDevices.UnmonitoredSites;

namespace Ixdalin.Vms.Config.UnmonitoredSiteExtensions
{
    internal class UnmonitoredSiteDeviceRawData
    {
        internal UnmonitoredNetworkDeviceTypeEnum DeviceType { get; private set; }
        internal string SiteName { get; private set; }
        internal string NetworkAddress { get; private set; }
        internal string UserName { get; private set; }
        internal string UserPassword { get; private set; }
        internal TimeZoneInfo TimeZoneInfo { get; private set; }
        
        /// <summary>
        /// Stores each argument as given, without checks, so null strings or a null time zone pass
        /// through unchanged.
        /// </summary>
        internal UnmonitoredSiteDeviceRawData(UnmonitoredNetworkDeviceTypeEnum deviceType, string siteName, string networkAddress,
                                              string userName, string userPwd, TimeZoneInfo tzi)
        {
            DeviceType = deviceType;
            SiteName = siteName;
            NetworkAddress = networkAddress;
            UserName = userName;
            UserPassword = userPwd;
            TimeZoneInfo = tzi; 
        }
    }
}
