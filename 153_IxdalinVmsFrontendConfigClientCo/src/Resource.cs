/*
 * Gives typed, culture-aware access to the common texts and state images. Each text property looks
 * up its value by its own name in the embedded resource set on every read, using Culture. When
 * Culture is null, the resource manager falls back to the current UI culture. Each image property
 * returns a new 16 by 16 bitmap on every read.
 */
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common
{
    /// <summary>The texts of the config client's common parts, for the current UI culture.</summary>
    internal static class Resource
    {
        /// <summary>
        /// The base name has to match the full name of the embedded resources in this assembly; if
        /// it does not, every text lookup throws MissingManifestResourceException.
        /// </summary>
        private static readonly ResourceManager ResourceManager = new ResourceManager("Ixdalin.Vms.Frontend.ConfigClient.Common.Resource", typeof(Resource).Assembly);

        /// <summary>
        /// Changing Culture affects only later reads; texts already read keep their language,
        /// because nothing is cached here.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>Format with the number of items not shown ({0}).</summary>
        public static string MoreItems => ResourceManager.GetString(nameof(MoreItems), Culture);

        /// <summary>
        /// The name produced by nameof is the resource key, so renaming a property without renaming
        /// its key makes GetString return null.
        /// </summary>
        public static string NetworkAddressLabel => ResourceManager.GetString(nameof(NetworkAddressLabel), Culture);

        public static string UrlLabel => ResourceManager.GetString(nameof(UrlLabel), Culture);

        /// <summary>
        /// The State texts label the device authentication states, and each one is read afresh from
        /// the resources on every access.
        /// </summary>
        public static string StateUnknown => ResourceManager.GetString(nameof(StateUnknown), Culture);

        public static string StatePending => ResourceManager.GetString(nameof(StatePending), Culture);

        public static string StateAuthenticated => ResourceManager.GetString(nameof(StateAuthenticated), Culture);

        public static string StateLocked => ResourceManager.GetString(nameof(StateLocked), Culture);

        public static string StateNotReachable => ResourceManager.GetString(nameof(StateNotReachable), Culture);

        public static string StateNeedsInitialPassword => ResourceManager.GetString(nameof(StateNeedsInitialPassword), Culture);

        public static string DeviceCapabilitiesScanning => ResourceManager.GetString(nameof(DeviceCapabilitiesScanning), Culture);

        public static string CaptionAdd => ResourceManager.GetString(nameof(CaptionAdd), Culture);

        public static string CaptionEdit => ResourceManager.GetString(nameof(CaptionEdit), Culture);

        /// <summary>
        /// Category and sub-category captions are looked up in the same way, keyed by their
        /// property names.
        /// </summary>
        public static string DeviceCategoryEncoder => ResourceManager.GetString(nameof(DeviceCategoryEncoder), Culture);

        public static string DeviceCategoryDecoder => ResourceManager.GetString(nameof(DeviceCategoryDecoder), Culture);

        public static string DeviceCategoryVrm => ResourceManager.GetString(nameof(DeviceCategoryVrm), Culture);

        public static string DeviceCategoryVsg => ResourceManager.GetString(nameof(DeviceCategoryVsg), Culture);

        public static string EncoderSubCategoryIxdalin => ResourceManager.GetString(nameof(EncoderSubCategoryIxdalin), Culture);

        public static string EncoderSubCategoryOnvif => ResourceManager.GetString(nameof(EncoderSubCategoryOnvif), Culture);

        public static string EncoderSubCategoryJpeg => ResourceManager.GetString(nameof(EncoderSubCategoryJpeg), Culture);

        public static string EncoderSubCategoryRtsp => ResourceManager.GetString(nameof(EncoderSubCategoryRtsp), Culture);

        public static string NameEmpty => ResourceManager.GetString(nameof(NameEmpty), Culture);

        public static string PasswordDialogTitle => ResourceManager.GetString(nameof(PasswordDialogTitle), Culture);

        public static string UserNameLabel => ResourceManager.GetString(nameof(UserNameLabel), Culture);

        public static string PasswordLabel => ResourceManager.GetString(nameof(PasswordLabel), Culture);

        // The device state images are blank placeholders (no image file).
        public static Image StateUnknownDevice => new Bitmap(16, 16);
        /// <summary>
        /// Each access creates a new Bitmap, so two reads never share an instance, and a caller
        /// that keeps the image holds its own copy.
        /// </summary>
        public static Image Sandglass_24 => new Bitmap(16, 16);
        public static Image StatePWprotectedOK => new Bitmap(16, 16);
        public static Image StatePWprotectedFailed => new Bitmap(16, 16);
        public static Image StateRedcross => new Bitmap(16, 16);
        public static Image StateInitialPasswordMode => new Bitmap(16, 16);
    }
}
