/*
 * An alarm processor that logs the alarms it receives at debug level and passes them on unaltered;
 * the successor and application only go to the base constructor.
 */
using System.Collections.Generic;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;
using log4net;

namespace Ixdalin.Vms.Client.Services.AlarmServiceImp
{
    internal class AlarmLogger : AlarmProcessorBase
    {
        #region Private fields

        private static readonly ILog Logger = LogManager.GetLogger(typeof(AlarmLogger));

        #endregion

        public AlarmLogger(IAlarmProcessor successor, IApplication application) : base(successor, application)
        {
        }

        /// <summary>
        /// Returns the same sequence it was given, after logging it, so no alarm is added, removed
        /// or changed here.
        /// </summary>
        protected override IEnumerable<IAlarmItem> Process(IEnumerable<IAlarmItem> alarms)
        {
            LogAlarmsOnDebugLevel(alarms, "forwarded by AlarmLogger");
            return alarms;
        }
    }
}
