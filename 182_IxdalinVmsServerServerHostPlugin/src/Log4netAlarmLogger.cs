/*
 * Writes alarm operations to log4net at debug level, using a logger named after the runtime type.
 * The batch overload writes one entry per alarm through the single-alarm method, with the same
 * operation and user name.
 */
using System.Collections.Generic;
using Ixdalin.Vms.Shared.Alarms.AlarmInterfaces;
using log4net;

namespace Ixdalin.Vms.Server.ServerHostPlugins.AlarmService.Impl
{
    internal class Log4netAlarmLogger : IAlarmLogger
    {
        private ILog logger;

        public Log4netAlarmLogger()
        {
            logger = LogManager.GetLogger(GetType());
        }

        public void Log(AlarmOperation alarmOperation, IAlarm alarm, string userName)
        {
            logger.DebugFormat("AlarmOperation {0} executed on alarm {1} by {2}",
                alarmOperation, alarm, userName);
        }

        public void Log(AlarmOperation alarmOperation, IEnumerable<IAlarm> alarms, string userName)
        {
            foreach (IAlarm alarm in alarms)
            {
                Log(alarmOperation, alarm, userName);
            }
        }
    }
}
