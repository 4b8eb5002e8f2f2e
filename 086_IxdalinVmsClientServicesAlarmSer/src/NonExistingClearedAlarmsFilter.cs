using System.Collections.Generic;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.Services.AlarmService;
using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;
using Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService;
using IAlarmService = Ixdalin.Vms.Client.Services.AlarmService.IAlarmService;
using log4net;

namespace Ixdalin.Vms.Client.Services.AlarmServiceImp
{
    /// <summary>
    /// Drops Cleared alarms for ids the alarm service no longer knows, and remembers them so a
    /// later non-Cleared update for that id is dropped once too.
    /// </summary>
    internal class NonExistingClearedAlarmsFilter : IAlarmFilter
    {
        private readonly IAlarmService alarmService;
        /// <summary>
        /// Plain Dictionary with no locking, so Keep is expected to run on a single thread.
        /// </summary>
        private readonly IDictionary<InstanceId, IAlarmItem> clearedNonExistingAlarms = new Dictionary<InstanceId, IAlarmItem>();

        private static readonly ILog Logger = LogManager.GetLogger(typeof(NonExistingClearedAlarmsFilter));

        public NonExistingClearedAlarmsFilter(IAlarmService alarmService)
        {
            this.alarmService = alarmService;
        }

        public bool Keep(IAlarmItem alarm)
        {
            if (alarm.State == AlarmState.Cleared)
            {
                // A cleared alarm the service still holds must pass so the existing entry can be
                // updated.
                if (this.alarmService.GetAlarm(alarm.Id) != null)
                {
                    return true;
                }

                if (!this.clearedNonExistingAlarms.ContainsKey(alarm.Id))
                {
                    Logger.WarnFormat("Received non existing already cleared alarm (id: {0}, ToString: {1})", alarm.Id, alarm);
                    // Repeated cleared notifications for the same id are stored once; later ones
                    // only log at debug level.
                    this.clearedNonExistingAlarms.Add(alarm.Id, alarm);
                }
                else
                {

                    Logger.DebugFormat("Received non existing already cleared alarm, that has already been marked as cleared (id: {0}, ToString: {1})",
                        alarm.Id, alarm);
                }

                return false;
            }

            // A non-Cleared alarm arriving after its unknown Cleared one is stale; it is dropped
            // and the id is forgotten, so a further update for that id passes.
            if (this.clearedNonExistingAlarms.ContainsKey(alarm.Id))
            {
                Logger.WarnFormat("Removed already cleared alarm (id: {0}, ToString: {1})", alarm.Id, alarm);
                this.clearedNonExistingAlarms.Remove(alarm.Id);
                
                return false;
            }
            
            return true;
        }
    }
}
