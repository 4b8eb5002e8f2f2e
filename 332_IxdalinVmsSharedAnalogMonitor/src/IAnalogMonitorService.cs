using System;
using Ixdalin.Cctv.DeviceApi;

namespace Ixdalin.Vms.Shared.AnalogMonitor.Services
{
    /// <summary>An analog monitor (of a monitor group), addressed by its logical number on its server.</summary>
    public interface IAnalogMonitor
    {
        Guid Id { get; }

        Guid ServerId { get; }

        int LogicalNumber { get; }
    }

    /// <summary>Finds analog monitors by logical number and switches cameras onto them.</summary>
    public interface IAnalogMonitorService
    {
        IAnalogMonitor FindAnalogMonitor(int logicalNumber);

        bool Connect(IAnalogMonitor analogMonitor, ICamera camera);
    }
}
