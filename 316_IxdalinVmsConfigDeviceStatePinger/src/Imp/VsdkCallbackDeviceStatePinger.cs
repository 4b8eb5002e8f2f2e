/*
 * Checks whether a device is reachable and accepts the given credentials by connecting to it
 * through the video SDK's ONVIF device proxy. The check runs on a thread-pool thread, so
 * PingDevice returns at once and the callback runs later on that worker thread. Each connection
 * result is mapped to a pair of device state and authentication state.
 */
using System;
using System.Threading;
using Ixdalin.VideoSDK.GCALib;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Config.DeviceStatePinger.Imp
{
    /// <summary>
    /// Pings a device by connecting through the video SDK (the scan wizard's ONVIF authenticate pages): connected
    /// means authorised, refused credentials unauthorised, anything else unaccessible.
    /// </summary>
    public class VsdkCallbackDeviceStatePinger : ICallbackDeviceStatePinger
    {
        /// <summary>
        /// The ProgID of the SDK driver that Connect is asked to use.
        /// </summary>
        private const string OnvifProgId = "GCA.ONVIF.DeviceProxy";

        public void PingDevice(string ipAddress, string userName, string password, Action<State, AuthenticationState> callback)
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                // The user name, password and IP address are joined into the user-info and host
                // parts of an HTTP address; they are inserted as given, with no escaping.
                var proxy = new Ixdalin.VideoSDK.Device.DeviceConnectorClass().Connect("http://" + userName + ":" + password + "@" + ipAddress, OnvifProgId);
                switch (proxy.ConnectionState)
                {
                    case ConnectResultEnum.creConnected:
                        callback(State.Connected, AuthenticationState.Authorized);
                        break;
                    // Refused credentials still count as Connected, because the device answered.
                    case ConnectResultEnum.CREDENTIALS_INVALID:
                        callback(State.Connected, AuthenticationState.Unauthorized);
                        break;
                    default:
                        // Every other connection result, not only a failed connection, is reported
                        // as Unaccessible with NotApplicable.
                        callback(State.Unaccessible, AuthenticationState.NotApplicable);
                        break;
                }
            });
        }
    }
}
