namespace Ixdalin.Vms.Client.OpClient.SubPrograms.Imp.Resources
{
    using System.Globalization;
    using System.Resources;

    /// <summary>A strongly-typed resource class for the sub-program texts and tile images.</summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Ixdalin.Vms.Client.OpClient.SubPrograms.Imp.Resources.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string ERROR_FILENOTFOUND => ResourceManager.GetString("ERROR_FILENOTFOUND", Culture);

        internal static string ERROR_GLOBAL => ResourceManager.GetString("ERROR_GLOBAL", Culture);

        internal static string ERROR_WIN32 => ResourceManager.GetString("ERROR_WIN32", Culture);

        internal static string IDS_EMBEDDING_FAILED_CANNOT_ACCESS_PROCESS => ResourceManager.GetString("IDS_EMBEDDING_FAILED_CANNOT_ACCESS_PROCESS", Culture);

        internal static string IDS_EMBEDDING_FAILED_PROCESS_EXITED => ResourceManager.GetString("IDS_EMBEDDING_FAILED_PROCESS_EXITED", Culture);

        internal static string IDS_EMBEDDING_FAILED_TIMEOUT => ResourceManager.GetString("IDS_EMBEDDING_FAILED_TIMEOUT", Culture);

        internal static string IDS_LAUNCHING_SUBPROGRAM => ResourceManager.GetString("IDS_LAUNCHING_SUBPROGRAM", Culture);

        internal static string IDS_LAUNCHSUBPROGRAM => ResourceManager.GetString("IDS_LAUNCHSUBPROGRAM", Culture);

        internal static System.Drawing.Bitmap CB_MonitorWall => (System.Drawing.Bitmap)ResourceManager.GetObject("CB_MonitorWall", Culture);

        internal static System.Drawing.Bitmap CB_SubProgram => (System.Drawing.Bitmap)ResourceManager.GetObject("CB_SubProgram", Culture);
    }
}
