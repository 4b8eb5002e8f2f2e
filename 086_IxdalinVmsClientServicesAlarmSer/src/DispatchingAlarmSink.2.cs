namespace Ixdalin.Vms.Client.Services.AlarmServiceImp
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixdalin.ActiveDispatcherQueue;
    using Ixdalin.HostApplication.ApiHost;
    using Ixdalin.Vms.Client.Services.AlarmService;
    using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;

    using log4net;

    /// <summary>
    /// Accepts remote alarm batches and queues them so the caller returns without waiting for
    /// processing; a dedicated thread drains the queue into the client processor.
    /// </summary>
    internal class DispatchingAlarmSink : IRemotingAlarmSinkOpCl
    {
        #region Fields

        [NonSerialized] 
        private readonly IApplication application;
        [NonSerialized] 
        private readonly ILog logger = LogManager.GetLogger(typeof(DispatchingAlarmSink));
        [NonSerialized] 
        private readonly AlarmsActiveDispatcherQueue incomingQueue;

        DateTime lastLoggedOverflow;

        #endregion

        public DispatchingAlarmSink(int maxQueueSize, IAlarmProcessor client, IApplication application, IAlarmsObsolete alarmsObsolete)
        {
            this.application = application;
            alarmsObsolete.AlarmsObsolete += this.OnAlarmsObsolete;

            this.incomingQueue = new AlarmsActiveDispatcherQueue("DispatchingAlarmSinkQueue", maxQueueSize, alarms => client.OnAlarm(alarms), ErrorHandler);
            // Queue is started in the constructor, so alarms can be delivered to the client as
            // soon as the sink exists.
            this.incomingQueue.Start();
        }

        private void OnAlarmsObsolete(Guid serverId)
        {
            // Drops only queued batches whose alarms all come from that server; a mixed batch
            // stays whole.
            this.incomingQueue.RemoveIf(item => item.All(alarm => alarm.Id.ServerId == serverId));
        }

        void ErrorHandler(ActiveDispatcherQueueException dispatcherQueueEx)
        {
            if (dispatcherQueueEx is ActiveDispatcherQueueOverflowException)
            {
                // Overflows inside five minutes of the previous one are swallowed, so the operator
                // is not flooded with repeated errors.
                if(this.DoLogOverflow())
                {
                    LogManager.GetLogger(typeof(DispatchingAlarmSink)).Fatal("Incoming alarms queue overflow exception", dispatcherQueueEx);
                    // Also pass on the overflow exception: operator must be informed so that client shall be restarted within a maintenance window.
                    throw dispatcherQueueEx;
                }
            }
            else
            {
                LogManager.GetLogger(typeof(DispatchingAlarmSink)).Fatal("Exception while dispatching alarm from incoming queue", dispatcherQueueEx);

                // fatal error: pass on to central error handling. 
                // Central handler will give operator the option to continue or exit.
                throw dispatcherQueueEx;
            }
        }


        /// <summary>
        /// Returns true on the first overflow and then only after five quiet minutes. The timestamp
        /// updates on every call, so overflows recurring every 4 minutes log once and then never
        /// again.
        /// </summary>
        private bool DoLogOverflow()
        {
            var doLogging = false;

            if (this.lastLoggedOverflow == default(DateTime))
            {
                doLogging = true;
            }
            else
            {
                if ((DateTime.UtcNow - this.lastLoggedOverflow).TotalMinutes >= 5)
                    doLogging = true;
            }

            this.lastLoggedOverflow = DateTime.UtcNow;

            return doLogging;
        }


        public void OnAlarm(IEnumerable<IAlarmItem> alarms)
        {
            // Don't waste time logging the alarm objects. done by procedures later on and debug switch controlled.

            this.logger.DebugFormat(string.Format( "Received package containing {0} alarms", alarms.Count()));
            try
            {
                AlarmProcessorBase.LogAlarmsOnDebugLevel(alarms, "enqueued by DispatchingAlarmSink");

                // Enqueue failures, including overflow raised by the queue, are logged and
                // rethrown to the remote caller.
                this.incomingQueue.Enqueue(alarms);
            }
            catch (Exception ex)
            {
                this.logger.ErrorFormat("Exception on queueing alarm {0}", ex);
                throw;
            }
        }
    }
}
