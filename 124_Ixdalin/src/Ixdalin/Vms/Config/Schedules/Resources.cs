/*
 * Gives typed access to the schedules page's localized strings and bitmaps; each property looks up
 * its key in the embedded resource set named after this class. The ResourceManager is created on
 * first use and then reused. Culture, when set, selects the language for every later lookup; when
 * it is null, the current UI culture applies.
 */
namespace Ixdalin.Vms.Config.Schedules
{
    /// <summary>The schedules page's texts and images (blank placeholder images).</summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            // The base name must match the embedded resource's name, or lookups throw
            // MissingManifestResourceException.
            get { return resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("Ixdalin.Vms.Config.Schedules.Resources", typeof(Resources).Assembly)); }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        /// Each getter queries the manager on every read; a key missing from the resources gives
        /// null.
        /// </summary>
        internal static string TITLE_RECORDING_SCHEDULES => ResourceManager.GetString("TITLE_RECORDING_SCHEDULES", Culture);

        internal static string TITLE_TASK_SCHEDULES => ResourceManager.GetString("TITLE_TASK_SCHEDULES", Culture);

        internal static string MENU_ITEM_ADD => ResourceManager.GetString("MENU_ITEM_ADD", Culture);

        internal static string MENU_ITEM_DELETE => ResourceManager.GetString("MENU_ITEM_DELETE", Culture);

        internal static string MENU_ITEM_RENAME => ResourceManager.GetString("MENU_ITEM_RENAME", Culture);

        internal static string TOOLTIP_BTN_RENAME_SCHEDULE => ResourceManager.GetString("TOOLTIP_BTN_RENAME_SCHEDULE", Culture);

        internal static string TITLE_CONFIG_PAGE_SCHEDULES => ResourceManager.GetString("TITLE_CONFIG_PAGE_SCHEDULES", Culture);

        internal static string DEFAULT_NAME_OF_NEW_TASK_SCHEDULE => ResourceManager.GetString("DEFAULT_NAME_OF_NEW_TASK_SCHEDULE", Culture);

        internal static string MSG_A_SCHEDULE_CANNOT_BE_DELETED_BECAUSE_IN_USE => ResourceManager.GetString("MSG_A_SCHEDULE_CANNOT_BE_DELETED_BECAUSE_IN_USE", Culture);

        internal static string SCHEDULE_NAME_NOT_UNIQUE => ResourceManager.GetString("SCHEDULE_NAME_NOT_UNIQUE", Culture);

        internal static string SCHEDULE_NAME_TO_LONG => ResourceManager.GetString("SCHEDULE_NAME_TO_LONG", Culture);

        /// <summary>
        /// A missing key gives null. A resource under this key that is not a bitmap makes the cast
        /// throw InvalidCastException.
        /// </summary>
        internal static System.Drawing.Bitmap Rename_24 => (System.Drawing.Bitmap)ResourceManager.GetObject("Rename_24", Culture);

        internal static System.Drawing.Bitmap MainScheduler_40 => (System.Drawing.Bitmap)ResourceManager.GetObject("MainScheduler_40", Culture);

        internal static System.Drawing.Bitmap MainScheduler_40_i => (System.Drawing.Bitmap)ResourceManager.GetObject("MainScheduler_40_i", Culture);
    }
}
