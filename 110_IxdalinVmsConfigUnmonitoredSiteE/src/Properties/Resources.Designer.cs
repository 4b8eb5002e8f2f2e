namespace Ixdalin.Vms.Config.UnmonitoredSiteExtensions.Properties
{
    /// <summary>The extension's texts and images (blank placeholder images).</summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get { return resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("Ixdalin.Vms.Config.UnmonitoredSiteExtensions.Properties.Resources", typeof(Resources).Assembly)); }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string CsvFilter => ResourceManager.GetString("CsvFilter", Culture);

        internal static string CsvErrorCouldNotOpenFile => ResourceManager.GetString("CsvErrorCouldNotOpenFile", Culture);

        internal static string CsvErrorItemTooLong => ResourceManager.GetString("CsvErrorItemTooLong", Culture);

        internal static string CsvErrorDetected => ResourceManager.GetString("CsvErrorDetected", Culture);

        internal static string CsvErrorInvalidLine => ResourceManager.GetString("CsvErrorInvalidLine", Culture);

        internal static string DefaultDeviceDisplayNameFormat => ResourceManager.GetString("DefaultDeviceDisplayNameFormat", Culture);

        internal static string DescriptionForStructureNode => ResourceManager.GetString("DescriptionForStructureNode", Culture);

        internal static string DeviceTypeDisplayNameForDvr => ResourceManager.GetString("DeviceTypeDisplayNameForDvr", Culture);

        internal static string DeviceTypeDisplayNameForGartevo => ResourceManager.GetString("DeviceTypeDisplayNameForGartevo", Culture);

        internal static string DeviceTypeDisplayNameForIxdalinEncoder => ResourceManager.GetString("DeviceTypeDisplayNameForIxdalinEncoder", Culture);

        internal static string DisplayNameForDeviceTreeNode => ResourceManager.GetString("DisplayNameForDeviceTreeNode", Culture);

        internal static string ErrorMessageNetworkAddressExistsAlready => ResourceManager.GetString("ErrorMessageNetworkAddressExistsAlready", Culture);

        internal static string ErrorMessageNetworkAddressIsInvalid => ResourceManager.GetString("ErrorMessageNetworkAddressIsInvalid", Culture);

        internal static string MenuEntryAddUnmonitoredNetworkDevice => ResourceManager.GetString("MenuEntryAddUnmonitoredNetworkDevice", Culture);

        internal static string MenuEntryAddUnmonitoredSite => ResourceManager.GetString("MenuEntryAddUnmonitoredSite", Culture);

        internal static string MenuEntryImportUmnonitoredSiteConfiguration => ResourceManager.GetString("MenuEntryImportUmnonitoredSiteConfiguration", Culture);

        internal static string NameOfConflictingDeviceFormat => ResourceManager.GetString("NameOfConflictingDeviceFormat", Culture);

        internal static string PowerViewerDvrandGartevoDevicesLimitReached => ResourceManager.GetString("PowerViewerDvrandGartevoDevicesLimitReached", Culture);

        internal static string PowerViewerEncoderDevicesLimitReached => ResourceManager.GetString("PowerViewerEncoderDevicesLimitReached", Culture);

        internal static string PowerViewerGartevoDevicesLimitReached => ResourceManager.GetString("PowerViewerGartevoDevicesLimitReached", Culture);

        internal static string UseHttpsToolTip => ResourceManager.GetString("UseHttpsToolTip", Culture);

        internal static System.Drawing.Bitmap BackgroundUnmonitoredSites_690x400 => (System.Drawing.Bitmap)ResourceManager.GetObject("BackgroundUnmonitoredSites_690x400", Culture);

        internal static System.Drawing.Bitmap UnmonitoredSitesNode_24 => (System.Drawing.Bitmap)ResourceManager.GetObject("UnmonitoredSitesNode_24", Culture);
    }
}
