namespace Ixdalin.Vms.Client.OpClient.Maps.MapCameoContent
{
    /// <summary>The state image of a map pane (a blank placeholder image).</summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get { return resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("Ixdalin.Vms.Client.OpClient.Maps.MapCameoContent.Resources", typeof(Resources).Assembly)); }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static System.Drawing.Bitmap CB_MapViewport => (System.Drawing.Bitmap)ResourceManager.GetObject("CB_MapViewport", Culture);
    }
}
