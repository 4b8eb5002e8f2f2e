/*
 * Supplies the time server address and protocol used to configure a device's time service, reading
 * both candidate addresses from the object repository through the broker. GetSettings tries the
 * encoder time server address from the system settings first, and falls back to the local IPv4
 * address of the video network. Each candidate goes through the shared validator. The protocol
 * returned is SNTP in every case.
 */
using System;
using ObjectRepository;
using ObjectRepository.Packages.SystemSettings;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.TimeService;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures.VcsTimeServerProtocol;

namespace Ixdalin.Vms.Service.Server.Modules.TimeService
{
    /// <summary>
    /// Provides settings required to configure time service on a device.
    /// </summary>
    public class ObjectRepositorySettingsProvider : ITimeServiceSettingsProvider
    {
        private readonly IObjectBroker broker;


        /// <summary>
        /// Creates a new instance of the ObjectRepositorySettingsProvider
        /// </summary>
        public ObjectRepositorySettingsProvider(IObjectBroker broker)            
        {
            this.broker = broker ?? throw new ArgumentNullException(nameof(broker));
        }


        public (string timeServerAddress, TimeServerProtocol protocol) GetSettings()
        {
            string timeServerAddress;

            // The fallback runs only when the first candidate is missing or fails validation. A
            // missing data object gives a null address, and that null goes to the validator.
            if (!TryGetTimeServerAddress(() => broker.GetFirst<SystemSettingsDataObject>()?.TimeServerAddressForEncoder, out timeServerAddress))
            {
                // If this candidate also fails, the address returned is string.Empty, because the
                // helper writes that on failure.
                TryGetTimeServerAddress(() => broker.GetFirst<VideoNetworkDataObject>()?.LocalHostIPv4Address, out timeServerAddress);
            }

            return (timeServerAddress, TimeServerProtocol.Sntp);
        }


        private static bool TryGetTimeServerAddress(Func<string> provider, out string timeServerAddress)
        {
            var address = provider();
            var isAddressValid = TimeServerAddressValidator.IsTimeServerAddressValid(address);

            timeServerAddress = isAddressValid ? address : string.Empty;

            return isAddressValid;
        }
    }
}
