namespace Ixdalin.Vms.Client.Services.AlarmServiceImp
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixdalin.ActiveDispatcherQueue;
    using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;

    /// <summary>
    /// Merges every queued batch into one list per Fire, so the callback receives all alarms
    /// pending at that moment as a single sequence.
    /// </summary>
    internal class AlarmsActiveDispatcherQueue : ActiveDispatcherQueue<IEnumerable<IAlarmItem>>
    {
        private readonly Action<IEnumerable<IAlarmItem>> clientCallback;

        public AlarmsActiveDispatcherQueue(string threadName, int maxSize, Action<IEnumerable<IAlarmItem>> clientCallback, ErrorDelegate errorHandler)
            : base(threadName, maxSize, alarms => { }, errorHandler, new DefaultSynchronizeInvoke())
        {
            this.clientCallback = clientCallback;
        }

        protected override void Fire()
        {
            var alarms = new List<IAlarmItem>();

            lock (this.queue.SyncRoot)
            {
                alarms.AddRange(this.queue.SelectMany(elt => elt));
                // Cleared under the lock so a batch enqueued concurrently is either in this drain
                // or left for the next one, never lost or sent twice.
                this.queue.Clear();

                // from queue class
                // intentionally release the lock before executing callbacks. If callbacks need to 
                // synchronize with something, we want to ensure that there is no deadlock potential 
                // between the queue lock and the client's lock.
                if (!this.running)
                    return;
            }

            // Invoked outside the lock, per the comment above; moving it inside reintroduces the
            // deadlock risk.
            this.clientCallback(alarms);
        }

    }
}
