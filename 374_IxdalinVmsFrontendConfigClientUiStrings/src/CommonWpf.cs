/*
 * Gives typed access to the CommonWpf resource table. Each property looks up its own name in the
 * ResourceManager on every read, using Culture, so a change of Culture applies to the next read
 * without any rebuild.
 */
using System.Globalization;
using System.Resources;

namespace Ixdalin.Vms.Frontend.ConfigClient.UiStrings
{
    /// <summary>
    /// The texts of the config client's WPF dialogs (device capabilities, CHAP password, connection), for the
    /// current UI culture.
    /// </summary>
    public static class CommonWpf
    {
        /// <summary>
        /// The base name must match the embedded resources of this assembly; otherwise the first
        /// property read throws MissingManifestResourceException.
        /// </summary>
        private static readonly ResourceManager ResourceManager = new ResourceManager("Ixdalin.Vms.Frontend.ConfigClient.UiStrings.CommonWpf", typeof(CommonWpf).Assembly);

        /// <summary>
        /// Null by default, which makes every lookup use the thread's current UI culture; set it to
        /// force one language for all texts.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>Format with the number of devices done ({0}) and of all devices ({1}).</summary>
        public static string ChapPasswordProgressValueTextFormat => ResourceManager.GetString(nameof(ChapPasswordProgressValueTextFormat), Culture);

        /// <summary>Format with the network address ({0}).</summary>
        public static string ConnectFailed => ResourceManager.GetString(nameof(ConnectFailed), Culture);

        /// <summary>
        /// The property name is the resource key through nameof, so renaming a property without
        /// renaming its resource entry makes the property return null.
        /// </summary>
        public static string PasswordDigitCharError => ResourceManager.GetString(nameof(PasswordDigitCharError), Culture);

        public static string PasswordLengthError => ResourceManager.GetString(nameof(PasswordLengthError), Culture);

        public static string PasswordLowerCaseCharError => ResourceManager.GetString(nameof(PasswordLowerCaseCharError), Culture);

        public static string PasswordSpeacialCaseCharError => ResourceManager.GetString(nameof(PasswordSpeacialCaseCharError), Culture);

        public static string PasswordUpperCaseCharError => ResourceManager.GetString(nameof(PasswordUpperCaseCharError), Culture);

        /// <summary>
        /// The CHAP texts below each describe one outcome of setting the password on a device, and
        /// their keys follow the nameof rule above.
        /// </summary>
        public static string SetChapPasswordAlreadySet => ResourceManager.GetString(nameof(SetChapPasswordAlreadySet), Culture);

        public static string SetChapPasswordAlreadySetNoChangesRequired => ResourceManager.GetString(nameof(SetChapPasswordAlreadySetNoChangesRequired), Culture);

        public static string SetChapPasswordCanceled => ResourceManager.GetString(nameof(SetChapPasswordCanceled), Culture);

        public static string SetChapPasswordFailed => ResourceManager.GetString(nameof(SetChapPasswordFailed), Culture);

        public static string SetChapPasswordNotSupported => ResourceManager.GetString(nameof(SetChapPasswordNotSupported), Culture);

        public static string UpdateDeviceCapabilitiesWindowTitle => ResourceManager.GetString(nameof(UpdateDeviceCapabilitiesWindowTitle), Culture);
    }
}
