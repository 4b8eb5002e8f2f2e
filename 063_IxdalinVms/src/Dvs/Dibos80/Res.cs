/*
 * Reads localized strings and embedded bitmaps from this assembly's manifest resources. The static
 * constructor finds the resource-name prefix once and builds a ResourceManager from it. Every
 * string property and GetString call goes through that manager, and GetBitmap reads a raw manifest
 * stream under the same prefix.
 */
namespace Ixdalin.Vms.Dvs.Dibos80 {
    using System;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Resources;
    
    // Schnittstelle zur Resources-Klasse
    
    internal class Res {
        private static System.Resources.ResourceManager rm;
        private static Assembly assembly = typeof(Resources).Assembly;

        /// <summary>
        /// Everything before the trailing resources.resources part of the matching manifest name;
        /// it stays null if no name matches.
        /// </summary>
        private static string prefix = null;

        static Res () {
            foreach (string s in assembly.GetManifestResourceNames()) {
                // The name is lowercased for matching and the prefix is cut from the original, so
                // the match ignores case.
                int i = s.ToLower().LastIndexOf ("resources.resources");
                // The match must sit at the very end. For Foo.Resources.resources, i is 23 - 19 =
                // 4, so the prefix is Foo. and the base name becomes Foo.Resources.
                if (i >= 0 && i == s.Length - "resources.resources".Length) {
                    prefix = s.Substring (0, i);
                }
            }
            // A null prefix concatenates as empty, so with no match the base name is just
            // Resources.
            rm = new System.Resources.ResourceManager (prefix + "Resources", 
                                                       assembly);
        }


        internal static string IDS_ATDIBOSSERVER {
            get {
                return GetString ("IDS_ATDIBOSSERVER");
            }
        }
        internal static string IDS_NOIMAGE_AVAILABLE {
            get {
                return GetString ("IDS_NOIMAGE_AVAILABLE");
            }
        }
        internal static string IDS_NOIMAGEINFORMATION_AVAILABEL {
            get {
                return GetString ("IDS_NOIMAGEINFORMATION_AVAILABEL");
            }
        }
        internal static string IDS_AUTHENTICATIONSTATE_NOTPRESENT {
            get {
                return GetString ("IDS_AUTHENTICATIONSTATE_NOTPRESENT");
            }
        }
        internal static string IDS_AUTHENTICATIONSTATE_MANIPULATED {
            get {
                return GetString ("IDS_AUTHENTICATIONSTATE_MANIPULATED");
            }
        }
        internal static string IDS_AUTHENTICATIONSTATE_ERROR {
            get {
                return GetString ("IDS_AUTHENTICATIONSTATE_ERROR");
            }
        }
        internal static string IDS_AUTHENTICATIONSTATE_AUTHENTICATED {
            get {
                return GetString ("IDS_AUTHENTICATIONSTATE_AUTHENTICATED");
            }
        }
        internal static string IDS_FAILEDTOINITCAMEO {
            get {
                return GetString ("IDS_FAILEDTOINITCAMEO");
            }
        }
        internal static string IDS_AUTHENTICATION {
            get {
                return GetString ("IDS_AUTHENTICATION");
            }
        }

        internal static string GetString (string name) {
            return rm.GetString (name);
        }

        internal static string GetString (string name, params object[] list) {
            // The looked-up string is the format and list fills its placeholders; a missing name
            // yields null, which makes String.Format throw ArgumentNullException.
            return String.Format (rm.GetString (name), list);
        }

        internal static Bitmap GetBitmap (string name) {
            // Appends .png, so callers pass the name without extension.
            return (Bitmap) GetObject (name + ".png", typeof (Bitmap));
        }

        private static object GetObject (string name, Type type) {
            // The same prefix as the ResourceManager, for example Foo.Camera_24x16.png, and the
            // stream is passed to the type's Stream constructor.
            Stream s = assembly.GetManifestResourceStream (prefix + name);
            return Activator.CreateInstance (type, new object[] { s });
        }


    }
}
