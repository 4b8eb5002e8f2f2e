/*
 * Serves the add-decoder dialog's texts from the embedded resource table. Each property passes its
 * own name as the key to one shared ResourceManager and looks it up again for the current UI
 * culture on every read. A key absent from the table yields null.
 */
using System.Resources;

namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// Gap fill: the texts of the add-decoder dialog (table "Ixdalin.Vms.Config.Resources.resources").
    /// </summary>
    internal static class Resources
    {
        private static readonly ResourceManager Manager = new ResourceManager("Ixdalin.Vms.Config.Resources", typeof(Resources).Assembly);

        internal static string AutoDetect => Manager.GetString(nameof(AutoDetect));
        internal static string AddDecoder_InvalidEntries => Manager.GetString(nameof(AddDecoder_InvalidEntries));
        internal static string DeviceCapabilitiesReadFailed => Manager.GetString(nameof(DeviceCapabilitiesReadFailed));
    }
}
