using System.Collections.Generic;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;

namespace Ixdalin.Vms.Client.Services.AlarmServiceImp
{
    /// <summary>
    /// An alarm processor, which serves additional alarm filters
    /// </summary>
    internal class AlarmFilterManager : AlarmProcessorBase
    {
        /// <summary>
        /// Starts as an empty array, so with no filters set every alarm is kept.
        /// </summary>
        private IEnumerable<IAlarmFilter> alarmFilters = new IAlarmFilter[] { };

        internal AlarmFilterManager(IAlarmProcessor successor, IApplication application) :
            base(successor, application)
        {
        }

        internal IEnumerable<IAlarmFilter> AlarmFilters
        {
            // Replaces the whole filter set at once; a null value would make Keep throw on the
            // next alarm.
            set { alarmFilters = value; }
        }

        /// <summary>
        /// Additional filter rules can be added. Every alarm must fulfill all of the registered rules in order to get passed to the successors.
        /// </summary>
        protected override IEnumerable<IAlarmItem> Process(IEnumerable<IAlarmItem> alarms)
        {
            // Builds a new list, so a filter rejecting every alarm gives an empty result and the
            // base class then forwards nothing.
            var alarmsToForward = new List<IAlarmItem>();

            foreach(var alarm in alarms) 
            {
                if (Keep(alarm))
                    alarmsToForward.Add(alarm);
            }

            LogAlarmsOnDebugLevel(alarmsToForward, "forwarded by AlarmFilterManager");
            return alarmsToForward;
        }

        private bool Keep(IAlarmItem alarm)
        {
            // Filters run in set order and stop at the first rejection, so later filters never see
            // an alarm an earlier one dropped.
            foreach(var filter in alarmFilters) 
            {
                if (!filter.Keep(alarm))
                    return false;
            }

            return true;
        }
    }
}
