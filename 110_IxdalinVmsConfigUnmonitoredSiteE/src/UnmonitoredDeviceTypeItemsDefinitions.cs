using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Config.UnmonitoredSiteExtensions.Properties;
using DevTypes = ObjectRepository.Packages.OtherDevices.UnmonitoredSites.UnmonitoredNetworkDeviceTypeEnum;
using ObjectRepository.Packages.OtherDevices.UnmonitoredSites;
using Ixdalin.Vms.Shared.PowerViewer;

namespace Ixdalin.Vms.Config.UnmonitoredSiteExtensions
{
    /// <summary>
    /// Per-type device caps for a site. DVR and GARTEVO share one count, so DVRs plus BVMSs together
    /// may not exceed MaxDvrs, while BVMSs alone may not exceed MaxGartevo.
    /// </summary>
    internal static class UnmonitoredDeviceTypeItemsDefinitions
    {
        internal const int MaxGartevo = 1;
        internal const int MaxDvrs = 5;
        internal const int MaxIxdalin = 16;

        /// <summary>
        /// Predefined items
        /// </summary>
        internal static readonly UnmonitoredDeviceTypeItem[] Definitions =
        {
            new UnmonitoredDeviceTypeItem(
                DevTypes.Dvr,
                Resources.DeviceTypeDisplayNameForDvr,
                new PowerViewerDeviceLimit(MaxDvrs, Resources.PowerViewerDvrandGartevoDevicesLimitReached)),
            new UnmonitoredDeviceTypeItem(
                DevTypes.Gartevo,
                Resources.DeviceTypeDisplayNameForGartevo,
                new PowerViewerDeviceLimit(MaxGartevo, Resources.PowerViewerGartevoDevicesLimitReached)),
            new UnmonitoredDeviceTypeItem(
                DevTypes.IxdalinEncoderDecoder,
                Resources.DeviceTypeDisplayNameForIxdalinEncoder,
                new PowerViewerDeviceLimit(MaxIxdalin, Resources.PowerViewerEncoderDevicesLimitReached))
        };

        /// <summary>
        /// Return objects array.
        /// </summary>
        internal static Object[] GetDefinitionsObjects()
        {
            // Widens the typed definitions to a plain object array so a caller taking object items
            // can use it directly.
            var items = new List<Object>();
            items.AddRange(Definitions);
            return items.ToArray();
        }

        /// <summary>
        /// Gets the PowerViewerLimits from one of the predefined items.
        /// </summary>
        /// <param name="devType">Device type to search</param>
        /// <returns>The limits if found.</returns>
        internal static PowerViewerDeviceLimit GetPowerViewerDeviceLimit(DevTypes devType)
        {
            // First throws InvalidOperationException when the type has no entry in Definitions, so
            // any new device type needs an entry here before it is checked.
            return Definitions.First(
                (deviceTypeitem) => deviceTypeitem.DeviceType == devType).PowerViewerLimit;
        }

        /// <summary>
        /// Counts the number of devices from same type in a site. The DVRs and BVMSs are all together.
        /// </summary>
        /// <param name="devType">The type of device to count. Pass DVR for counting DVRs and BVMSs</param>
        /// <param name="site">The site to use to count.</param>
        /// <returns>The count.</returns>
        internal static int CountDevicesFromTypeInSite(DevTypes devType, UnmonitoredSiteDataObject site)
        {
            int count = site.NetworkDeviceList.Count(device => device.DeviceType == devType);
            if (devType == DevTypes.Dvr)
            {
                // BVMSs are added to the DVR count because the DVR limit covers both types.
                // Counting GARTEVO gives BVMSs only.
                count += site.NetworkDeviceList.Count(device => device.DeviceType == DevTypes.Gartevo);
            }
            return count;
        }

        /// <summary>
        /// Checks a site could hold the count of new devices by counting the number of existing device from this type
        /// in the site and adding nbDeviceToAdd.
        /// </summary>
        /// <param name="devType">The type of device</param>
        /// <param name="totalDevices">The total of device</param>
        /// <param name="message">The error message to display in ui</param>
        /// <returns>True if site can could hold the device.</returns>
        internal static bool CanSiteContainNetworkDevices(DevTypes devType, int totalDevices, out string message)
        {
            PowerViewerDeviceLimit limits = GetPowerViewerDeviceLimit(devType);
            // The limit is inclusive: with MaxDvrs = 5, a total of 5 passes and 6 fails.
            if (totalDevices > limits.MaxDevices)
            {
                // The text already had MaxDevices formatted in by the PowerViewerDeviceLimit
                // constructor, so this call takes no arguments.
                message = string.Format(limits.ErrorTextWhenlimitReached);
                return false;
            }
            message = string.Empty;
            return true;
        }

        /// <summary>
        /// Checks a site could hold the count of new devices by counting the number of existing device from this type
        /// in the site and adding nbDeviceToAdd.
        /// </summary>
        /// <param name="devType">The type of device</param>
        /// <param name="existingSite">The existing site to check.</param>
        /// <param name="nbDevicesToAdd">The count to add.</param>
        /// <param name="message">The error message to display in ui</param>
        /// <returns>True if site can could hold the device.</returns>
        internal static bool CanNetworkDevicesBeAddedToExistingSite(
            DevTypes devType, UnmonitoredSiteDataObject existingSite, int nbDevicesToAdd, out string message)
        {
            // For DVR this count already includes BVMSs.
            int count = CountDevicesFromTypeInSite(devType, existingSite);
            message = string.Empty;
            // The message is reset first so the out value holds empty text whenever the check
            // passes.
            bool canContain = CanSiteContainNetworkDevices(devType, count + nbDevicesToAdd, out message);
            if (!canContain)
            {
                return false;
            }

            // security that we don't get more DVR and GARTEVO than accepted by the classis ctn limitation.
            if (devType == DevTypes.Gartevo)
            {
                // check DVRs, True if there are no more DVRs
                var dvrCount = CountDevicesFromTypeInSite(DevTypes.Dvr, existingSite);
                // A new GARTEVO also uses up a place in the shared DVR+GARTEVO limit, so it must fit
                // both. Example: 4 DVRs and 0 GARTEVO, adding 1 GARTEVO gives 1 <= 1 and 4 + 1 <= 5, so
                // it is allowed.
                return CanSiteContainNetworkDevices(DevTypes.Dvr, dvrCount + nbDevicesToAdd, out message);
            }

            // DVR was already checked against the shared count, and encoder/decoders have only
            // their own limit.
            return true;    // Another IXDALIN encoder/decoder can be added.
        }

        /// <summary>
        /// Checks a network device ca be added to a site according to the PVE usage limitations.
        /// </summary>
        /// <param name="devType">The type of device</param>
        /// <param name="unmonitoredSiteDataObject">The site to check.</param>
        /// <param name="message">The error message to display in ui</param>
        /// <returns>True if site can could hold the device.</returns>
        internal static bool CanNetworkDeviceBeAdded(DevTypes devType, UnmonitoredSiteDataObject unmonitoredSiteDataObject, out string message)
        {
            return CanNetworkDevicesBeAddedToExistingSite(devType, unmonitoredSiteDataObject, 1, out message);
        }

        /// <summary>
        /// Checks a network device ca be added to a site according to the PVE usage limitations.
        /// </summary>
        /// <param name="oldType">The old type of device</param>
        /// <param name="newType">The new type of device</param>
        /// <param name="unmonitoredSiteDataObject">The site to check.</param>
        /// <param name="message">The error message to display in ui</param>
        /// <returns>True if site can could hold the device.</returns>
        internal static bool CanNetworkDeviceBeChanged(
            DevTypes oldType, DevTypes newType, UnmonitoredSiteDataObject unmonitoredSiteDataObject, out string message)
        {
            message = String.Empty;
            // The shared DVR+GARTEVO total stays the same and the GARTEVO count drops, so this change
            // can never go over a limit.
            if (oldType == DevTypes.Gartevo && newType == DevTypes.Dvr)
            {
                return true;
            }

            // The shared total is unchanged, so only the GARTEVO limit is checked, with one more
            // GARTEVO.
            if (oldType == DevTypes.Dvr && newType == DevTypes.Gartevo)
            {
                // No more GARTEVO allowed.
                var count = CountDevicesFromTypeInSite(DevTypes.Gartevo, unmonitoredSiteDataObject);
                return CanSiteContainNetworkDevices(DevTypes.Gartevo, count + 1, out message);
            }
            // Each other type can be changed.
            return CanNetworkDevicesBeAddedToExistingSite(newType, unmonitoredSiteDataObject, 1, out message);
        }
    }

    /// <summary>
    /// Class that defines PowerViewer's limitiations for a device type.
    /// </summary>
    internal class PowerViewerDeviceLimit
    {
        internal PowerViewerDeviceLimit(int maxDevices, string errorTextWhenlimitReached)
        {
            MaxDevices = maxDevices;
            // The cap is formatted into the message once, here. The resource text may use {0} for
            // the maximum.
            ErrorTextWhenlimitReached = string.Format(errorTextWhenlimitReached, maxDevices);
        }

        /// <summary>
        /// Exposes the number of devices that the limit supports.
        /// </summary>
        internal int MaxDevices { get; private set; }
        internal string ErrorTextWhenlimitReached { get; private set; }
    }
}
