/*
 * Tracks, per alarm id, how many in-charge registrations this client holds, in a concurrent
 * dictionary from id to count. Add raises the count or creates it at one, Remove lowers it and
 * deletes the entry at zero, and InChargeOf reports whether an entry exists. When the connection
 * monitor reports that a server is leaving online mode, every entry whose id belongs to that
 * server is dropped.
 */
namespace Ixdalin.Vms.Client.Services.AlarmServiceImp
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;

    using Ixdalin.Utilities;
    using Ixdalin.Vms.Frontend.OpClient.Communication;
    using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;

    using log4net;

    internal class AlarmsInChargeTracker: IAlarmTracker
    {
        /// <summary>
        /// Example: Add, Add gives 2; Remove gives 1; a second Remove deletes the entry; a third
        /// Remove finds nothing and only logs an error.
        /// </summary>
        readonly ConcurrentDictionary<InstanceId, int> alarmsInChargeOf = new ConcurrentDictionary<InstanceId, int>();

        private static readonly ILog Logger = LogManager.GetLogger(typeof(ClientAlarmStateChangeService));

        public AlarmsInChargeTracker(IMultisiteConnectionMonitor multisiteConnectionMonitor)
        {
            multisiteConnectionMonitor.AnyServerConnectionStateChanged += this.HandleServerConnectionStateChanged;
        }

        private void HandleServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            if(!e.IsLeavingAnyOnlineMode)
                return;

            // The matching keys are copied into a list first, so entries can be removed while the
            // list is walked.
            alarmsInChargeOf.Keys
                .Where(x => x.ServerId.Equals(e.ServerId))
                .ToList().ForEach(x =>  
            {
                var nrOfAlarmSinks = 0;
                if (!alarmsInChargeOf.TryRemove(x, out nrOfAlarmSinks))
                    Logger.Error($"The alarm with id {x} was not removed.");
            });
        }

        public bool InChargeOf(IAlarmItem alarm)
        {
            return alarmsInChargeOf.ContainsKey(alarm.Id);
        }

        public void Add(IAlarmItem alarm)
        {
            
            // If another thread changes the entry between this read and the TryUpdate or TryAdd,
            // the failed write is logged and not retried.
            if (alarmsInChargeOf.TryGetValue(alarm.Id, out var nrOfAlarms))
            {
                var incNrOfAlarms = nrOfAlarms + 1;
                if (!alarmsInChargeOf.TryUpdate(alarm.Id, incNrOfAlarms, nrOfAlarms))
                    Logger.Error($"The alarm with id {alarm.Id} and state {alarm.State} was not increased.");
            }
            else
            {
                if (!alarmsInChargeOf.TryAdd(alarm.Id, 1))
                    Logger.Error($"The alarm with id {alarm.Id} and state {alarm.State} was not added.");
            }
        }

        public void Remove(IAlarmItem alarm)
        {
            if (alarmsInChargeOf.TryGetValue(alarm.Id, out var nrOfAlarmSinks))
            {
                var decNrOfAlarmSinks = nrOfAlarmSinks - 1;
                if (decNrOfAlarmSinks == 0)
                {
                    if (!alarmsInChargeOf.TryRemove(alarm.Id, out _))
                        Logger.Error($"The alarm with id {alarm.Id} and state {alarm.State} was not removed.");
                }
                else if (!alarmsInChargeOf.TryUpdate(alarm.Id, decNrOfAlarmSinks, nrOfAlarmSinks))
                    Logger.Error($"The alarm with id {alarm.Id} and state {alarm.State} was not decreased.");
                
            }
            else
            {
                Logger.Error($"The alarm with id {alarm.Id} doesn't exist.");
            }
        }
    }
}
