namespace Ixdalin.Vms.Client.OpClient.Maps.MapControllers
{
    /// <summary>The texts of the map controllers' menus and messages.</summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get { return resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("Ixdalin.Vms.Client.OpClient.Maps.MapControllers.Resources", typeof(Resources).Assembly)); }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string AcceptAllDeviceAlarms => ResourceManager.GetString("AcceptAllDeviceAlarms", Culture);
        internal static string ClearAllDeviceAlarms => ResourceManager.GetString("ClearAllDeviceAlarms", Culture);
        internal static string Close => ResourceManager.GetString("Close", Culture);
        internal static string IDS_DEVICE_NOT_ONMAP_MESSAGEBOX => ResourceManager.GetString("IDS_DEVICE_NOT_ONMAP_MESSAGEBOX", Culture);
        internal static string IDS_DEVICE_NOT_VISIBLE_MESSAGEBOX => ResourceManager.GetString("IDS_DEVICE_NOT_VISIBLE_MESSAGEBOX", Culture);
        internal static string IDS_MAP_DISPLAY_NAME => ResourceManager.GetString("IDS_MAP_DISPLAY_NAME", Culture);
        internal static string IDS_NO_MAP_SELECTED => ResourceManager.GetString("IDS_NO_MAP_SELECTED", Culture);
        internal static string IDS_SHOW => ResourceManager.GetString("IDS_SHOW", Culture);
        internal static string IDS_SHOWDEVICE_MESSAGEBOX => ResourceManager.GetString("IDS_SHOWDEVICE_MESSAGEBOX", Culture);
        internal static string IDS_SHOW_IN => ResourceManager.GetString("IDS_SHOW_IN", Culture);
        internal static string IDS_SHOW_NAMES => ResourceManager.GetString("IDS_SHOW_NAMES", Culture);
        internal static string IDS_ZOOM_SHOWWHOLEMAP_MENU => ResourceManager.GetString("IDS_ZOOM_SHOWWHOLEMAP_MENU", Culture);
    }
}
