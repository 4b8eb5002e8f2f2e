using System;
using ObjectRepository;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.RefreshStates
{
    /// <summary>Tells about a refresh of the device states: its start and end, and each device's authentication state.</summary>
    public interface IRefreshStatesNotifier
    {
        event EventHandler<PingStartedEventArgs> PingStarted;

        event EventHandler PingFinished;

        event EventHandler<AuthenticationStateUpdatedEventArgs> AuthenticationStateUpdated;
    }

    public class PingStartedEventArgs : EventArgs
    {
        public PingStartedEventArgs(int deviceCount, bool shouldTriggerCapabilitiesUpdate)
        {
            DeviceCount = deviceCount;
            ShouldTriggerCapabilitiesUpdate = shouldTriggerCapabilitiesUpdate;
        }

        /// <summary>The number of devices pinged.</summary>
        public int DeviceCount { get; }

        /// <summary>Whether this refresh also checks the devices' capabilities.</summary>
        public bool ShouldTriggerCapabilitiesUpdate { get; }
    }

    public class AuthenticationStateUpdatedEventArgs : EventArgs
    {
        public AuthenticationStateUpdatedEventArgs(DataObject deviceDataObject, AuthenticationState authenticationState)
        {
            DeviceDataObject = deviceDataObject;
            AuthenticationState = authenticationState;
        }

        public DataObject DeviceDataObject { get; }

        public AuthenticationState AuthenticationState { get; }
    }
}
