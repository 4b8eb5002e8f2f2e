/*
 * Classifies devices by whether they accept their user name with an empty password, using pings
 * whose callbacks sort each result into one of four caller-supplied actions. A generation counter
 * ties each callback to the check that started it. StopEvents advances the counter, and any
 * callback from an earlier check then returns without reporting.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Ixdalin.Vms.Config.DeviceStatePinger;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Config.VcsConfigurator.DefaultPassword
{
    /// <summary>
    /// Pings each device with its user name and an empty password: a device that lets it in has no password
    /// (Unprotected), one that refuses it is protected, one that does not answer has no connection.
    /// </summary>
    public class CheckEmptyPasswordsManager : ICheckEmptyPasswordsManager
    {
        private readonly ICallbackDeviceStatePinger deviceStatePinger;
        /// <summary>
        /// Generation number, changed only by Interlocked.Increment in StopEvents and compared in
        /// every ping callback.
        /// </summary>
        private int checkNumber;

        public CheckEmptyPasswordsManager(ICallbackDeviceStatePinger deviceStatePinger)
        {
            this.deviceStatePinger = deviceStatePinger;
        }

        public void CheckForEmptyPasswords(List<DeviceData> devices, Action<DefaultPasswordDevice> addDevice, Action<DefaultPasswordDevice> addCount,
            Action<DefaultPasswordDevice> problematicVrm, Action<DefaultPasswordDevice> passwordProtectedVrm)
        {
            // Captured per call and compared with the live value in each callback. For example, a
            // check starts at 0, StopEvents makes checkNumber 1, and late callbacks see 0 != 1 and
            // drop out. A second CheckForEmptyPasswords without StopEvents captures the same
            // number, so callbacks from both runs still report.
            int check = checkNumber;
            foreach (var deviceData in devices)
            {
                // Devices whose Tag is null or is not an IChangePasswordAwareDevice are treated as
                // encoders.
                var deviceClass = (deviceData.Tag as IChangePasswordAwareDevice)?.DeviceClass ?? PasswordDeviceClassEnum.Encoder;
                deviceStatePinger.PingDevice(deviceData.NetworkAddress, deviceData.UserName, string.Empty, (state, authenticationState) =>
                {
                    if (check != checkNumber)
                    {
                        return;
                    }

                    // Connection state is tested first, so an unreachable device is NoConnection
                    // whatever its authentication state.
                    var passwordState = state != State.Connected ? PasswordStateEnum.NoConnection
                        : authenticationState == AuthenticationState.Authorized ? PasswordStateEnum.Unprotected
                        : PasswordStateEnum.PasswordProtected;
                    var device = new DefaultPasswordDevice(deviceData, deviceClass, passwordState);
                    bool isProtected = passwordState == PasswordStateEnum.PasswordProtected;
                    // VRM results go to one of the two VRM actions depending on protection. All
                    // other devices go to addCount when protected and to addDevice otherwise, so
                    // both an unprotected encoder and a NoConnection encoder reach addDevice.
                    if (deviceClass == PasswordDeviceClassEnum.Vrm)
                    {
                        (isProtected ? passwordProtectedVrm : problematicVrm)(device);
                    }
                    else
                    {
                        (isProtected ? addCount : addDevice)(device);
                    }
                });
            }
        }

        public void StopEvents()
        {
            Interlocked.Increment(ref checkNumber);
        }
    }
}
