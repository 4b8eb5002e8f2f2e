/*
 * Gives typed access to the device monitor's resources: column captions, state descriptions, count
 * labels and icons. Each property looks up its entry by name in the embedded resource set every
 * time it is read.
 */
namespace Ixdalin.Vms.Config.DeviceCheckerFrontend
{
    /// <summary>The device monitor's texts and images (blank placeholder images).</summary>
    internal class Resources
    {
        /// <summary>
        /// Built on the first access to ResourceManager and reused after that.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            // The base name must match the namespace-qualified name of the embedded .resources
            // file. If it doesn't, every lookup throws MissingManifestResourceException.
            get { return resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("Ixdalin.Vms.Config.DeviceCheckerFrontend.Resources", typeof(Resources).Assembly)); }
        }

        /// <summary>
        /// While this is null, lookups use the current UI culture.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        /// GetString returns null for a key the resource set lacks, so a misspelt key shows an
        /// empty caption instead of throwing.
        /// </summary>
        internal static string ColumnDisplayName => ResourceManager.GetString("ColumnDisplayName", Culture);

        internal static string ColumnNetworkAddress => ResourceManager.GetString("ColumnNetworkAddress", Culture);

        internal static string ColumnState => ResourceManager.GetString("ColumnState", Culture);

        internal static string ColumnTimeStamp => ResourceManager.GetString("ColumnTimeStamp", Culture);

        internal static string ColumnAdditionalInformation => ResourceManager.GetString("ColumnAdditionalInformation", Culture);

        internal static string DateTimeSeparation => ResourceManager.GetString("DateTimeSeparation", Culture);

        internal static string RetrieveError => ResourceManager.GetString("RetrieveError", Culture);

        internal static string DevicesCountLabel_Normal => ResourceManager.GetString("DevicesCountLabel_Normal", Culture);

        internal static string DevicesCountLabel_Filtered => ResourceManager.GetString("DevicesCountLabel_Filtered", Culture);

        /// <summary>
        /// Each state description is read separately, so changing Culture takes effect on the next
        /// read.
        /// </summary>
        internal static string StateDescriptionUnknown => ResourceManager.GetString("StateDescriptionUnknown", Culture);

        internal static string StateDescriptionConfigured => ResourceManager.GetString("StateDescriptionConfigured", Culture);

        internal static string StateDescriptionUnconfigured => ResourceManager.GetString("StateDescriptionUnconfigured", Culture);

        internal static string StateDescriptionUnreachable => ResourceManager.GetString("StateDescriptionUnreachable", Culture);

        /// <summary>
        /// A missing entry gives null, which casts to a null Bitmap. An entry that is not an image
        /// makes the cast throw InvalidCastException.
        /// </summary>
        internal static System.Drawing.Bitmap DeviceMonitor => (System.Drawing.Bitmap)ResourceManager.GetObject("DeviceMonitor", Culture);

        internal static System.Drawing.Bitmap GlassFiltered => (System.Drawing.Bitmap)ResourceManager.GetObject("GlassFiltered", Culture);

        internal static System.Drawing.Bitmap RefreshState => (System.Drawing.Bitmap)ResourceManager.GetObject("RefreshState", Culture);

        internal static System.Drawing.Bitmap StateIconUnknown => (System.Drawing.Bitmap)ResourceManager.GetObject("StateIconUnknown", Culture);

        internal static System.Drawing.Bitmap StateIconConfigured => (System.Drawing.Bitmap)ResourceManager.GetObject("StateIconConfigured", Culture);

        internal static System.Drawing.Bitmap StateIconUnconfigured => (System.Drawing.Bitmap)ResourceManager.GetObject("StateIconUnconfigured", Culture);

        internal static System.Drawing.Bitmap StateIconUnreachable => (System.Drawing.Bitmap)ResourceManager.GetObject("StateIconUnreachable", Culture);
    }
}
