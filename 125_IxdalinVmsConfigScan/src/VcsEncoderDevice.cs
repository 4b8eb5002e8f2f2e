/*
 * Turns a detected encoder into an encoder data object that VcsDeviceFactory builds from its type,
 * audio flag, names and address. Create then copies the authentication state onto the result and
 * registers it for name updates when the user must authenticate.
 */
using Ixdalin.Vms.Config.DeviceFactory;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Discovery;
using Ixdalin.VideoSDK.Device;
using log4net;
using ObjectRepository;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Config.Scan
{
    /// <summary>
    /// Representation of a VCS Encoder.
    /// </summary>
    public class VcsEncoderDevice : VcsDevice
    {
        private string[] videoInputNames;
        private ILog logger = LogManager.GetLogger(typeof(VcsEncoderDevice));
        
        /// <summary>
        /// Initializes a new instance of the <see cref="VcsEncoderDevice"/> class.
        /// </summary>
        /// <param name="deviceInfo">The device info.</param>
        /// <param name="canAuthenticate">User need to authenticate for this device.</param>
        public VcsEncoderDevice(DeviceInfo deviceInfo, AuthenticationState canAuthenticate)
            : base(deviceInfo, canAuthenticate)
        {
            // This only logs; the base constructor still stores the state, and Create uses it.
            if (canAuthenticate == AuthenticationState.NotAvailable)
            {
                logger.Debug(deviceInfo.IPAddress +" not authenticated, no read out.");
            }
        }

        public override DataObject Create()
        {
            var descriptor = new DeviceDescriptor(DeviceType, HasAudio, 0);
            var displayNames = new DisplayNames(VideoInputNames, InputNames, RelayNames, AudioNames);
            // The as cast yields null for any other result type, so the next line relies on the
            // factory returning a VcsEncoderDeviceDataObject.
            var encoder = VcsDeviceFactory.Instance.CreateEncoder(descriptor, new DeviceFactoryParam
                                         {
                                             DisplayName = DisplayName,
                                             DisplayNames = displayNames,
                                             IpAddress = NetworkAddress,
                                             ProgId = ProgId
                                         }) as VcsEncoderDeviceDataObject;

            encoder.CanAuthenticate = CanAuthenticate;
            // Same rule as VcsDecoderDevice.Create: only devices in the MustAuthenticate state are
            // registered.
            if (CanAuthenticate == AuthenticationState.MustAuthenticate)
            {
                Ixdalin.Vms.Config.VcsConfigHelper.DeviceNameUpdateControl.RegisterDevice(encoder);
            }
            
            return encoder;
        }

        public string[] VideoInputNames
        {
            get { return videoInputNames; }
        }
    }
}
