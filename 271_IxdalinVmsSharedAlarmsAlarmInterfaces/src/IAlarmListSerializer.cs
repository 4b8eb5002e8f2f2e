using System;
using System.Collections.Generic;
using System.IO;

namespace Ixdalin.Vms.Shared.Alarms.AlarmInterfaces
{
    /// <summary>
    /// Writes and reads a list of alarms, with the writing program's version and server id.
    /// </summary>
    public interface IAlarmListSerializer
    {
        void Write(Stream stream, List<IAlarm> alarmList, Version currentVersion, Guid serverId);

        List<IAlarm> Read(Stream stream, Version currentVersion, Guid currentServerId);
    }
}
