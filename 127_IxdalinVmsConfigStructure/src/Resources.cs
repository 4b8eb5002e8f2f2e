using System.Drawing;
using System.IO;

namespace Ixdalin.Vms.Config.Structure
{
    /// <summary>
    /// Embedded icons of this assembly (PNG files named "Ixdalin.Vms.Config.Structure.&lt;name&gt;.png"); null when
    /// the assembly holds none.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap IMG_BYPASSED
        {
            get { return GetBitmap("StateBypassedDevice_24"); }
        }

        private static Bitmap GetBitmap(string name)
        {
            Stream stream = typeof(Resources).Assembly.GetManifestResourceStream(typeof(Resources).Namespace + "." + name + ".png");
            return stream == null ? null : new Bitmap(stream);
        }
    }
}
