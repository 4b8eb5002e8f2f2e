/*
 * Exposes the assembly's embedded images and strings through static properties. The static
 * constructor looks for a manifest resource name ending in "resources.resources" and keeps the
 * text before that suffix as a shared prefix. It then builds a ResourceManager from the prefix
 * plus "Resources", which serves every string lookup. Bitmaps skip the manager and are read as raw
 * embedded streams named prefix + key + ".png", and each bitmap property builds a new Bitmap on
 * every get.
 */
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;

namespace Ixdalin.Vms.Config.Resource
{
    /// <summary>
    /// <para>
    /// Resources Accessor
    /// </para>
    /// </summary>
    internal class Resources
    {
        static Resources()
        {
            assembly = typeof(Resources).Assembly;
            prefix = null;
            foreach (string s in assembly.GetManifestResourceNames())
            {
                // The name is lowercased so the suffix match ignores case, and the next check
                // requires the suffix to sit at the very end. If several names match, the last one
                // wins.
                int i = s.ToLower().LastIndexOf("resources.resources");
                if (i >= 0 && i == s.Length - "resources.resources".Length)
                {
                    // For example, "Foo.Resources.resources" gives i = 4 and prefix "Foo.", so the
                    // manager below uses the base name "Foo.Resources". If nothing matches, prefix
                    // stays null, and string concatenation treats it as empty.
                    prefix = s.Substring(0, i);
                }
            }
            rm = new ResourceManager(prefix + "Resources", assembly);
        }

        internal static Bitmap DriveLocal_24
        {
            get { return GetBitmap("DriveLocal_24"); }
        }

        internal static Bitmap DriveNetwork_24
        {
            get { return GetBitmap("DriveNetwork_24"); }
        }

        internal static Bitmap AddNWPath_24
        {
            get { return GetBitmap("AddNWPath_24"); }
        }

        internal static Bitmap ArrowLeft
        {
            get { return GetBitmap("ArrowLeft_14x11"); }
        }

        internal static Bitmap ArrowRight
        {
            get { return GetBitmap("ArrowRight_14x11"); }
        }

        internal static Bitmap NvrNode_24
        {
            // The property name and the resource key differ here: the image comes from
            // "ServerNode_24.png".
            get { return GetBitmap("ServerNode_24"); }
        }

        internal static Bitmap FailoverNvrNode_24
        {
            get { return GetBitmap("ServerFailoverNode_24"); }
        }

        internal static Bitmap NoDriveLocal_24
        {
            get { return GetBitmap("NoDriveLocal_24"); }
        }

        internal static Bitmap  RedundantNvrNode_24
        {
            get { return GetBitmap("ServerNVRRedundantNode_24"); }
        }

        internal static Bitmap ServerNVR_24
        {
            get { return GetBitmap("ServerNVR_24"); }
        }

        internal static string NVR_Title_Description
        {
            get { return GetString("NVR_Title_Description"); }
        }

        internal static string FailoverNVR_Description
        {
            get { return GetString("IDS_FAILOVER_DESCRIPTION"); }
        }

        internal static string Select_Backup_Server
        {
            get { return GetString("Select_Backup_Server"); }
        }
         public static Bitmap ImageNVRAdapterEditor
        {
            get
            {
                return GetBitmap("NVRAdapterEditor"); 
            }
        }

        private static string GetString(string name)
        {
            return rm.GetString(name);
        }

        /// <summary>
        /// The looked-up text is used as a composite format, so "{0} drives" with 3 gives "3
        /// drives".
        /// </summary>
        private static string GetString(string name, params object[] list)
        {
            return string.Format(rm.GetString(name), list);
        }
        internal static Bitmap GetBitmap(string name)
        {
            // Appends ".png" to the key, so "ArrowLeft_14x11" reads the embedded stream named
            // prefix + "ArrowLeft_14x11.png".
            return (Bitmap)Resources.GetObject(name + ".png", typeof(Bitmap));
        }

        private static object GetObject(string name, System.Type type)
        {
           Stream stream = Resources.assembly.GetManifestResourceStream(Resources.prefix + name);
            // Builds the object through the type's public constructor that takes the stream, which
            // here is Bitmap(Stream).
            return System.Activator.CreateInstance(type, new object[] { stream });
        }

        /// <summary>
        /// Set once by the static constructor and shared by all lookups.
        /// </summary>
        private static ResourceManager rm;
        private static System.Reflection.Assembly assembly;
        private static string prefix;
    }
}
