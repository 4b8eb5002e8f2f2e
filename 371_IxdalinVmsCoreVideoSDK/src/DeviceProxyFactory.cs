using System;
using Ixdalin.VideoSDK.Device;
using Ixdalin.VideoSDK.GCALib;

namespace Ixdalin.Vms.Core.VideoSDK
{
    /// <summary>
    /// Connects the configuration client to devices through the video SDK in the background: a connected device is
    /// reported by DeviceProxyAvailable, one that cannot be connected by DeviceProxyNotConnectible (its address and the
    /// SDK's result).
    /// </summary>
    public static class DeviceProxyFactory
    {
        public static event Action<DeviceProxy> DeviceProxyAvailable;

        public static event Action<string, ConnectResultEnum> DeviceProxyNotConnectible;

        public static void GetDeviceProxyAsynchronously(string connectionString, string progId)
        {
            var connector = new DeviceConnector();
            connector.ConnectResult += (result, url, proxy) =>
            {
                if (proxy != null)
                {
                    DeviceProxyAvailable?.Invoke(proxy);
                }
                else
                {
                    DeviceProxyNotConnectible?.Invoke(url, result);
                }
            };
            connector.ConnectAsync(connectionString, progId);
        }
    }
}
