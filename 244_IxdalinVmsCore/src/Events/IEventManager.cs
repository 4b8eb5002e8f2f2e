using System;
using System.Collections.Generic;
using Ixdalin.Vms.Shared.Infrastructure.Services;

namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// The central server's event manager: knows every device the device adapters registered and
    /// their device types, and raises the system events (error, warning) that operators see and
    /// the logbook records.
    /// </summary>
    public interface IEventManager
    {
        /// <summary>
        /// The registered device types, keyed by their device type id.
        /// </summary>
        IDictionary<string, DeviceTypeRecord> DeviceTypes { get; }

        /// <summary>
        /// The device with that id, or null if no adapter registered it.
        /// </summary>
        IDevice GetDevice(Guid deviceId);

        IEnumerable<IDevice> GetAllDevices();

        void SendSystemError(string text);

        void SendSystemWarning(string text);
    }
}
