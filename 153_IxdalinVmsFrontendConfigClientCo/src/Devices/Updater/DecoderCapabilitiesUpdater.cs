/*
 * Checks and updates capabilities of VCS decoder objects. A check builds the decoder's current
 * capabilities and hands them to the base class retrieval as the reference to compare against. An
 * update builds capabilities from the decoder, fills them from the retrieved generic capabilities
 * and writes them back through the device factory.
 */
using System.Threading.Tasks;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Vms.Config.DeviceFactory;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Extensions;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.VideoSDK;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.Updater
{
    /// <summary>
    /// Allows to update capabilities for a decoder device.
    /// </summary>
    public class DecoderCapabilitiesUpdater : DeviceCapabilitiesUpdaterBase, IDeviceCapabilitiesUpdater
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DecoderCapabilitiesUpdater"/> class.
        /// </summary>
        /// <param name="decoderCapabilitiesReader">The decoder capabilities reader.</param>
        /// <param name="vcsDeviceFactory">The VCS device factory.</param>
        public DecoderCapabilitiesUpdater(ICapabilitiesReader decoderCapabilitiesReader, VcsDeviceFactory vcsDeviceFactory) : base(vcsDeviceFactory, decoderCapabilitiesReader)
        {
        }

        /// <inheritdoc />
        public bool WorksWith(ObjectRepository.DataObject dataObject)
        {
            // Makes this updater the one chosen for decoders in CapabilitiesUpdater's first-match
            // lookup.
            return dataObject is VcsDecoderDeviceDataObject;
        }

        /// <inheritdoc />
        public Task<CapabilitiesCheckResult> CheckCapabilitiesAsync(ObjectRepository.DataObject dataObject)
        {
            ArgumentGuard.VerifyNullAndType(dataObject, nameof(dataObject), typeof(VcsDecoderDeviceDataObject));

            var vcsDecoder = dataObject as VcsDecoderDeviceDataObject;
            // These current capabilities are the reference for the category and copy compatibility
            // tests in the base class.
            var decoderCapabilities = vcsDecoder.CreateCapabilities();
            return CheckCapabilitiesAsync(vcsDecoder, decoderCapabilities);
        }

        /// <inheritdoc />
        public void UpdateCapabilities(ObjectRepository.DataObject dataObject, object capabilities)
        {
            ArgumentGuard.VerifyNullAndType(dataObject, nameof(dataObject), typeof(VcsDecoderDeviceDataObject));
            ArgumentGuard.VerifyNullAndType(capabilities, nameof(capabilities), typeof(GenericCapabilities));

            var vcsDecoder = dataObject as VcsDecoderDeviceDataObject;
            // The retrieved values are copied onto capabilities built from the decoder, with the
            // factory passed to CopyFrom.
            var updatedDecoderCapabilities = vcsDecoder.CreateCapabilities();
            updatedDecoderCapabilities.CopyFrom(capabilities as GenericCapabilities, VcsDeviceFactory);

            // Display name, address, user name and password are passed as they stand, so only the
            // capabilities change.
            VcsDeviceFactory.ChangeDecoder(vcsDecoder, vcsDecoder.DisplayName, vcsDecoder.NetworkAddress,
                vcsDecoder.UserName, vcsDecoder.Password, updatedDecoderCapabilities);
        }
    }
}
