/*
 * Forms one link in a chain of alarm processors. OnAlarm returns early while the application is
 * stopping, times the subclass's Process step, and hands its result to the successor. The result
 * is handed on only when it is non-null and holds at least one alarm. Subclasses decide what is
 * forwarded, and a null successor makes a processor the end of the chain. LogAlarmsOnDebugLevel is
 * a static helper that subclasses call to list the alarms they pass on.
 */
using System;
using System.Collections.Generic;
using Ixdalin.HostApplication.Api.Application;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;
using log4net;

namespace Ixdalin.Vms.Client.Services.AlarmServiceImp
{
    /// <summary>
    /// A base class for alarm processors which knows of a successor,
    /// that receives the processed alarms.
    /// Filters out empty collections during alarm processing for later convenience.
    /// </summary>
    internal abstract class AlarmProcessorBase : IAlarmProcessor
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(AlarmProcessorBase));

        private readonly IAlarmProcessor successor;
        private readonly IApplication application;

        protected AlarmProcessorBase(IAlarmProcessor successor, IApplication application)
        {
            this.successor = successor;
            this.application = application;
        }

        void IAlarmProcessor.OnAlarm(IEnumerable<IAlarmItem> alarms)
        {
            if (application.IsApplicationStopping())
                return;

            // TickCount is in milliseconds, so the logged duration is end minus start in ms.
            var start = Environment.TickCount;
            var forwardAlarms = Process(alarms);
            var end = Environment.TickCount;

            if (Logger.IsDebugEnabled)
                Logger.DebugFormat("AlarmProcessor '{0}' took {1}ms", this, end - start);

            // Probing only the first element avoids counting the whole sequence, and an empty or
            // null result stops the chain at this processor.
            if (forwardAlarms != null && forwardAlarms.GetEnumerator().MoveNext()) 
            {
                Forward(forwardAlarms);
            }
        }

        /// <summary>
        /// A processor built with a null successor is the last one in the chain, so forwarded
        /// alarms go nowhere.
        /// </summary>
        private void Forward(IEnumerable<IAlarmItem> alarms)
        {
            if (successor != null)
                successor.OnAlarm(alarms);
        }

        /// <summary>
        /// Gets overloaded by a descending class in order to implement an individual alarm processing.
        /// </summary>
        protected abstract IEnumerable<IAlarmItem> Process(IEnumerable<IAlarmItem> alarm);



        public static void LogAlarmsOnDebugLevel(IEnumerable<IAlarmItem> alarmsToForward, string explainingText)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("Alarms {0}:", explainingText);
                // The counter starts at 1, so the first logged alarm is numbered 1.
                int alarmCounter = 0;
                foreach (var alarm in alarmsToForward)
                {
                    Logger.DebugFormat("   {0}, Time: {1}, state: {2}, title: {3}, id: {4}", ++alarmCounter, alarm.TriggeringEventTimeUtc, alarm.State, alarm.Descriptor.Title, alarm.Id);
                }
            }
        }
    }
}
