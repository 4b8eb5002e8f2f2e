using System.Collections.ObjectModel;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Refresh;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.Updater
{
    /// <summary>
    /// Makes the view model of the dialog that lists the devices with newer capabilities (the dialog's XAML is in no
    /// file; the capabilities updater shows it once a check found such devices).
    /// </summary>
    public class RefreshDevicesViewModelFactory : IRefreshDevicesViewModelFactory
    {
        public object CreateRefreshDevicesViewModel(ICapabilitiesUpdater capabilitiesUpdater)
        {
            return new RefreshDevicesViewModel(capabilitiesUpdater);
        }
    }

    /// <summary>
    /// The devices one check of the capabilities updater reports that can take newer capabilities; Update applies
    /// them, Cancel drops them.
    /// </summary>
    public class RefreshDevicesViewModel
    {
        private readonly ICapabilitiesUpdater capabilitiesUpdater;

        public RefreshDevicesViewModel(ICapabilitiesUpdater capabilitiesUpdater)
        {
            this.capabilitiesUpdater = capabilitiesUpdater;
            capabilitiesUpdater.DeviceDetected += OnDeviceDetected;
            capabilitiesUpdater.DeviceDetectionFinished += OnDeviceDetectionFinished;
        }

        public ObservableCollection<DeviceModel> Devices { get; } = new ObservableCollection<DeviceModel>();

        public void Update()
        {
            capabilitiesUpdater.UpdateCapabilities();
        }

        public void Cancel()
        {
            capabilitiesUpdater.CancelCapabilitiesCheck();
        }

        private void OnDeviceDetected(object sender, DeviceDetectedEventArgs e)
        {
            if (e.CanUpdateCapabilities && e.Device != null)
            {
                Devices.Add(e.Device);
            }
        }

        private void OnDeviceDetectionFinished(object sender, DeviceDetectionFinishedEventArgs e)
        {
            capabilitiesUpdater.DeviceDetected -= OnDeviceDetected;
            capabilitiesUpdater.DeviceDetectionFinished -= OnDeviceDetectionFinished;
        }
    }
}
