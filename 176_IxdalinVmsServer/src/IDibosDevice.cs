namespace Ixdalin.Vms.Server
{
    using System;
    using System.Collections.Generic;
    using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces;

    /// <summary> Interface of a DiBos device. </summary>
    public interface IDibosDevice
    {
        /// <summary> Initializes the device interface. </summary>
        /// <param name="deviceId"> device identifier </param>
        /// <param name="deviceName"> device name </param>
        /// <param name="adapter"> device adapter </param>
        /// <param name="args"> additional arguments </param>
        void Initialize(Guid deviceId, string deviceName, IDeviceAdapter adapter, IDictionary<string, object> args);

        /// <summary> Method to stop the device </summary>
        void Stop();

        /// <summary> Called by WCF to Shutdown the device. </summary>
        void Shutdown();
    }
}
