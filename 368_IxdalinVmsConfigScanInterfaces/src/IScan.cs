using System;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Discovery;

namespace Ixdalin.Vms.Config.ScanInterfaces
{
    // The scan contracts, written from 125's SDKScan and InitialDeviceScan.

    /// <summary>A device a scan found, ready to be created as a data object.</summary>
    public delegate void DeviceDetected(ICreatable device);

    /// <summary>An exception met while a found device was handled; the scan goes on.</summary>
    public delegate void ExceptionHandler(Exception exception);

    /// <summary>A device in its factory-default state, found by the initial device scan.</summary>
    public delegate void InitialDeviceDetected(IInitialDeviceData device);

    /// <summary>Scans the network for devices and reports each one found.</summary>
    public interface IScan
    {
        event ExceptionHandler ExceptionOccured;

        event DeviceDetected DeviceDetectedEvent;

        /// <summary>Only the device of this address is reported; empty reports all.</summary>
        string IpAdressFilter { get; set; }

        void Scan();

        void Scan(string adressFilter);
    }

    /// <summary>Address and hardware address of a device found by the initial device scan.</summary>
    public interface IInitialDeviceData
    {
        string NetworkAddress { get; }

        string MacAddress { get; }
    }
}
