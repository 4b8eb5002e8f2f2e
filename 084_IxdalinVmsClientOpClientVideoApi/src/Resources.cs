/*
 * Reads the Video API client's localized strings from its resource set in the current UI culture
 * of the calling thread.
 */
namespace Ixdalin.Vms.Client.OpClient.VideoApi
{
    /// <summary>The strings of the Video API client (Resources.resx).</summary>
    internal static class Resources
    {
        private static readonly global::System.Resources.ResourceManager ResourceManager =
            new global::System.Resources.ResourceManager("Ixdalin.Vms.Client.OpClient.VideoApi.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// Looked up on each read, and null when the name is missing from the resources.
        /// </summary>
        internal static string IDS_CONNECTION_TO_AUDIO_FAILED => ResourceManager.GetString("IDS_CONNECTION_TO_AUDIO_FAILED");
    }
}
