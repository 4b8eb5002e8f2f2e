namespace Ixdalin.Vms.Config.SnmpTrapUiControls.Properties
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    /// <summary>A strongly-typed resource class for the SNMP trap logger's texts and button images.</summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Ixdalin.Vms.Config.SnmpTrapUiControls.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string IDS_INVALID_NETWORKADDRESS => ResourceManager.GetString("IDS_INVALID_NETWORKADDRESS", Culture);

        internal static string IDS_LBL_CENTRAL_SERVER_IP => ResourceManager.GetString("IDS_LBL_CENTRAL_SERVER_IP", Culture);

        internal static string IDS_LBL_TRAPS_FILTERED => ResourceManager.GetString("IDS_LBL_TRAPS_FILTERED", Culture);

        internal static Bitmap SnmpTrapLoggerClear_24 => (Bitmap)ResourceManager.GetObject("SnmpTrapLoggerClear_24", Culture);

        internal static Bitmap SnmpTrapLoggerCopyOID_24 => (Bitmap)ResourceManager.GetObject("SnmpTrapLoggerCopyOID_24", Culture);

        internal static Bitmap SnmpTrapLoggerCopyValue_24 => (Bitmap)ResourceManager.GetObject("SnmpTrapLoggerCopyValue_24", Culture);

        internal static Bitmap SnmpTrapLoggerPause_24 => (Bitmap)ResourceManager.GetObject("SnmpTrapLoggerPause_24", Culture);

        internal static Bitmap SnmpTrapLoggerStart_24 => (Bitmap)ResourceManager.GetObject("SnmpTrapLoggerStart_24", Culture);
    }

    /// <summary>The display names of the predefined SNMP trap receivers, by receiver name.</summary>
    internal class SnmpTrapConfigurationResources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Ixdalin.Vms.Config.SnmpTrapUiControls.Properties.SnmpTrapConfigurationResources", typeof(SnmpTrapConfigurationResources).Assembly);
                }
                return resourceMan;
            }
        }
    }
}
