namespace Ixdalin.Vms.Config.AcsExtensions.Properties
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    /// <summary>A strongly-typed resource class for the access control system node and dialog.</summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Ixdalin.Vms.Config.AcsExtensions.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static Bitmap AccessControlSystemNode_24 => (Bitmap)ResourceManager.GetObject("AccessControlSystemNode_24", Culture);

        internal static string AcsAbleToConnect => ResourceManager.GetString("AcsAbleToConnect", Culture);

        internal static string AcsConnectError => ResourceManager.GetString("AcsConnectError", Culture);

        internal static string AcsConnecting => ResourceManager.GetString("AcsConnecting", Culture);

        internal static string AcsFinished => ResourceManager.GetString("AcsFinished", Culture);

        internal static string AcsWrongInput => ResourceManager.GetString("AcsWrongInput", Culture);

        internal static string DisplayNameForDeviceTreeNode => ResourceManager.GetString("DisplayNameForDeviceTreeNode", Culture);

        internal static string NetworkAddressAlreadyExists => ResourceManager.GetString("NetworkAddressAlreadyExists", Culture);

        internal static string NetworkAddressIsInvalid => ResourceManager.GetString("NetworkAddressIsInvalid", Culture);

        internal static string Timeout => ResourceManager.GetString("Timeout", Culture);
    }
}
