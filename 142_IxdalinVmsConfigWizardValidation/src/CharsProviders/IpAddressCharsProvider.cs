namespace Ixdalin.Vms.ConfigWizard.ValidationRules.CharsProviders
{
    public class IpAddressCharsProvider : ICharsProvider
    {
        /// <summary>
        /// Reuses the digit set so both providers stay consistent if it changes.
        /// </summary>
        readonly NumberCharsProvider numberCharsProvider = new NumberCharsProvider();
        /// <summary>
        /// Gets a list of chars that are valid for ip address. Should be synchronized with @"CmuIpAddressPropertyValidationAgent.cs" => IsValidIpAddress
        /// </summary>
        public string GetChars()
        {
            // Digits plus the dot only; no colon or hex letters, so IPv6 text is rejected.
            return numberCharsProvider.GetChars() + ".";
        }

    }
}
