/*
 * Reads the login and change-password texts from the embedded Resources table. Each property looks
 * its text up again on every read, keyed by its own name and using the current UI culture. The
 * image properties build new blank bitmaps.
 */
namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport
{
    using System.Drawing;
    using System.Resources;

    /// <summary>
    /// The texts of the login and change-password dialogs (Resources.resx); the test-mode login images are blank
    /// placeholders.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Created once, when the class is first used.
        /// </summary>
        private static readonly ResourceManager ResourceManager = new ResourceManager("Ixdalin.Vms.Client.OpClient.Application.ClientSupport.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// nameof makes the key equal the property name. Renaming a property changes the key it
        /// looks up, so the resx entry must be renamed with it.
        /// </summary>
        internal static string BrowseOffsiteFileEventItem => ResourceManager.GetString(nameof(BrowseOffsiteFileEventItem));
        internal static string ChangePwdInitial => ResourceManager.GetString(nameof(ChangePwdInitial));
        internal static string ChangePwdWithName => ResourceManager.GetString(nameof(ChangePwdWithName));
        internal static string DownloadingConfigurationOfServer => ResourceManager.GetString(nameof(DownloadingConfigurationOfServer));
        internal static string NewAndRepeatedPasswordsDontMatch => ResourceManager.GetString(nameof(NewAndRepeatedPasswordsDontMatch));
        internal static string NewIpAddressEventItem => ResourceManager.GetString(nameof(NewIpAddressEventItem));
        internal static string TopStatusText_ServerOffline => ResourceManager.GetString(nameof(TopStatusText_ServerOffline));
        /// <summary>
        /// Every read creates a new bitmap that the caller owns: 22 by 22 pixels here and 1 by 1
        /// for the others.
        /// </summary>
        internal static Image TestModeInformation_22 => new Bitmap(22, 22);
        internal static Image TestModeLoginBackground => new Bitmap(1, 1);
        internal static Image TestModeLoginBackgroundWithMessageArea => new Bitmap(1, 1);
        internal static Image TestModeOperatorClientLoginOverlay => new Bitmap(1, 1);
    }
}
