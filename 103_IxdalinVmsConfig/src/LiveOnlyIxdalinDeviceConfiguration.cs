/*
 * Live-only configuration for the vendor's own encoders. TryCreateLiveOnlyDevice opens the
 * add-encoder form with no recorder, passing the injected filter, connection, size checker, enum
 * translator and capability reader. When the user confirms with OK, it moves the new data object
 * under the live-only structure, raises the menu update event and logs the device. Devices narrows
 * the inherited unfiltered list to entries that implement IVcsDevice.
 */
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Cctv.DeviceApi.Config;
using Ixdalin.Cctv.VideoApi.Detection;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Vms.Client.ConfigClient;
using Ixdalin.Vms.Client.ConfigClient.RcpPlus.RcppConnector;
using Ixdalin.Vms.Client.ConfigClient.VcsEncoder;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;
using log4net;
using ObjectRepository;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Config
{
    internal class LiveOnlyIxdalinDeviceConfiguration : LiveOnlyDeviceConfiguration
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(LiveOnlyIxdalinDeviceConfiguration));

        protected readonly IDeviceDataPredicate DeviceSubTypeFilterPredicate;

        protected readonly IRcppConnection Connector;

        protected readonly IConfigSizeChecker ConfigSizeChecker;

        private readonly IDeviceEnumTranslator enumTranslator;

        private readonly ICapabilitiesReader capabilitiesReader;

        /// <summary>
        /// All collaborators are stored only so they can be handed unchanged to the add form.
        /// </summary>
        public LiveOnlyIxdalinDeviceConfiguration(
            ObjectBroker objectBroker,
            IDeviceDataPredicate deviceSubTypeFilterPredicate,
            IRcppConnection connector,
            IConfigSizeChecker configSizeChecker,
            IDeviceEnumTranslator enumTranslator,
            ICapabilitiesReader capabilitiesReader)
            : base(objectBroker)
        {
            this.enumTranslator = enumTranslator;
            this.DeviceSubTypeFilterPredicate = deviceSubTypeFilterPredicate;
            this.Connector = connector;
            this.ConfigSizeChecker = configSizeChecker;
            this.capabilitiesReader = capabilitiesReader;
        }

        public override bool TryCreateLiveOnlyDevice(out IConfigurableEncoder liveOnlyDevice)
        {
            EncoderDeviceDataObject encoderDeviceDataObject;
            // The typed null gives the recorder argument a type, so the call is made without any
            // recorder.
            var dialogResult =
                AddEncoder.ShowAddForm(
                    (IConfigurableRecorder)null,
                    this.DeviceSubTypeFilterPredicate,
                    this.Connector,
                    this.ConfigSizeChecker,
                    this.enumTranslator,
                    this.capabilitiesReader,
                    out encoderDeviceDataObject);
            if (dialogResult == System.Windows.Forms.DialogResult.OK)
            {
                // The former-parent result is ignored here; the device only needs to end up under
                // the structure object, with its cameras' special events removed.
                AddLiveOnlyDeviceToObjectRepository(encoderDeviceDataObject);
                // The update event is raised after the repository change so that menus see the new
                // device.
                MenuProviderFactory.RaiseUpdateEvent();
                liveOnlyDevice = encoderDeviceDataObject;
                Logger.InfoFormat(
                    "Successfully created persistent IConfigurableEncoder as liveOnlyDevice: {0}",
                    liveOnlyDevice);
                return true;
            }

            Logger.InfoFormat(
                "No creation of IConfigurableEncoder as liveOnlyDevice. User Input dialog result was not OK.");
            // The out parameter must be assigned on every path, so it is null when the dialog is
            // cancelled.
            liveOnlyDevice = null;
            return false;
        }

        public override IEnumerable<IConfigurableEncoder> Devices
        {
            // Because the filter is on the interface, any device in the structure object that does
            // not implement IVcsDevice is left out.
            get { return AllDevices.Where(device => (device is IVcsDevice)); }
        }
    }
}
