namespace Ixdalin.Vms.ConfigWizard.ValidationRules.CharsProviders
{
    public class ApplianceNameCharsProvider : ICharsProvider
    {
        /// <summary>
        /// Gets a list of forbidden chars for appliance name. Should be synchronized with @"DeviceWatchdog\Logic\Internal\VrmDeviceConnection.cs" => GetInvalidCharInNameForService
        /// </summary>
        public string GetChars()
        {
            // Verbatim string: the doubled quote is one quote character, and the set includes a
            // space.
            return @"\/""[]:|<>+=;,?* @";
        }

    }
}
