/*
 * Receives events, singly or in a batch, and forwards them to whichever receiver is currently set.
 * The lock guards only reading and writing the target. Calls into the target happen after the lock
 * is released, so a slow receiver never blocks SetReceiver or RemoveReceiver. A delivery already
 * in progress can still reach the old target after it is removed.
 */
namespace Ixdalin.Vms.SDK.Internal
{
    using System.Collections.Generic;

    internal class EventReceiverInternal : EventReceiver, IEventReceiverInternal
    {
        private readonly object syncEventReceiver = new object();

        private EventReceiver eventReceiverExternal;

        /// <summary>
        /// The target is read once, so the whole batch goes to the same receiver even if it is
        /// replaced partway through.
        /// </summary>
        public void OnEvent(IEnumerable<EventData> eventDataList)
        {
            IEventReceiver targetReceiver;
            lock (this.syncEventReceiver)
            {
                targetReceiver = this.eventReceiverExternal;
            }

            // When no target is set, the events are dropped without error.
            if (targetReceiver != null)
            {
                foreach (var eventData in eventDataList)
                {
                    targetReceiver.OnEvent(eventData);
                }
            }
        }

        public override void OnEvent(EventData eventData)
        {
            IEventReceiver targetReceiver;
            lock (this.syncEventReceiver)
            {
                targetReceiver = this.eventReceiverExternal;
            }

            if (targetReceiver != null)
            {
                targetReceiver.OnEvent(eventData);
            }
        }

        public void SetReceiver(EventReceiver eventReceiver)
        {
            lock (this.syncEventReceiver)
            {
                this.eventReceiverExternal = eventReceiver;
            }
        }

        public void RemoveReceiver()
        {
            lock (this.syncEventReceiver)
            {
                this.eventReceiverExternal = null;
            }
        }
    }
}
