using Ixdalin.Vms.Config.DeviceTree;
using Ixdalin.Vms.ConfigWizard.ValidationRules;

namespace Ixdalin.Vms.ConfigWizard.ValidationRules.CharsProviders
{
    public class ForbiddenPasswordCharsProvider : ICharsProvider
    {
        /// <summary>
        /// Gets a string of characters that cannot be part of password.
        /// </summary>
        public string GetChars()
        {
            // The set is owned by DeviceTreeValidationProvider, so changes made there apply here
            // without editing this class.
            return DeviceTreeValidationProvider.ForbiddenPasswordCharacters;
        }

    }
}
