/*
 * Turns a detected decoder or NVR into a decoder data object through VcsDeviceFactory. Create uses
 * the classic factory method when the device type is classic or no capabilities were read, and the
 * generic one otherwise. It then copies the authentication state and, when that state is
 * MustAuthenticate, registers the object for name updates.
 */
using Ixdalin.Vms.Config.DeviceFactory;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;
using Ixdalin.VideoSDK.Device;
using ObjectRepository;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Config.Scan
{
    /// <summary>
    /// Representation of a VCS Decoder.
    /// </summary>
    public class VcsDecoderDevice : VcsDevice
    {
        private string[] videoOutputNames;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="VcsDecoderDevice"/> class.
        /// </summary>
        /// <param name="deviceInfo">The device info.</param>
        /// <param name="canAuthenticate">User need to authenticate for this device.</param>
        public VcsDecoderDevice(DeviceInfo deviceInfo, AuthenticationState canAuthenticate, GenericCapabilities capabilities)
            : base(deviceInfo, canAuthenticate) 
        {
            this.Capabilities = capabilities;
        }

        /// <summary>
        /// Null when SDKScan read no capabilities, for example for classic devices; Create then
        /// falls back to the classic path.
        /// </summary>
        public GenericCapabilities Capabilities { get; private set; }

        public override DataObject Create()
        {
            // Variant 0 is used both here and in the classic-type check below.
            var descriptor = new DeviceDescriptor(DeviceType, HasAudio, 0);
            var displayNames = new DisplayNames(videoOutputNames, InputNames, RelayNames, AudioNames);

            bool isClassicDevice;
            VcsDeviceFactory.Instance.GetDeviceType(descriptor.HardwareType, descriptor.HasAudio,
                descriptor.VariantId, out isClassicDevice);
            VcsDecoderDeviceDataObject decoder;
            if (isClassicDevice || Capabilities==null)
            {
                // This cast throws InvalidCastException if the factory returns anything other than
                // a VcsDecoderDeviceDataObject.
                decoder = (VcsDecoderDeviceDataObject)VcsDeviceFactory.Instance.CreateDecoder(descriptor,
                    ProgId, NetworkAddress, DisplayName,
                    displayNames);
            }
            else
            {
                 decoder = VcsDeviceFactory.Instance.CreateGenericDecoder(NetworkAddress,
                    DisplayName, Capabilities);
            }
            decoder.CanAuthenticate = CanAuthenticate;

            if (CanAuthenticate == AuthenticationState.MustAuthenticate)
            {
                Ixdalin.Vms.Config.VcsConfigHelper.DeviceNameUpdateControl.RegisterDevice(decoder);
            }

            return decoder;
        }
    }
}
