/*
 * Reads the tree nodes' display names from the assembly's embedded Resources resource set, one
 * string property per key, through one shared ResourceManager.
 */
using System.Resources;

namespace Ixdalin.Vms.Config.MiscDevices
{
    /// <summary>
    /// The names of the miscellaneous devices' tree nodes (Resources.resources).
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// The base name must match the embedded resource's name; GetString gives null for a key
        /// the set lacks.
        /// </summary>
        private static readonly ResourceManager rm = new ResourceManager("Ixdalin.Vms.Config.MiscDevices.Resources", typeof(Resources).Assembly);

        internal static string PosAndAtmNodeName { get { return rm.GetString("PosAndAtmNodeName"); } }
        internal static string CommunicationNodeName { get { return rm.GetString("CommunicationNodeName"); } }
        internal static string DvrNodeName { get { return rm.GetString("DvrNodeName"); } }
        internal static string AllegiantNodeName { get { return rm.GetString("AllegiantNodeName"); } }
        internal static string RMonAndSnmpNodeName { get { return rm.GetString("RMonAndSnmpNodeName"); } }
    }
}
