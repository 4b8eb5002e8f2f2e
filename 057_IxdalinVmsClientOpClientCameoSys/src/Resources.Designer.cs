namespace Ixdalin.Vms.Client.OpClient.CameoSystem.Controllers
{
    /// <summary>The texts and images of the panes' menu and state images (blank placeholder images).</summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get { return resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("Ixdalin.Vms.Client.OpClient.CameoSystem.Controllers.Resources", typeof(Resources).Assembly)); }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string IDS_MINIMIZE_CAMEO_CONTEXTMENU => ResourceManager.GetString("IDS_MINIMIZE_CAMEO_CONTEXTMENU", Culture);

        internal static string IDS_CLOSE_CAMEO_CONTEXTMENU => ResourceManager.GetString("IDS_CLOSE_CAMEO_CONTEXTMENU", Culture);

        internal static string ShowStreamSubmenu => ResourceManager.GetString("ShowStreamSubmenu", Culture);

        internal static string ShowAdditionalDataRight => ResourceManager.GetString("ShowAdditionalDataRight", Culture);

        internal static string ShowAdditionalDataBottom => ResourceManager.GetString("ShowAdditionalDataBottom", Culture);

        internal static string HideAdditionalData => ResourceManager.GetString("HideAdditionalData", Culture);

        internal static string LiveStreamMenuItem => ResourceManager.GetString("LiveStreamMenuItem", Culture);

        internal static string TranscodedStreamMenuItem => ResourceManager.GetString("TranscodedStreamMenuItem", Culture);

        internal static System.Drawing.Bitmap CB_InstantPlaybackPlay => (System.Drawing.Bitmap)ResourceManager.GetObject("CB_InstantPlaybackPlay", Culture);

        internal static System.Drawing.Bitmap CB_PlaybackPlayNotSelectedTimeZone => (System.Drawing.Bitmap)ResourceManager.GetObject("CB_PlaybackPlayNotSelectedTimeZone", Culture);
    }
}
