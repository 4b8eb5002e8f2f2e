using System;
using System.Collections.Generic;
using Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService;

namespace Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms
{
    /// <summary>
    /// Called with alarms of one state, in the order they arrived.
    /// </summary>
    public delegate void AlarmPackageHandler(IEnumerable<IAlarmItem> alarms, AlarmState state);

    /// <summary>
    /// The operator client's current alarms, with a notice for each alarm and for each package of
    /// alarms of one state.
    /// </summary>
    public interface IAlarmProviderOpCl
    {
        event Action<IAlarmItem> Alarm;

        event AlarmPackageHandler AlarmPackage;

        IEnumerable<IAlarmItem> Alarms { get; }

        int AlarmCount { get; }
    }
}
