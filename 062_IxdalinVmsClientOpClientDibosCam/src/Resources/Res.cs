///----------------------------------------------------------------------
/// Add your resources via a property here...
///-----------------------------------------------------------------------

using System;
using System.Reflection;
using System.IO;
using System.Resources;
using System.Drawing;

namespace Ixdalin.Vms.Client.OpClient.Dibos.CameoContent.Resources
{
    internal class Res
    {
        /// <summary>
        /// rm and prefix are set once, in the static constructor. prefix stays null when no
        /// manifest resource name ends in resources.resources.
        /// </summary>
        private static readonly ResourceManager rm;
        private static readonly Assembly assembly;
        private static readonly String prefix;

        internal static string IDS_AUTHENTICATION
        {
            get
            {
                return GetString("IDS_AUTHENTICATION");
            }
        }
        
        internal static string IDS_AUTHENTICATIONSTATE_NOTPRESENT
        {
            get
            {
                return GetString("IDS_AUTHENTICATIONSTATE_NOTPRESENT");
            }
        }
        
        internal static string IDS_AUTHENTICATIONSTATE_MANIPULATED
        {
            get
            {
                return GetString("IDS_AUTHENTICATIONSTATE_MANIPULATED");
            }
        }
        
        internal static string IDS_AUTHENTICATIONSTATE_ERROR
        {
            get
            {
                return GetString("IDS_AUTHENTICATIONSTATE_ERROR");
            }
        }
        
        internal static string IDS_AUTHENTICATIONSTATE_AUTHENTICATED
        {
            get
            {
                return GetString("IDS_AUTHENTICATIONSTATE_AUTHENTICATED");
            }
        }

        internal static string IDS_AUDIO_NOT_AVAILABLE
        {
            get
            {
                return GetString("IDS_AUDIO_NOT_AVAILABLE");
            }
        }

        internal static string IDS_RECORDDATE
        {
            get
            {
                return GetString("IDS_RECORDDATE");
            }
        }

        internal static string IDS_RECORDTIME
        {
            get
            {
                return GetString("IDS_RECORDTIME");
            }
        }
        
        static Res()
        {
            assembly = typeof(Resources).Assembly;
            prefix = null;
            // Picks the prefix from manifest resource names that end in resources.resources,
            // ignoring case; if several match, the last one listed wins. For a resource named
            // A.B.Resources.Resources.resources, the last match starts at index 14, so prefix is
            // A.B.Resources. and the ResourceManager base name becomes A.B.Resources.Resources.
            foreach (string resource in assembly.GetManifestResourceNames())
            {
                int last = resource.ToLower().LastIndexOf("resources.resources");
                // The index comparison accepts the match only when it is the suffix of the name,
                // not an occurrence earlier inside it.
                if (last >= 0 && last == resource.Length - "resources.resources".Length)
                {
                    prefix = resource.Substring(0, last);
                }
            }
            rm = new ResourceManager(prefix + "Resources", assembly);
        }
        
        internal static string GetString(string name)
        {
            return rm.GetString(name);
        }
        /// <summary>
        /// Fills the looked-up format string with list via string.Format, so the resource text must
        /// contain matching {0}-style placeholders.
        /// </summary>
        internal static string GetString(string name, params object[] list)
        {
            return string.Format(rm.GetString(name), list);
        }

        /// <summary>
        /// Loads the embedded resource named prefix + name + .png and constructs a Bitmap from its
        /// stream through GetObject.
        /// </summary>
        internal static Bitmap GetBitmap(string name)
        {
            return (Bitmap)GetObject(name + ".png", typeof(Bitmap));
        }
        
        /// <summary>
        /// Looks up the embedded resource by prefix + name and passes its stream to the
        /// single-argument constructor of type.
        /// </summary>
        private static object GetObject(string name, Type type)
        {
            Stream stream = assembly.GetManifestResourceStream(prefix + name);
            return Activator.CreateInstance(type, new object[] { stream });
        }

    }
}
