/*
 * Gives typed access to embedded string resources through one shared ResourceManager. Each
 * property looks up its value on every read, using the current UI culture, and the lookup key is
 * the property's own name. A missing key yields null rather than an exception, as
 * ResourceManager.GetString does.
 */
namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.Resources
{
    using System.Resources;

    /// <summary>
    /// The recording settings model's texts (Resource.resx; the codec names are looked up by "CODEC_NN" too).
    /// </summary>
    public static class Resource
    {
        /// <summary>
        /// The base name has to match the embedded resource's full name, or every lookup fails. The
        /// manager is created once, when the type is initialized.
        /// </summary>
        public static ResourceManager ResourceManager { get; } = new ResourceManager("Ixdalin.Vms.Frontend.Shared.ConfigurationApi.Resources.Resource", typeof(Resource).Assembly);

        /// <summary>
        /// nameof ties the key to the property name, so renaming a property also changes the
        /// resource key it looks up.
        /// </summary>
        public static string UnlimitedRetentionTime => ResourceManager.GetString(nameof(UnlimitedRetentionTime));

        public static string CODEC_H264 => ResourceManager.GetString(nameof(CODEC_H264));

        public static string CODEC_H265 => ResourceManager.GetString(nameof(CODEC_H265));

        public static string CODEC_UseStream1 => ResourceManager.GetString(nameof(CODEC_UseStream1));

        public static string CODEC_H263 => ResourceManager.GetString(nameof(CODEC_H263));

        public static string CODEC_CopyFromStream1 => ResourceManager.GetString(nameof(CODEC_CopyFromStream1));

        public static string CODEC_MPEG2 => ResourceManager.GetString(nameof(CODEC_MPEG2));

        public static string CODEC_H264MainLowLatency => ResourceManager.GetString(nameof(CODEC_H264MainLowLatency));

        public static string OnvifProfileAutomatic => ResourceManager.GetString(nameof(OnvifProfileAutomatic));

        public static string OnvifProfileBrowse => ResourceManager.GetString(nameof(OnvifProfileBrowse));

        public static string CODEC_Unknown => ResourceManager.GetString(nameof(CODEC_Unknown));
    }
}
