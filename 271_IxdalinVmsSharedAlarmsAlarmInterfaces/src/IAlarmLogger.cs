using System.Collections.Generic;

namespace Ixdalin.Vms.Shared.Alarms.AlarmInterfaces
{
    /// <summary>
    /// Records alarm operations together with the name of the acting user.
    /// </summary>
    public interface IAlarmLogger
    {
        void Log(AlarmOperation alarmOperation, IAlarm alarm, string userName);

        void Log(AlarmOperation alarmOperation, IEnumerable<IAlarm> alarms, string userName);
    }
}
