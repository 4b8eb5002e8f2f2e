namespace Ixdalin.Vms.ConfigWizard.UiStrings
{
    /// <summary>
    /// Strings of the wizard's finish configuration page (ResFinishConfiguration.resx).
    /// </summary>
    public class ResFinishConfiguration
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal ResFinishConfiguration()
        {
        }

        public static global::System.Resources.ResourceManager ResourceManager => resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("Ixdalin.Vms.ConfigWizard.UiStrings.ResFinishConfiguration", typeof(ResFinishConfiguration).Assembly));

        public static global::System.Globalization.CultureInfo Culture { get; set; }

        public static string SaveConfigurationDialogTitle => ResourceManager.GetString("SaveConfigurationDialogTitle", Culture);
        public static string FilterDescriptionGartevoConfigurationFiles => ResourceManager.GetString("FilterDescriptionGartevoConfigurationFiles", Culture);
        public static string ExportConfigurationDialogTitle => ResourceManager.GetString("ExportConfigurationDialogTitle", Culture);
        public static string FilterDescriptionTextFiles => ResourceManager.GetString("FilterDescriptionTextFiles", Culture);
        public static string DevicesTableName => ResourceManager.GetString("DevicesTableName", Culture);
        public static string PortMappingTableName => ResourceManager.GetString("PortMappingTableName", Culture);
    }
}
