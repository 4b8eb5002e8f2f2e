namespace Ixdalin.Vms.ConfigWizard.UiStrings
{
    /// <summary>
    /// Strings of the licence wizard's package selection page (ResPackageSelection.resx).
    /// </summary>
    public class ResPackageSelection
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal ResPackageSelection()
        {
        }

        public static global::System.Resources.ResourceManager ResourceManager => resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("Ixdalin.Vms.ConfigWizard.UiStrings.ResPackageSelection", typeof(ResPackageSelection).Assembly));

        public static global::System.Globalization.CultureInfo Culture { get; set; }

        public static string AddPackageOpenFileDialogTitle => ResourceManager.GetString("AddPackageOpenFileDialogTitle", Culture);
        public static string LicenseFileFilterDescription => ResourceManager.GetString("LicenseFileFilterDescription", Culture);
        public static string LoadBundleInfoOpenFileDialogTitle => ResourceManager.GetString("LoadBundleInfoOpenFileDialogTitle", Culture);
        public static string BundleInfoFileFilterDescription => ResourceManager.GetString("BundleInfoFileFilterDescription", Culture);
        public static string StatusTypeActivatedCount => ResourceManager.GetString("StatusTypeActivatedCount", Culture);
        public static string StatusTypeKeyMissing => ResourceManager.GetString("StatusTypeKeyMissing", Culture);
        public static string StatusTypeKeyMismatch => ResourceManager.GetString("StatusTypeKeyMismatch", Culture);
        public static string StatusTypeEverActive => ResourceManager.GetString("StatusTypeEverActive", Culture);
        public static string StatusTypeExpired => ResourceManager.GetString("StatusTypeExpired", Culture);
        public static string StatusTypeExpiredOn => ResourceManager.GetString("StatusTypeExpiredOn", Culture);
        public static string StatusTypeWillExpire => ResourceManager.GetString("StatusTypeWillExpire", Culture);
    }
}
