using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.ServiceModel;
using Ixdalin.Net;
using Ixdalin.Vms.Shared.VcsServices;
using Ixdalin.Vms.Shared.WebServices.Contracts.ConfigActivationService;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.VideoSDK;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.ConfigActivationService
{
    /// <summary>
    /// The states of the configuration's IP devices (encoders and decoders reached over RCP+). No activation has
    /// configured a device on this server, so a device that answers is in state Unknown; one that does not answer
    /// is Unreachable.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ConfigActivationServiceImpl : IConfigActivationService
    {
        public Dictionary<string, DeviceRecord> GetDeviceStates(string[] networkAddresses)
        {
            var wanted = networkAddresses == null || networkAddresses.Length == 0
                ? null
                : new HashSet<IPEndPoint>(networkAddresses.Select(ToEndPoint).Where(a => a != null));
            var devices = new List<Tuple<Guid, string, string>>();
            using (ConfigActivationServiceHost.Broker.Transaction.Begin())
            {
                foreach (VideoSDKConnectable device in ConfigActivationServiceHost.Broker[typeof(VideoSDKConnectable)])
                {
                    var address = ToEndPoint(device.NetworkAddress);
                    if (address != null && (wanted == null || wanted.Contains(address)))
                    {
                        var dataObject = (CoreDataObject)device;
                        devices.Add(Tuple.Create(dataObject.DataObjectId, device.NetworkAddress, dataObject.DisplayName));
                    }
                }
            }

            // The devices are asked over RCP+ after the configuration is read, so no probe holds the broker.
            var records = new Dictionary<string, DeviceRecord>();
            foreach (var device in devices)
            {
                string networkAddress = device.Item2;
                if (records.ContainsKey(networkAddress))
                {
                    continue;
                }

                var state = ConfigActivationServiceHost.VcsDeviceFactory.GetDecoderDevice(device.Item1, networkAddress).ConnectionState;
                records.Add(networkAddress, new DeviceRecord
                {
                    DisplayName = device.Item3,
                    ConfigurationState = state == ConnectionState.GeneralError || state == ConnectionState.NotConnected
                        ? ConfigurationStates.Unreachable : ConfigurationStates.Unknown,
                    TimeStamp = DateTime.UtcNow
                });
            }
            return records;
        }

        private static IPEndPoint ToEndPoint(string networkAddress)
        {
            return IpAddressWithPort.TryParse(networkAddress, 0, out var address) ? (IPEndPoint)address : null;
        }
    }
}
