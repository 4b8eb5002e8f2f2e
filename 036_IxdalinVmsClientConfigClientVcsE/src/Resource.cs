/*
 * Gives the add-encoder dialog its texts from the assembly's Resource resources. Each text is
 * looked up by name on every read, in the current UI culture.
 */
namespace Ixdalin.Vms.Client.ConfigClient.VcsEncoder
{
    // The part's string resources (Resource.resx), read as the add-encoder dialog names them.
    internal static class Resource
    {
        private static readonly System.Resources.ResourceManager ResourceManager =
            new System.Resources.ResourceManager("Ixdalin.Vms.Client.ConfigClient.VcsEncoder.Resource", typeof(Resource).Assembly);

        /// <summary>
        /// Gives null if the resources hold no entry of that name.
        /// </summary>
        internal static string AutoDetect => ResourceManager.GetString("AutoDetect");

        internal static string DeviceCapabilitiesReadFailed => ResourceManager.GetString("DeviceCapabilitiesReadFailed");

        internal static string MessageInvalidEntries => ResourceManager.GetString("MessageInvalidEntries");
    }
}
