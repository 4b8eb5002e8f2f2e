/*
 * Shared string constants: the separator for signal event data, the device namespace and display
 * name, and the names of two configuration keys.
 */
namespace Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter
{
    internal static class Constants
    {
        public const string SignalEventDataSeparator = ";";
        public const string DeviceNamespace = "GCA.LPR.DeviceProxy";
        public const string DisplayName = "Tattile camera";
        internal const string RestListenerPortConfigKey = "RestListenerPort";
        internal const string ServerPasswordLengthConfigKey = "ServerPasswordLength";
    }
}
