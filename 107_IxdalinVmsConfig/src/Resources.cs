/*
 * Serves localized strings and embedded PNG bitmaps from this assembly's manifest resources. The
 * static constructor runs before any member and finds the namespace prefix shared by both lookups.
 * String properties go through a ResourceManager built on that prefix, and GetBitmap opens the
 * embedded stream named by the prefix plus the image name.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text;

namespace Ixdalin.Vms.Config
{
    class Resources
    {
        private static ResourceManager rm;
        private static Assembly assembly;
        /// <summary>
        /// Namespace part ending in a dot, e.g. "Ixdalin.Vms.Config.", or null if no resource
        /// matched.
        /// </summary>
        private static string prefix;

		internal static string IDS_ADD_ATM_MENU
		{
			get {
				return GetString("IDS_ADD_ATM_MENU");
			}
		}

        internal static string IDS_ADD_POSBRIDGE_MENU
		{
			get {
                return GetString("IDS_ADD_POSBRIDGE_MENU");
			}
		}
		
        internal static string IDS_ADDFORM_ERROR_NOTSPECIFIED_NAME
		{
			get {
                return GetString("IDS_ADDFORM_ERROR_NOTSPECIFIED_NAME");
			}
		}

        internal static string IDS_ADDFORM_ERROR_NOTSPECIFIED_IP
		{
			get {
                return GetString("IDS_ADDFORM_ERROR_NOTSPECIFIED_IP");
			}
		}

        internal static string IDS_ADDFORM_ERROR_NOTSPECIFIED_PORT1
        {
            get
            {
                return GetString("IDS_ADDFORM_ERROR_NOTSPECIFIED_PORT1");
            }
        }

        internal static string IDS_ADDFORM_ERROR_NOTSPECIFIED_PORT2
        {
            get
            {
                return GetString("IDS_ADDFORM_ERROR_NOTSPECIFIED_PORT2");
            }
        }

        internal static string IDS_ERRORMESSAGE_ATTENTION
		{
			get {
                return GetString("IDS_ERRORMESSAGE_ATTENTION");
			}
		}

        internal static string IDS_ATM_DEVICE
        {
            get
            {
                return GetString("IDS_ATM_DEVICE");
            }
        }

        internal static string IDS_ALREADY_IN_SYSTEM_MESSAGEBOX
        {
            get
            {
                return GetString("IDS_ALREADY_IN_SYSTEM_MESSAGEBOX");
            }
        }

        private static string GetString(string name)
        {
            // ResourceManager.GetString returns null when the name is absent.
            return rm.GetString(name);
        }

        private static string GetString(string name, params object[] list)
        {
            // The resource text is a format string, so placeholders such as {0} take values from
            // list.
            return string.Format(rm.GetString(name), list);
        }

		internal static Bitmap GetBitmap(string name)
        {
            return (Bitmap)GetObject (name + ".png", typeof (Bitmap));
        }

        private static object GetObject(string name, Type type)
        {
            Stream stream = assembly.GetManifestResourceStream(prefix + name);
            // The type is created through its constructor that takes a Stream, which Bitmap has.
            return Activator.CreateInstance(type, new object[] {stream});
        }

        static Resources()
        {
            assembly = typeof(Resources).Assembly;
            prefix = null;
            foreach(string name in assembly.GetManifestResourceNames())
            {
                // The match ignores case and must sit at the very end of the name. If several
                // names match, the last one seen sets prefix.
                int ix = name.ToLower().LastIndexOf("resources.resources");
                if (ix >= 0 && ix == name.Length - "resources.resources".Length)
                {
                    prefix = name.Substring(0, ix);
                }
            }

            // With prefix null, concatenation gives the bare base name "Resources".
            rm = new ResourceManager(prefix + "Resources", assembly);
        }
    }
}
