using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Devices;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.RefreshStates;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.Updater;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Refresh;
using ObjectRepository;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;
using Xunit;

namespace Ixdalin.Tests.ConfigClientCommon
{
    /// <summary>
    /// The capabilities updater as the device tree page (113) makes it: from the factory, on the page's refresh
    /// handler, with the registered device updaters.
    /// </summary>
    public class CapabilitiesUpdaterTests
    {
        public CapabilitiesUpdaterTests()
        {
            global::ObjectRepository.Packages.RegisterCorePackages.Register();
            global::ObjectRepository.TypeSystem.TypeManager.RegisterPackages(typeof(VcsPackage).Assembly);
        }

        // A refresh that checks capabilities first makes the refresh dialog's view model synchronously through the UI
        // dispatcher, which Mono's WindowsBase does not implement (Dispatcher.Invoke throws NotImplementedException);
        // that path is not tested here.
        [Fact]
        public void A_refresh_that_does_not_ask_for_capabilities_checks_no_device()
        {
            var refresh = new Refresh();
            var deviceUpdater = new EncoderUpdater();
            var updater = new CapabilitiesUpdaterFactory(new ViewModels(), new List<IDeviceCapabilitiesUpdater> { deviceUpdater })
                .CreateDeviceCapabilitiesUpdater(refresh);
            var events = new List<EventArgs>();
            updater.DeviceDetectionStarted += (s, e) => events.Add(e);
            updater.DeviceDetected += (s, e) => events.Add(e);
            updater.DeviceDetectionFinished += (s, e) => events.Add(e);

            refresh.Ping(1, new VcsEncoderDeviceDataObject { DisplayName = "Entrance", NetworkAddress = "192.0.2.10" }, checkCapabilities: false);
            updater.UpdateCapabilities();

            Assert.Equal(0, deviceUpdater.Checked);
            Assert.Empty(deviceUpdater.Updated);
            // The page's finished ping still ends the (empty) round.
            Assert.IsType<DeviceDetectionFinishedEventArgs>(Assert.Single(events));
            Assert.False(((DeviceDetectionFinishedEventArgs)events[0]).CapabilitiesUpdateAvailable);
        }

        [Fact]
        public void A_replacement_device_is_incompatible_only_when_its_inputs_or_its_firmware_do_not_fit()
        {
            var replacement = new CameraReplacement();
            Guid vrmId = Guid.NewGuid();
            Guid device = Guid.NewGuid();

            Assert.False(replacement.DeviceIsIncompatible(device, 4, new Version(6, 30), vrmId, vrmId, 4));
            Assert.True(replacement.DeviceIsIncompatible(device, 2, new Version(6, 30), vrmId, vrmId, 4));
            Assert.True(replacement.DeviceIsIncompatible(device, 4, new Version(5, 80), vrmId, vrmId, 4));
            // Not yet activated with this device, or no real device id: nothing to compare.
            Assert.False(replacement.DeviceIsIncompatible(device, 2, new Version(5, 80), vrmId, Guid.NewGuid(), 4));
            Assert.False(replacement.DeviceIsIncompatible(Guid.Empty, 2, new Version(5, 80), vrmId, vrmId, 4));
        }

        /// <summary>The device tree page's refresh: pings the devices and reports each one's authentication state.</summary>
        private class Refresh : IRefreshStatesNotifier
        {
            public event EventHandler<PingStartedEventArgs> PingStarted;

            public event EventHandler PingFinished;

            public event EventHandler<AuthenticationStateUpdatedEventArgs> AuthenticationStateUpdated;

            public void Ping(int count, DataObject device, bool checkCapabilities)
            {
                PingStarted?.Invoke(this, new PingStartedEventArgs(count, checkCapabilities));
                AuthenticationStateUpdated?.Invoke(this, new AuthenticationStateUpdatedEventArgs(device, AuthenticationState.Valid));
                PingFinished?.Invoke(this, EventArgs.Empty);
            }

        }

        private class ViewModels : IRefreshDevicesViewModelFactory
        {
            public object CreateRefreshDevicesViewModel(ICapabilitiesUpdater capabilitiesUpdater) => new object();
        }

        /// <summary>A device updater that reads, for each encoder, capabilities that can replace the stored ones.</summary>
        private class EncoderUpdater : IDeviceCapabilitiesUpdater
        {
            public List<KeyValuePair<DataObject, object>> Updated { get; } = new List<KeyValuePair<DataObject, object>>();

            public bool WorksWith(DataObject dataObject) => dataObject is VcsEncoderDeviceDataObject;

            public int Checked { get; private set; }

            public Task<CapabilitiesCheckResult> CheckCapabilitiesAsync(DataObject dataObject)
            {
                Checked++;
                return Task.FromResult(new CapabilitiesCheckResult { CanUpdateCapabilities = true, Capabilities = new object() });
            }

            public void UpdateCapabilities(DataObject dataObject, object capabilities) =>
                Updated.Add(new KeyValuePair<DataObject, object>(dataObject, capabilities));
        }
    }
}
