/*
 * Gives the DVR extension's menus and forms their localized texts. Each static property reads one
 * key of the embedded table through the single ResourceManager below. The keys are written out as
 * string literals, so renaming a property does not change the key it reads. A key missing from the
 * table makes its property return null.
 */
using System.Resources;

namespace Ixdalin.Vms.Config.DvrUIControls
{
    /// <summary>
    /// The DVR extension's texts (Resources.resources).
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// Built once, on the first read of any property. Every lookup uses the calling thread's
        /// current UI culture, so the texts follow a culture change on their next read.
        /// </summary>
        private static readonly ResourceManager rm = new ResourceManager("Ixdalin.Vms.Config.DvrUIControls.Resources", typeof(Resources).Assembly);

        internal static string IDS_MENU_SCANFORDVR { get { return rm.GetString("IDS_MENU_SCANFORDVR"); } }
        internal static string IDS_MENU_ADDDVR { get { return rm.GetString("IDS_MENU_ADDDVR"); } }
        internal static string IDS_MENU_RESCANDVR { get { return rm.GetString("IDS_MENU_RESCANDVR"); } }
        internal static string IDS_DOUBLE_DVR { get { return rm.GetString("IDS_DOUBLE_DVR"); } }
        internal static string IDS_DB_DVR { get { return rm.GetString("IDS_DB_DVR"); } }
        internal static string ErrorMsgNetworkAddressExistsAlready { get { return rm.GetString("ErrorMsgNetworkAddressExistsAlready"); } }
        internal static string NameOfConflictingDeviceFormat { get { return rm.GetString("NameOfConflictingDeviceFormat"); } }
        internal static string IDS_INVALID_NETWORKADDRESS { get { return rm.GetString("IDS_INVALID_NETWORKADDRESS"); } }
        internal static string IDS_DVR_SETTINGS { get { return rm.GetString("IDS_DVR_SETTINGS"); } }
        internal static string IDS_NETWORK_ADDRESS { get { return rm.GetString("IDS_NETWORK_ADDRESS"); } }
        internal static string IDS_PORT { get { return rm.GetString("IDS_PORT"); } }
        internal static string IDS_USERNAME { get { return rm.GetString("IDS_USERNAME"); } }
        internal static string IDS_PASSWORD { get { return rm.GetString("IDS_PASSWORD"); } }
        internal static string IDS_USE_HTTPS { get { return rm.GetString("IDS_USE_HTTPS"); } }
    }
}
