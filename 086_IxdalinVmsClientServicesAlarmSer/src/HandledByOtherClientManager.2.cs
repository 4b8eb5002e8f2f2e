namespace Ixdalin.Vms.Client.Services.AlarmServiceImp
{
    using System.Collections.Generic;
    using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;
    using Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService;

    using log4net;
    using Ixdalin.HostApplication.ApiHost;

    /// <summary>
    /// Marks alarms another client changed as Cleared; alarms this client changed itself are passed
    /// on and consume one tracker count each.
    /// </summary>
    internal class HandledByOtherClientManager : AlarmProcessorBase
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(HandledByOtherClientManager));
        private readonly IAlarmTracker alarmTracker;

        #region Constructor(s)

        internal HandledByOtherClientManager(IAlarmProcessor successor, IAlarmTracker alarmTracker, IApplication application)
            : base(successor, application)
        {
            this.alarmTracker = alarmTracker;
        }

        #endregion

        protected override IEnumerable<IAlarmItem> Process(IEnumerable<IAlarmItem> alarms)
        {
            // Copied into a list so the same sequence is walked once and returned; the items
            // themselves are modified in place.
            ICollection<IAlarmItem> alarmCollection = new List<IAlarmItem>(alarms);
            foreach (var alarmItem in alarmCollection)
            {
                if (AlarmIsHandledByOtherClient(alarmItem))
                {
                    // Mutates the shared alarm item, so any other holder of this object also sees
                    // Cleared.
                    alarmItem.State = AlarmState.Cleared;
                }
            }

            AlarmProcessorBase.LogAlarmsOnDebugLevel(alarmCollection, "forwarded by HandledByOtherClientManager");

            return alarmCollection;
        }

        bool AlarmIsHandledByOtherClient(IAlarmItem alarm)
        {
            if (alarm.State == AlarmState.New || alarm.State == AlarmState.Cleared)
            {
                // there is nothing to check for state New or Cleared
                return false;
            }

            // Each matching echo consumes one pending change count, so two requests need two
            // echoes before the alarm counts as handled elsewhere.
            if (this.alarmTracker.InChargeOf(alarm))
            {
                alarmTracker.Remove(alarm);
                return false;
            }

            return true;
        }
    }
}
