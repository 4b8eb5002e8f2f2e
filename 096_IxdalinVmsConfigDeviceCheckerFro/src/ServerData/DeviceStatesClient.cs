using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.Configuration;
using Ixdalin.Net;
using Ixdalin.Vms.Shared.Communication.WcfClient;
using Ixdalin.Vms.Shared.WebServices.Contracts.ConfigActivationService;
using log4net;

namespace Ixdalin.Vms.Config.DeviceCheckerFrontend.ServerData
{
    /// <summary>
    /// Reads device states from the central server's configuration activation service; the callback gets them
    /// keyed by address, or null when the read failed.
    /// </summary>
    public interface IDeviceStatesClient
    {
        void BeginRetrieveDeviceStates(Action<IDictionary<IPEndPoint, DeviceRecord>> callback);

        void BeginRetrieveDeviceStates(IEnumerable<IPEndPoint> deviceAddresses, Action<IDictionary<IPEndPoint, DeviceRecord>> callback);
    }

    /// <summary>
    /// Asks the server the configuration client is logged on at (endpoint "ConfigActivationService") on a worker
    /// thread and calls back on the caller's synchronization context (the GUI thread).
    /// </summary>
    public class DeviceStatesClient : IDeviceStatesClient
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(DeviceStatesClient));

        public void BeginRetrieveDeviceStates(Action<IDictionary<IPEndPoint, DeviceRecord>> callback)
        {
            BeginRetrieveDeviceStates(null, callback);
        }

        public void BeginRetrieveDeviceStates(IEnumerable<IPEndPoint> deviceAddresses, Action<IDictionary<IPEndPoint, DeviceRecord>> callback)
        {
            var addresses = deviceAddresses?.Select(a => a.Port == 0 ? a.Address.ToString() : a.ToString()).ToArray();
            var context = SynchronizationContext.Current;
            Task.Run(() =>
            {
                IDictionary<IPEndPoint, DeviceRecord> result = null;
                try
                {
                    using (var client = WcfClientFactory.CreateWcfClient<IConfigActivationService>("ConfigActivationService", ConfigurationMode.RemoteIp))
                    {
                        result = client.Session.CallOperation(s => s.GetDeviceStates(addresses))
                            .ToDictionary(r => (IPEndPoint)IpAddressWithPort.Parse(r.Key), r => r.Value);
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("Reading the device states failed.", ex);
                }
                if (context != null)
                {
                    context.Post(_ => callback(result), null);
                }
                else
                {
                    callback(result);
                }
            });
        }
    }
}
