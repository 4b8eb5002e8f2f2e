namespace Ixdalin.Vms.ConfigWizard.UiStrings
{
    /// <summary>
    /// Strings of the wizard's device passwords page (ResDevicePasswords.resx).
    /// </summary>
    public class ResDevicePasswords
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal ResDevicePasswords()
        {
        }

        public static global::System.Resources.ResourceManager ResourceManager => resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("Ixdalin.Vms.ConfigWizard.UiStrings.ResDevicePasswords", typeof(ResDevicePasswords).Assembly));

        public static global::System.Globalization.CultureInfo Culture { get; set; }

        public static string ErrorMessageSettingInitialPasswordFailed => ResourceManager.GetString("ErrorMessageSettingInitialPasswordFailed", Culture);
    }
}
