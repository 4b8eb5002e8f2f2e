/*
 * Exposes two embedded camera bitmaps, each loaded from a manifest resource under a fixed
 * namespace prefix.
 */
namespace Ixdalin.Vms.Dvs.Dibos80 {
    using System.Drawing;
    using System.Reflection;
    
    internal sealed class Resources {
        private const string ns = "Ixdalin.Vms.Dvs.Dibos80.Resources.";

        /// <summary>
        /// Never instantiated; Res only uses the type to find its assembly.
        /// </summary>
        private Resources () {}

        private static Bitmap LoadBitmap (string name) {
            return (Bitmap) Image.FromStream (
                typeof (Resources).Assembly.GetManifestResourceStream (ns + name));
        }

        public static Bitmap Camera_24x16 {
            // Each read decodes a new Bitmap from a fresh stream instead of caching one.
            get { return LoadBitmap ("Camera_24x16.png"); }
        }

        public static Bitmap CameraRecord_24x16 {
            get { return LoadBitmap ("CameraRecord_24x16.png"); }
        }
    }
}
