/*
 * Keeps a set of the ids of alarms that are in the New state and turns on blinking of the
 * alarm-list tab while that set is not empty. The constructor only subscribes to application
 * start. On start the controller takes the control from the provider, subscribes to alarm events,
 * seeds the set from the service's current alarms and applies the blinking flag once. After that,
 * each alarm event updates the set and applies the flag again.
 */
using System;
using System.Collections.Generic;

using Ixdalin.HostApplication.ApiHost;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.OpClient.Alarms.AlarmList.Impl;
using Ixdalin.Vms.Client.Services.AlarmService;
using IAlarmService = Ixdalin.Vms.Client.Services.AlarmService.IAlarmService;
using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;
using Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService;

namespace Ixdalin.Vms.Client.OpClient.Alarms.AlarmList.Impl
{
    /// <summary>
    /// Tracks which alarms are in the New state and turns tab blinking on while at least one
    /// exists.
    /// </summary>
    internal class AlarmListAlarmTabController
    {
        private IAlarmListControlProvider alarmListControlProvider;
        private IAlarmListControl alarmListControl;
        private IAlarmService alarmService;
        /// <summary>
        /// The keys are ids of alarms in the New state, and the value is always true. Only the
        /// presence of a key matters.
        /// </summary>
        private IDictionary<InstanceId, bool> activeAlarms = new Dictionary<InstanceId, bool>();

        internal AlarmListAlarmTabController(IApplication app, IAlarmService alarmService, IAlarmListControlProvider alarmListControlProvider)
        {
            ArgumentGuard.VerifyNullObject(app, "app");
            ArgumentGuard.VerifyNullObject(alarmService, "alarmService");
            ArgumentGuard.VerifyNullObject(alarmListControlProvider, "alarmListControlProvider");
            app.Started += AppStarted;
            this.alarmService = alarmService;
            this.alarmListControlProvider = alarmListControlProvider;            
        }

        private void AppStarted(object sender, EventArgs e)
        {
            // Taking the control here also makes Initialized true, so alarm events that arrive
            // before start are dropped.
            this.alarmListControl = this.alarmListControlProvider.AlarmListControl;
            this.alarmService.Alarm += AlarmServiceAlarm;

           Initialize();            
           Refresh();           
        }

        public void Initialize()
        {
            foreach (IAlarmItem alarm in this.alarmService.Alarms)
            {
                if (alarm.State == AlarmState.New)
                {
                    // This uses Add rather than a ContainsKey check, so it relies on the set being
                    // empty and the service listing each id once.
                    activeAlarms.Add(alarm.Id, true);
                }
            }           
        }

        private bool Initialized
        {
            get
            {
                return this.alarmListControl != null;
            }
        }

        private void Refresh()
        {
            // For example, two New alarms give a count of 2 and blinking is on; once both have
            // left the New state the count is 0 and blinking is off.
            this.alarmListControl.AlarmTabBlinkingEnabled = this.activeAlarms.Count > 0;
        }

        /// <summary>
        /// Adds the id on the New state and removes it on any other state, so repeated events for
        /// the same alarm are harmless.
        /// </summary>
        private void AlarmServiceAlarm(IAlarmItem alarm)
        {
            if (!Initialized)
            {
                return;
            }

            if (alarm.State == AlarmState.New)
            {
                // Because of the key checks, a repeated New event or a non-New event for an
                // unknown id leaves the set unchanged.
                if (!this.activeAlarms.ContainsKey(alarm.Id))
                {
                    this.activeAlarms.Add(alarm.Id, true);
                }
            }
            else
            {
                if (this.activeAlarms.ContainsKey(alarm.Id))
                {
                    this.activeAlarms.Remove(alarm.Id);
                }
            }

            Refresh();
        }
    }
}
