using System;
using ObjectRepository.Packages.Vms;
using Vcs.RcpPlus;

namespace Ixdalin.Vms.Config.DeviceStatePinger
{
    /// <summary>
    /// Pings one device with the given credentials and calls back with its connection and authentication state.
    /// </summary>
    public interface ICallbackDeviceStatePinger
    {
        void PingDevice(string ipAddress, string userName, string password, Action<State, AuthenticationState> callback);
    }

    /// <summary>
    /// Pings a device over RCP+ by reading its device information: an answer means
    /// connected and authorised, a refused request connected and unauthorised, no answer unaccessible.
    /// </summary>
    public class CallbackDeviceStatePinger : ICallbackDeviceStatePinger
    {
        private const int TimeoutMs = 3000;

        public void PingDevice(string ipAddress, string userName, string password, Action<State, AuthenticationState> callback)
        {
            var client = new RcpClient("rcpp://" + userName + ":" + password + "@" + ipAddress);
            client.sendRequest(TimeoutMs, RcpOpCodes.OPC_BLOCK_DEVICE_INFO, (clientData, header, payload) =>
            {
                switch ((RcpStatus)header.status)
                {
                    case RcpStatus.SUCCESS:
                        callback(State.Connected, AuthenticationState.Authorized);
                        break;
                    case RcpStatus.ERROR:
                        callback(State.Connected, AuthenticationState.Unauthorized);
                        break;
                    default:
                        callback(State.Unaccessible, AuthenticationState.NotApplicable);
                        break;
                }
            }, null);
        }
    }
}
