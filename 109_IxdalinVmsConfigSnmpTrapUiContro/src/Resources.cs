/*
 * Looks up localized UI strings and embedded PNG images from the assembly that holds this class. A
 * static constructor runs once before any member is used. It derives a name prefix from the
 * embedded .resources file and builds a ResourceManager from it. The string properties fetch their
 * text through that manager on every access, and bitmap requests open manifest streams under the
 * same prefix, so both kinds of lookup depend on that one shared value.
 */
namespace Ixdalin.Vms.Config.SnmpTrapUiControls
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Resources;
    using System.Reflection;

    /// <summary>
    /// Wrapper for (localized) resource strings and embedded images.
    /// </summary>
    class Resources
    {
        /// <summary>
        /// Built once in the static constructor; every string property reads through it.
        /// </summary>
        private static ResourceManager rm;
        private static Assembly assembly = typeof(Resources).Assembly;
        /// <summary>
        /// Namespace part of the embedded resource names, ending with its dot, shared by the string
        /// and image lookups; it stays null when no matching resource name exists.
        /// </summary>
        private static string prefix = null;

        /// <summary>
        /// Each property repeats the lookup on every read, using the current UI culture, so the
        /// text follows culture changes made after startup; an unknown key yields null.
        /// </summary>
        internal static string IDS_RMON_GENERIC_TRAPS { get { return Resources.GetString("IDS_RMON_GENERIC_TRAPS"); } }
        internal static string IDS_ADD_SNMPRMONTRAPRECEIVER_MENU { get { return Resources.GetString("IDS_ADD_SNMPRMONTRAPRECEIVER_MENU"); } }
        internal static string IDS_INCOMPLETE_BVMSNAME { get { return Resources.GetString("IDS_INCOMPLETE_BVMSNAME"); } }
        internal static string IDS_INCOMPLETE_NETWORKADDRESS { get { return Resources.GetString("IDS_INCOMPLETE_NETWORKADDRESS"); } }
        internal static string IDS_INCOMPLETE_SNMPCOMMUNITY { get { return Resources.GetString("IDS_INCOMPLETE_SNMPCOMMUNITY"); } }
        internal static string IDS_INCOMPLETE_DESCRIPTION { get { return Resources.GetString("IDS_INCOMPLETE_DESCRIPTION"); } }
        internal static string IDS_INCOMPLETE_OID { get { return Resources.GetString("IDS_INCOMPLETE_OID"); } }
        internal static string IDS_RANGE_ERR_INTERFACES { get { return Resources.GetString("IDS_RANGE_ERR_INTERFACES"); } }
        internal static string IDS_RANGE_ERR_OIDSUFFIX { get { return Resources.GetString("IDS_RANGE_ERR_OIDSUFFIX"); } }
        internal static string IDS_AUTOCFG_CONNECT { get { return Resources.GetString("IDS_AUTOCFG_CONNECT"); } }
        internal static string IDS_AUTOCFG_READY { get { return Resources.GetString("IDS_AUTOCFG_READY"); } }
        internal static string IDS_AUTOCFG_ERROR { get { return Resources.GetString("IDS_AUTOCFG_ERROR"); } }
        internal static string IDS_AUTOCFG_CLEAR_FAILED { get { return Resources.GetString("IDS_AUTOCFG_CLEAR_FAILED"); } }
        internal static string IDS_AUTOCFG_ADD_SETTING { get { return Resources.GetString("IDS_AUTOCFG_ADD_SETTING"); } }
        internal static string IDS_AUTOCFG_PUSH_FAILED { get { return Resources.GetString("IDS_AUTOCFG_PUSH_FAILED"); } }
        internal static string IDS_AUTOCFG_CLEAR_SNMP_ERROR { get { return Resources.GetString("IDS_AUTOCFG_CLEAR_SNMP_ERROR"); } }
        internal static string IDS_AUTOCFG_SNMP_TIMEOUT_ERROR { get { return Resources.GetString("IDS_AUTOCFG_SNMP_TIMEOUT_ERROR"); } }
        internal static string IDS_AUTOCFG_PUSH_SNMP_ERROR { get { return Resources.GetString("IDS_AUTOCFG_PUSH_SNMP_ERROR"); } }
        internal static string IDS_AUTOCFG_PUSH_SNMP_ERROR_RMON { get { return Resources.GetString("IDS_AUTOCFG_PUSH_SNMP_ERROR_RMON"); } }
        internal static string IDS_AUTOCFG_PUSH_WAIT { get { return Resources.GetString("IDS_AUTOCFG_PUSH_WAIT"); } }
        internal static string IDS_AUTOCFG_HINTS { get { return Resources.GetString("IDS_AUTOCFG_HINTS"); } }
        internal static string IDS_AUTOCFG_DNSERR { get { return Resources.GetString("IDS_AUTOCFG_DNSERR"); } }
        internal static string IDS_AUTOCFG_FAILED { get { return Resources.GetString("IDS_AUTOCFG_FAILED"); } }
        internal static string IDS_AUTOCFG_EXAMINE { get { return Resources.GetString("IDS_AUTOCFG_EXAMINE"); } }
        internal static string IDS_AUTOCFG_REMEMBER_OLD { get { return Resources.GetString("IDS_AUTOCFG_REMEMBER_OLD"); } }
        internal static string IDS_AUTOCFG_RESTORE_OLD { get { return Resources.GetString("IDS_AUTOCFG_RESTORE_OLD"); } }
        internal static string IDS_AUTOCFG_CLEAR_GARTEVO { get { return Resources.GetString("IDS_AUTOCFG_CLEAR_GARTEVO"); } }
        internal static string IDS_AUTOCFG_ADD_GARTEVO { get { return Resources.GetString("IDS_AUTOCFG_ADD_GARTEVO"); } }
        internal static string IDS_AUTOCFG_SIMPLE_ERROR { get { return Resources.GetString("IDS_AUTOCFG_SIMPLE_ERROR"); } }
        internal static string IDS_SNMP_FLT_GENERIC { get { return Resources.GetString("IDS_SNMP_FLT_GENERIC"); } }

        static Resources()
        {
            // Every matching name overwrites prefix, so if several embedded names qualify the last
            // one listed wins.
            foreach (string name in assembly.GetManifestResourceNames())
            {
                // Lowercasing makes the suffix match case-insensitive, while the prefix below is
                // cut from the original name and keeps its casing.
                int idx = name.ToLower().LastIndexOf("resources.resources");
                // Requires the suffix to sit at the very end, e.g. "Foo.Bar.Resources.resources"
                // gives idx 8 and prefix "Foo.Bar.".
                if(idx >= 0 && idx == (name.Length - "resources.resources".Length))
                {
                    prefix = name.Substring(0, idx);
                }
            }
            // With prefix "Foo.Bar." the base name is "Foo.Bar.Resources"; a null prefix
            // concatenates as empty, giving just "Resources".
            rm = new ResourceManager(prefix + "Resources", assembly);
        }

        private static string GetString(string name)
        {
            return rm.GetString(name);
        }

        private static string GetString(string name, params object[] list)
        {
            // The looked-up text is the format pattern, so its placeholders must match the number
            // of arguments passed.
            return string.Format(rm.GetString(name), list);
        }

        internal static Bitmap GetBitmap(string name)
        {
            // Only PNG images are looked up, e.g. name "Add" opens the embedded stream
            // "Foo.Bar.Add.png".
            return (Bitmap)GetObject(name + ".png", typeof(Bitmap));
        }

        private static object GetObject(string name, Type type)
        {
            // Calls the type's constructor that takes a Stream; when no embedded resource matches
            // the name, the stream passed is null.
            return Activator.CreateInstance(type, new object[] { assembly.GetManifestResourceStream(prefix + name) });
        }
    }
}
