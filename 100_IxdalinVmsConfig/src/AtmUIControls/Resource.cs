/*
 * Serves the ATM extension's texts from one embedded resource table. Each property passes its own
 * name, through nameof, as the key to the shared ResourceManager, so renaming a property also
 * changes the key it reads, and the table must be changed to match. Every read looks the text up
 * again for the current UI culture.
 */
using System.Resources;

namespace Ixdalin.Vms.Config.AtmUIControls
{
    /// <summary>
    /// Gap fill: the texts of the ATM extension (table "Ixdalin.Vms.Config.AtmUIControls.Resource.resources").
    /// </summary>
    internal static class Resource
    {
        /// <summary>
        /// Created once, on first use of the class. The base name must equal the embedded table's
        /// name without its .resources ending, or lookups fail.
        /// </summary>
        private static readonly ResourceManager Manager = new ResourceManager("Ixdalin.Vms.Config.AtmUIControls.Resource", typeof(Resource).Assembly);

        internal static string IDS_ADD_ATM_MENU => Manager.GetString(nameof(IDS_ADD_ATM_MENU));
        internal static string AddDtpMenu => Manager.GetString(nameof(AddDtpMenu));
        internal static string AtmNameRequiredMsg => Manager.GetString(nameof(AtmNameRequiredMsg));
        internal static string IDS_ATM_INPUT1 => Manager.GetString(nameof(IDS_ATM_INPUT1));
        internal static string IDS_ATM_INPUT2 => Manager.GetString(nameof(IDS_ATM_INPUT2));
        internal static string SwapAtmInputOnDtpMsg => Manager.GetString(nameof(SwapAtmInputOnDtpMsg));
        internal static string None => Manager.GetString(nameof(None));
        internal static string ComPortNameFormat => Manager.GetString(nameof(ComPortNameFormat));
        internal static string AtmNameFormat => Manager.GetString(nameof(AtmNameFormat));
        internal static string DtpNameFormat => Manager.GetString(nameof(DtpNameFormat));
    }
}
