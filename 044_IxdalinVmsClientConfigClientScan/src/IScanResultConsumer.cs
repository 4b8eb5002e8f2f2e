/*
 * Takes scan results: whole devices in batches, then more properties attached later by network
 * address.
 */
using System;
using System.Collections.Generic;

namespace Ixdalin.Vms.Client.ConfigClient.Scan
{
    public interface IScanResultConsumer
    {
        event EventHandler StopScanning;
        void Add(IEnumerable<ScannedDeviceData> devices);
        void AddDataToDevice(string networkAddress, IDictionary<DeviceProperty, object> additionalData);
    }
}
