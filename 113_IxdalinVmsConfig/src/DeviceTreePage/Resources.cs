/*
 * Provides the device tree page's texts from an embedded resource table by key, and blank bitmaps
 * of fixed sizes for its icons. Each text property passes its own name as the key to GetString,
 * which other code can also call with any key.
 */
using System.Drawing;
using System.Resources;

namespace Ixdalin.Vms.Config.DeviceTreePage
{
    /// <summary>
    /// The texts of the device tree page (Resources.resx) and its toolbar and tab icons (blank placeholders: the
    /// assembly holds no images).
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The base name must match the namespace-qualified name of the embedded table. A key that
        /// is not in the table gives null.
        /// </summary>
        private static readonly ResourceManager ResourceManager = new ResourceManager("Ixdalin.Vms.Config.DeviceTreePage.Resources", typeof(Resources).Assembly);

        internal static string GetString(string name)
        {
            return ResourceManager.GetString(name);
        }

        /// <summary>
        /// Keys here are string literals, so renaming a property does not change the key it looks
        /// up.
        /// </summary>
        internal static string IDS_NVR_MANAGER
        {
            get { return GetString("IDS_NVR_MANAGER"); }
        }

        internal static string IDS_AFFECTED_DECODERS
        {
            get { return GetString("IDS_AFFECTED_DECODERS"); }
        }

        internal static string IDS_AFFECTED_ENCODERS
        {
            get { return GetString("IDS_AFFECTED_ENCODERS"); }
        }

        internal static string IDS_DEVICE_DISPLAY_LIMIT_EXEEDED
        {
            get { return GetString("IDS_DEVICE_DISPLAY_LIMIT_EXEEDED"); }
        }

        internal static string IDS_FILTER_DEVICE_TREE
        {
            get { return GetString("IDS_FILTER_DEVICE_TREE"); }
        }

        internal static string IDS_HAS_LOCKED_DEVICES
        {
            get { return GetString("IDS_HAS_LOCKED_DEVICES"); }
        }

        internal static string Exceeds50DcomDibos
        {
            get { return GetString("Exceeds50DcomDibos"); }
        }

        internal static string PortMappingUnmappedAdresses
        {
            get { return GetString("PortMappingUnmappedAdresses"); }
        }

        /// <summary>
        /// Each read creates a new 24 by 24 Bitmap, owned and disposed of by the caller, so two
        /// reads never return the same object.
        /// </summary>
        internal static Bitmap Delete_24
        {
            get { return new Bitmap(24, 24); }
        }

        internal static Bitmap IPDeviceConfiguration_24
        {
            get { return new Bitmap(24, 24); }
        }

        /// <summary>
        /// The 40 by 40 tab icons follow the same pattern, and the _i variant is blank as well.
        /// </summary>
        internal static Bitmap MainDeviceTree_40
        {
            get { return new Bitmap(40, 40); }
        }

        internal static Bitmap MainDeviceTree_40_i
        {
            get { return new Bitmap(40, 40); }
        }

        internal static Bitmap RefreshState_24
        {
            get { return new Bitmap(24, 24); }
        }

        internal static Bitmap Rename_24
        {
            get { return new Bitmap(24, 24); }
        }

        internal static Bitmap ServerFailover_24
        {
            get { return new Bitmap(24, 24); }
        }
    }
}
