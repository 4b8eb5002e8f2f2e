namespace Ixdalin.Vms.Config.VcsConfigurator.DefaultPassword
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    /// <summary>A strongly-typed resource class for the device list's column captions and counter.</summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Ixdalin.Vms.Config.VcsConfigurator.DefaultPassword.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string DevicesCountLabel_Normal => ResourceManager.GetString("DevicesCountLabel_Normal", Culture);

        internal static string DevicesGridColumn_Descriptor => ResourceManager.GetString("DevicesGridColumn_Descriptor", Culture);

        internal static string DevicesGridColumn_DeviceClass => ResourceManager.GetString("DevicesGridColumn_DeviceClass", Culture);

        internal static string DevicesGridColumn_DisplayName => ResourceManager.GetString("DevicesGridColumn_DisplayName", Culture);

        internal static string DevicesGridColumn_IpAddress => ResourceManager.GetString("DevicesGridColumn_IpAddress", Culture);

        internal static string DevicesGridColumn_Password => ResourceManager.GetString("DevicesGridColumn_Password", Culture);

        internal static string DevicesGridColumn_State => ResourceManager.GetString("DevicesGridColumn_State", Culture);

        internal static Bitmap GlassFiltered_16 => (Bitmap)ResourceManager.GetObject("GlassFiltered_16", Culture);
    }
}
