/*
 * Tracks whether each device the wizard assigned accepts its credentials. Entering the page wraps
 * every assigned device in a row view model and pings it. Authenticate writes a user name and
 * password into the chosen devices and pings them again. Each ping first marks its device Pending
 * and raises DevicesChanged. The pinger's callback is then posted to the synchronization context
 * captured at construction, where the mapped state is stored in the device's extra data and
 * DevicesChanged fires again. The rows keep no state of their own and read through to the device,
 * so a refill always shows the latest stored state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixdalin.Vms.Client.ConfigClient.Scan.Model;
using Ixdalin.Vms.Client.ConfigClient.Scan.Model.Imp;
using Ixdalin.Vms.Client.ConfigClient.Scan.ViewModel.Wizard;
using Ixdalin.Vms.Config.DeviceStatePinger;
using Ixdalin.Vms.DataModels.Collections;
using RepositoryState = ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.ViewModel.AuthenticateDevices
{
    /// <summary>What the authenticate page learned of a device's credentials (stored in its extra data).</summary>
    public enum AuthenticationState
    {
        Pending,
        Unknown,
        Ok,
        Locked,
        Unreachable,
        NeedsInitialPassword
    }

    internal delegate AuthenticateDevicesViewModel AuthenticateDevicesViewModelCreatorFunc(string title, string description, IObservableCollection<IAssignedDevice> assignedDevices, IHelperObjectsProvider helperObjectsProvider);

    /// <summary>One device on the authenticate page.</summary>
    internal class AuthenticateDeviceViewModel
    {
        public AuthenticateDeviceViewModel(IAssignedDevice originator)
        {
            Originator = originator;
        }

        public IAssignedDevice Originator { get; private set; }

        public string NetworkAddress
        {
            get { return Originator.NetworkAddress; }
        }

        public string Password
        {
            get { return Originator.Password; }
        }

        public AuthenticationState AuthenticationState
        {
            // A device with no stored state yet reads as Pending because of the default passed to
            // Get.
            get { return Originator.ExtraData.Get(DeviceProperty.AuthenticationState, AuthenticationState.Pending); }
        }
    }

    /// <summary>
    /// The authenticate page: each selected device is pinged with its credentials when the page is entered and
    /// again when a password is given; the answer (Ok, a refused password, locked, unreachable) is kept with the
    /// device and is what the commit writes into its data object.
    /// </summary>
    internal class AuthenticateDevicesViewModel : WizardPageViewModel
    {
        private readonly IObservableCollection<IAssignedDevice> assignedDevices;
        private readonly ICallbackDeviceStatePinger deviceStatePinger;
        /// <summary>
        /// Taken from the constructing thread, so the pinger's callbacks run there. If that thread
        /// has none, a plain SynchronizationContext is used, whose Post queues the work to the
        /// thread pool.
        /// </summary>
        private readonly SynchronizationContext syncContext;
        /// <summary>
        /// Replaced, not edited, each time the page is entered.
        /// </summary>
        private List<AuthenticateDeviceViewModel> devices = new List<AuthenticateDeviceViewModel>();

        public AuthenticateDevicesViewModel(string title, string description, IObservableCollection<IAssignedDevice> assignedDevices, ICallbackDeviceStatePinger deviceStatePinger)
            : base(title, description)
        {
            this.assignedDevices = assignedDevices;
            this.deviceStatePinger = deviceStatePinger;
            syncContext = SynchronizationContext.Current ?? new SynchronizationContext();
        }

        public event EventHandler DevicesChanged;

        public IEnumerable<AuthenticateDeviceViewModel> Devices
        {
            get { return devices; }
        }

        public override void InvokeEnter(EnterPageEventArgs args)
        {
            // Rebuilt on every entry, so devices assigned or removed since the last visit are
            // picked up. ToList keeps a fixed snapshot while the pings start.
            devices = assignedDevices.Select(d => new AuthenticateDeviceViewModel(d)).ToList();
            foreach (var device in devices)
            {
                Ping(device.Originator);
            }

            // OnEnter subscribers run only after every ping has been started.
            base.InvokeEnter(args);
        }

        /// <summary>Gives the selected devices the user name and password and pings them again.</summary>
        public void Authenticate(IEnumerable<AuthenticateDeviceViewModel> selection, string userName, string password)
        {
            // An empty selection changes nothing and pings nothing.
            foreach (var device in selection)
            {
                device.Originator.UserName = userName;
                device.Originator.Password = password;
                Ping(device.Originator);
            }
        }

        private void Ping(IAssignedDevice device)
        {
            // Pending is stored and announced synchronously, so the view shows the device as
            // waiting until the callback arrives.
            device.ExtraData.Set(DeviceProperty.AuthenticationState, AuthenticationState.Pending);
            DevicesChanged?.Invoke(this, EventArgs.Empty);
            // The lambda captures this device, so a late answer updates the same device even if
            // the page has since been re-entered.
            deviceStatePinger.PingDevice(device.NetworkAddress, device.UserName, device.Password, (state, authentication) =>
                syncContext.Post(_ =>
                {
                    device.ExtraData.Set(DeviceProperty.AuthenticationState, ToAuthenticationState(state, authentication));
                    DevicesChanged?.Invoke(this, EventArgs.Empty);
                }, null));
        }

        private static AuthenticationState ToAuthenticationState(RepositoryState.State state, RepositoryState.AuthenticationState authentication)
        {
            // Any state other than Connected gives Unreachable, whatever the authentication value.
            // For example, a device that is not connected but reports Ok still shows Unreachable.
            if (state != RepositoryState.State.Connected)
            {
                return AuthenticationState.Unreachable;
            }

            switch (authentication)
            {
                case RepositoryState.AuthenticationState.Authorized:
                case RepositoryState.AuthenticationState.Ok:
                    return AuthenticationState.Ok;
                case RepositoryState.AuthenticationState.AccessLocked:
                    return AuthenticationState.Locked;
                // Every other authentication value, a refused password included, maps to Unknown.
                default:
                    return AuthenticationState.Unknown;
            }
        }
    }

    /// <summary>The authenticate page of ONVIF devices, pinged through the video SDK.</summary>
    internal class AuthenticateOnvifDevicesViewModel : AuthenticateDevicesViewModel
    {
        /// <summary>
        /// Only the pinger is handed on to the base. The page behaves exactly like the base page,
        /// with the SDK pinger doing the pinging.
        /// </summary>
        public AuthenticateOnvifDevicesViewModel(string title, string description, IObservableCollection<IAssignedDevice> assignedDevices, Config.DeviceStatePinger.Imp.VsdkCallbackDeviceStatePinger deviceStatePinger, bool attachedToGateway)
            : base(title, description, assignedDevices, deviceStatePinger)
        {
        }
    }
}
