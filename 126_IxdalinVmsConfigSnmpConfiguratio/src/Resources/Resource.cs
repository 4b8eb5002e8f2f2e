using System.Globalization;
using System.Resources;

namespace Ixdalin.Vms.Config.SnmpConfiguration.Resources
{
    /// <summary>The texts of the SNMP configuration dialog, for the current UI culture.</summary>
    internal static class Resource
    {
        private static readonly ResourceManager ResourceManager = new ResourceManager("Ixdalin.Vms.Config.SnmpConfiguration.Resources.Resource", typeof(Resource).Assembly);

        public static CultureInfo Culture { get; set; }

        /// <summary>Format with the trap receiver's address ({0}).</summary>
        public static string SnmpConfControlErrorTrapReceiverAlreadyExists => ResourceManager.GetString(nameof(SnmpConfControlErrorTrapReceiverAlreadyExists), Culture);

        public static string SnmpGetPortNumericEditorValidationError => ResourceManager.GetString(nameof(SnmpGetPortNumericEditorValidationError), Culture);

        public static string SnmpWarningUsingReservedPort => ResourceManager.GetString(nameof(SnmpWarningUsingReservedPort), Culture);
    }
}
