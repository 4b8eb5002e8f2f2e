using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.DeviceData;
using ObjectRepository.Packages.Vms;
using AuthenticationState = Ixdalin.Vms.ConfigWizard.ConfigWizardApp.DeviceData.AuthenticationState;
using DeviceAuthenticationState = ObjectRepository.Packages.Vms.AuthenticationState;

namespace Ixdalin.Vms.ConfigWizard.Pages.DevicePasswords
{
    /// <summary>
    /// Connects the device passwords page's devices through the page's device state pinger and sets whether each
    /// accepted its password: a device that accepts no password has none yet (initial password mode); one that does
    /// not answer is tried a few times.
    /// </summary>
    internal class DevicePasswordsViewModelConnector : IDisposable
    {
        private const int ConnectAttempts = 3;
        private readonly DevicePasswordsViewModel viewModel;
        private volatile bool shutdown;

        public DevicePasswordsViewModelConnector(DevicePasswordsViewModel viewModel)
        {
            this.viewModel = viewModel;
        }

        /// <summary>Connects to every device and returns once each has its state.</summary>
        public void ConnectToDevicesFewTimes(IEnumerable<AuthenticatedDeviceViewModel> devices)
        {
            shutdown = false;
            Task.WaitAll(devices.Select(ConnectAsync).ToArray());
        }

        /// <summary>Connects to the device (its password changed) without waiting.</summary>
        public void ConnectToDeviceAsyncImpl(AuthenticatedDeviceViewModel device)
        {
            ConnectAsync(device);
        }

        /// <summary>Results of connections still running are not taken any more (the page is left or rebuilt).</summary>
        public void ShutdownAuthenticationIdle()
        {
            shutdown = true;
        }

        public void Dispose()
        {
            ShutdownAuthenticationIdle();
        }

        private async Task ConnectAsync(AuthenticatedDeviceViewModel device)
        {
            var result = AuthenticationState.NotYetCheckedAtCurrentPage;
            for (int attempt = 0; attempt < ConnectAttempts; attempt++)
            {
                var state = await PingAsync(device, string.Empty);
                if (state.Item1 == State.Unaccessible)
                {
                    continue;
                }

                if (state.Item2 == DeviceAuthenticationState.Authorized)
                {
                    result = AuthenticationState.InitPasswordMode;
                    break;
                }

                state = await PingAsync(device, device.Password);
                result = state.Item2 == DeviceAuthenticationState.Authorized
                    ? AuthenticationState.Authenticated
                    : string.IsNullOrEmpty(device.Password) ? AuthenticationState.EmptyPassword : AuthenticationState.AuthenticationRequired;
                break;
            }

            if (!shutdown)
            {
                device.Authenticated = result;
            }
        }

        private Task<Tuple<State, DeviceAuthenticationState>> PingAsync(AuthenticatedDeviceViewModel device, string password)
        {
            var completion = new TaskCompletionSource<Tuple<State, DeviceAuthenticationState>>();
            viewModel.DeviceStatePinger.PingDevice(device.IpAddress, device.UserName, password, (state, authentication) => completion.TrySetResult(Tuple.Create(state, authentication)));
            return completion.Task;
        }
    }
}
