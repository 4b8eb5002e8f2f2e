namespace Ixdalin.Vms.Server.LogBook
{
    /// <summary>
    /// The logbook's system message texts (Resources.resx, embedded as Ixdalin.Vms.Server.LogBook.Resources).
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("Ixdalin.Vms.Server.LogBook.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string IDS_ARITHMETIC_OVERFLOW_ERROR => ResourceManager.GetString("IDS_ARITHMETIC_OVERFLOW_ERROR", Culture);
        internal static string IDS_ERROR_WHILE_HANDLING_OVERFLOW => ResourceManager.GetString("IDS_ERROR_WHILE_HANDLING_OVERFLOW", Culture);
        internal static string IDS_LOGBOOK_FULL => ResourceManager.GetString("IDS_LOGBOOK_FULL", Culture);
        internal static string IDS_LOGBOOK_NEARLYFULL => ResourceManager.GetString("IDS_LOGBOOK_NEARLYFULL", Culture);
        internal static string IDS_LOGBOOK_START => ResourceManager.GetString("IDS_LOGBOOK_START", Culture);
        internal static string IDS_LOGBOOK_STOP => ResourceManager.GetString("IDS_LOGBOOK_STOP", Culture);
        internal static string IDS_UNABLE_TO_LOG_ITEMS => ResourceManager.GetString("IDS_UNABLE_TO_LOG_ITEMS", Culture);
        internal static string IDS_LOGBOOK_QUEUE_OVERFLOW => ResourceManager.GetString("IDS_LOGBOOK_QUEUE_OVERFLOW", Culture);
    }
}
