using System;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Refresh
{
    /// <summary>
    /// Checks, during a refresh of the device states, which devices report newer capabilities, and
    /// applies them when the user confirms.
    /// </summary>
    public interface ICapabilitiesUpdater
    {
        event EventHandler<DeviceDetectionFinishedEventArgs> DeviceDetectionFinished;

        event EventHandler<DeviceDetectedEventArgs> DeviceDetected;

        event EventHandler<DeviceDetectionStartedEventArgs> DeviceDetectionStarted;

        /// <summary>Applies the capabilities found in the last check.</summary>
        void UpdateCapabilities();

        /// <summary>Stops the running check; its results are dropped.</summary>
        void CancelCapabilitiesCheck();

        /// <summary>Starts listening to the refresh of the device states.</summary>
        void StartActivity();

        /// <summary>Stops listening to the refresh of the device states.</summary>
        void StopActivity();
    }

    /// <summary>Makes the view model of the dialog that lists the devices with newer capabilities.</summary>
    public interface IRefreshDevicesViewModelFactory
    {
        object CreateRefreshDevicesViewModel(ICapabilitiesUpdater capabilitiesUpdater);
    }

    /// <summary>A device as the refresh dialog lists it.</summary>
    public class DeviceModel
    {
        public DeviceModel(string displayName, string deviceType, string networkAddress)
        {
            DisplayName = displayName;
            DeviceType = deviceType;
            NetworkAddress = networkAddress;
        }

        public string DisplayName { get; }

        public string DeviceType { get; }

        public string NetworkAddress { get; }
    }

    public class DeviceDetectionStartedEventArgs : EventArgs
    {
        public DeviceDetectionStartedEventArgs(int deviceCount)
        {
            DeviceCount = deviceCount;
        }

        /// <summary>The number of devices the refresh pings.</summary>
        public int DeviceCount { get; }
    }

    /// <summary>One device checked; Empty for a device that can't be checked or has nothing to update.</summary>
    public class DeviceDetectedEventArgs : EventArgs
    {
        public static new readonly DeviceDetectedEventArgs Empty = new DeviceDetectedEventArgs(null, false);

        public DeviceDetectedEventArgs(DeviceModel device, bool canUpdateCapabilities)
        {
            Device = device;
            CanUpdateCapabilities = canUpdateCapabilities;
        }

        public DeviceModel Device { get; }

        public bool CanUpdateCapabilities { get; }
    }

    public class DeviceDetectionFinishedEventArgs : EventArgs
    {
        public DeviceDetectionFinishedEventArgs(bool capabilitiesUpdateAvailable)
        {
            CapabilitiesUpdateAvailable = capabilitiesUpdateAvailable;
        }

        /// <summary>True when at least one device can take newer capabilities.</summary>
        public bool CapabilitiesUpdateAvailable { get; }
    }
}
