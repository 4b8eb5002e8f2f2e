/*
 * Serves localized strings and embedded bitmaps for the workstation configuration UI from
 * resources compiled into this assembly. The static constructor works out the prefix of the
 * embedded resources file once. Both the ResourceManager behind the string properties and the
 * manifest-stream lookup for bitmaps depend on that shared prefix. Each property looks its value
 * up again on every access instead of caching it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;

namespace Ixdalin.Vms.Config.WorkstationUIControls
{
    /// <summary>
    /// Resource helper class for workstations
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// Built once in the static constructor from the prefix it finds; every string lookup goes
        /// through it.
        /// </summary>
        private static readonly ResourceManager rm;
        private static readonly Assembly assembly;
        /// <summary>
        /// The part of the manifest name in front of the resources file, also put in front of
        /// bitmap stream names; stays null when no name matches.
        /// </summary>
        private static readonly string prefix;

        /// <summary>
        /// Each property here passes a key equal to its own name; this one loads the embedded
        /// WorkstationNode_24.png through GetBitmap.
        /// </summary>
        internal static Bitmap WorkstationNode_24
        {
            get { return GetBitmap("WorkstationNode_24"); }
        }

        /// <summary>
        /// If a key is missing from a resource set that exists, ResourceManager.GetString returns
        /// null, so these properties can yield null rather than throw.
        /// </summary>
        internal static string IDS_WORKSTATION_NODE_NAME
        {
            get { return GetString("IDS_WORKSTATION_NODE_NAME"); }
        }

        internal static string IDS_WORKSTATION_NAME
        {
            get { return GetString("IDS_WORKSTATION_NAME"); }
        }

        internal static string IDS_DEFAULT_WORKSTATION_NAME
        {
            get { return GetString("IDS_DEFAULT_WORKSTATION_NAME"); }
        }

        internal static string IDS_MENU_ADDWORKSTATION
        {
            get { return GetString("IDS_MENU_ADDWORKSTATION"); }
        }

        internal static string IDS_MENU_ADD_DEFAULT_WORKSTATION
        {
            get { return GetString("IDS_MENU_ADD_DEFAULT_WORKSTATION"); }
        }

        internal static string IDS_MENU_REMOVEWORKSTATION
        {
            get { return GetString("IDS_MENU_REMOVEWORKSTATION"); }
        }

        internal static string IDS_WORKSTATION_DESCRIPTION
        {
            get { return GetString("IDS_WORKSTATION_DESCRIPTION"); }
        }

        internal static string IDS_WORKSTATION_DESCRIPTION_POWER_VIEWER
        {
            get { return GetString("IDS_WORKSTATION_DESCRIPTION_POWER_VIEWER"); }
        }

        internal static string IDS_NONE
        {
            get { return GetString("IDS_NONE"); }
        }

        internal static string IDS_INTUI_KEYBOARD
        {
            get { return GetString("IDS_INTUI_KEYBOARD"); }
        }

        internal static string IDS_GARSAFENDCZ_KEYBOARD
        {
            get { return GetString("IDS_GARSAFENDCZ_KEYBOARD"); }
        }

        public static string LocalHostNotAllowedSetBack
        {
            get
            {
                return GetString("LocalHostNotAllowedSetBack");
            }
        }

        public static string UseRecordingForLive
        {
            get
            {
                return GetString("UseRecordingForLive");
            }
        }

        public static string StreamNr
        {
            get
            {
                return GetString("StreamNr");
            }
        }

        public static string AutomaticStreamSwitching
        {
            get
            {
                return GetString("AutomaticStreamSwitching");
            }
        }

        public static string EnableForensicSearch
        {
            get
            {
                return GetString("EnableForensicSearch");
            }
        }

        public static string UseDirectIscsiReplay
        {
            get
            {
                return GetString("UseDirectIscsiReplay");
            }
        }

        public static string WrongNetworkAddress
        {
            get
            {
                return GetString("WrongNetworkAddress");
            }
        }

        public static string NetworkAddressExists
        {
            get
            {
                return GetString("NetworkAddressExists");
            }
        }

        public static string ChangeNetworkAddress
        {
            get
            {
                return GetString("ChangeNetworkAddress");
            }
        }

        static Resources()
        {
            Resources.assembly = typeof(Resources).Assembly;
            Resources.prefix = null;
            foreach (string manifestResourceName in Resources.assembly.GetManifestResourceNames())
            {
                // The suffix is searched in lower case, and the next test requires it to end the
                // name. For example, Foo.Bar.Resources.resources gives index 8, so the prefix
                // becomes Foo.Bar. and the base name Foo.Bar.Resources.
                int suffixIndex = manifestResourceName.ToLower().LastIndexOf("resources.resources");
                // When several names match, the last one in the enumeration wins.
                if (suffixIndex >= 0 && suffixIndex == manifestResourceName.Length - "resources.resources".Length)
                    Resources.prefix = manifestResourceName.Substring(0, suffixIndex);
            }
            // With no match, the null prefix concatenates as empty, leaving the base name
            // Resources.
            Resources.rm = new ResourceManager(Resources.prefix + "Resources", Resources.assembly);
        }

        private static string GetString(string name)
        {
            return rm.GetString(name);
        }

        private static string GetString(string name, params object[] list)
        {
            // The stored string is used as a composite format, so placeholders such as {0} are
            // filled from list in order.
            return string.Format(rm.GetString(name), list);
        }

        internal static Bitmap GetBitmap(string name)
        {
            // The .png extension is appended here, so callers pass only the bare name, e.g.
            // BackgroundWorkstations_690x400.
            return (Bitmap)GetObject(name + ".png", typeof(Bitmap));
        }

        private static object GetObject(string name, System.Type type)
        {
            // Streams are looked up with the same prefix as the resources file, so a bitmap must
            // be embedded under that same namespace.
            Stream manifestResourceStream = assembly.GetManifestResourceStream(prefix + name);
            // The requested type needs a constructor that takes a Stream, as Bitmap has.
            return Activator.CreateInstance(type, manifestResourceStream);
        }
    }
}
