/*
 * Forwards event registrations to a remote event manager, but registers its own wrapper object
 * instead of the caller's receiver. Each caller receiver maps to one EventReceiverInternal, which
 * passes events on to it. When a mapping is removed, its wrapper is cut off from the receiver and
 * queued, and the next new receiver reuses it. Every Register overload follows the same steps: get
 * or create the mapping, call the remote side, and drop the mapping again only if it was new and
 * the call failed. The dictionary and the queue are changed only under a lock on the dictionary.
 */
namespace Ixdalin.Vms.SDK.Internal
{
    using System;
    using System.Collections.Generic;
    using Ixdalin.Vms.SDK.ServerApi;

    /// <summary>
    /// Proxy that deserializes received events.
    /// </summary>
    internal class EventManagerProxy : IEventManager
    {
        /// <summary>
        /// The remote event manager.
        /// </summary>
        private readonly IEventManager remoteEventManager;

        /// <summary>
        /// Holds at most one wrapper per caller receiver, as the dictionary defines key equality.
        /// That wrapper is the object the remote side actually holds.
        /// </summary>
        private readonly Dictionary<EventReceiver, EventReceiverInternal> external2Internal =
            new Dictionary<EventReceiver, EventReceiverInternal>();

        /// <summary>
        /// Wrappers whose receiver was removed, waiting to be reused.
        /// </summary>
        private readonly Queue<EventReceiverInternal> unusedInternalReceivers = new Queue<EventReceiverInternal>();

        /// <summary>
        /// Initializes a new instance of the <see cref="EventManagerProxy"/> class.
        /// </summary>
        /// <param name="remoteEventManager">
        /// The remote event manager.
        /// </param>
        internal EventManagerProxy(IEventManager remoteEventManager)
        {
            // Fails at construction, so the remote calls below never see a null manager.
            if (remoteEventManager == null)
            {
                throw new ArgumentNullException("remoteEventManager");
            }

            this.remoteEventManager = remoteEventManager;
        }

        #region Implementation of IEventManager

        /// <summary>
        /// Registers an event receiver for event notifications.
        /// </summary>
        /// <param name="eventReceiver">
        /// The event receiver.
        /// </param>
        /// <param name="eventType">
        /// ID of the event type.
        /// </param>
        /// <returns>
        /// True, if the registration was successful; false otherwise.
        /// </returns>
        public bool Register(EventReceiver eventReceiver, string eventType)
        {
            bool created;
            // created is true only when this call added the mapping. A receiver registered for
            // several event types reuses the same wrapper.
            var internalReceiver = CreateOrGetExternalReceiver(eventReceiver, out created);

            var result = this.remoteEventManager.Register(internalReceiver, eventType);
            if (!result)
            {
                // Only a mapping created just now is rolled back. A failed extra registration
                // therefore keeps the wrapper that earlier successful registrations still use.
                if (created)
                {
                    RemoveExternalReceiver(eventReceiver);
                }
            }

            return result;
        }

        /// <summary>
        /// Registers an event receiver to receive notifications for all events of a certain device.
        /// </summary>
        /// <param name="eventReceiver">
        /// The event receiver.
        /// </param>
        /// <param name="device">
        /// The device.
        /// </param>
        /// <returns>
        /// True, if the registration was successful; false otherwise.
        /// </returns>
        public bool Register(EventReceiver eventReceiver, Device device)
        {
            bool created;
            var internalReceiver = CreateOrGetExternalReceiver(eventReceiver, out created);

            // Same create, call and roll back steps as the event-type overload, using a device
            // instead.
            var result = this.remoteEventManager.Register(internalReceiver, device);
            if (!result)
            {
                if (created)
                {
                    RemoveExternalReceiver(eventReceiver);
                }
            }

            return result;
        }

        /// <summary>
        /// Registers an event receiver to receive notifications for ALL events.
        /// </summary>
        /// <param name="eventReceiver">
        /// The event receiver.
        /// </param>
        /// <returns>
        /// True, if the registration was successful; false otherwise.
        /// </returns>
        public bool Register(EventReceiver eventReceiver)
        {
            bool created;
            var internalReceiver = CreateOrGetExternalReceiver(eventReceiver, out created);

            // Same steps, for all events.
            var result = this.remoteEventManager.Register(internalReceiver);
            if (!result)
            {
                if (created)
                {
                    RemoveExternalReceiver(eventReceiver);
                }
            }

            return result;
        }

        /// <summary>
        /// Unregisters an event receiver.
        /// </summary>
        /// <param name="eventReceiver">
        /// The event receiver.
        /// </param>
        /// <returns>
        /// True, if the unregistration was successful; false otherwise.
        /// </returns>
        public bool Unregister(EventReceiver eventReceiver)
        {
            bool created;
            // An unknown receiver still gets a brand-new wrapper here. The condition below removes
            // it again, so unregistering never leaves the dictionary larger than before.
            var internalReceiver = this.CreateOrGetExternalReceiver(eventReceiver, out created);

            var result = this.remoteEventManager.Unregister(internalReceiver);

            // Why should we clean up external receivers that are currently not registered? So:
            // register -> does not work -> unregister -> does not work -> external receiver is cleaned up :-D
            if (result || created)
            {
                // On success the wrapper is cut off from the receiver and queued, so events still
                // delivered to it are dropped.
                this.RemoveExternalReceiver(eventReceiver);
            }

            return result;
        }

        /// <summary>
        /// Retrieves a list of all possible event type IDs that can be passed to the Register(EventReceiver, string) method.
        /// </summary>
        /// <returns>
        /// An array of all possible type IDs.
        /// </returns>
        public IEnumerable<string> GetAllEventTypes()
        {
            // Passed straight to the remote manager without change.
            return this.remoteEventManager.GetAllEventTypes();
        }

        /// <summary>
        /// Gets all event types for a certain device.
        /// </summary>
        /// <param name="device">
        /// The device.
        /// </param>
        /// <returns>
        /// A list of IDs of event types.
        /// </returns>
        public IEnumerable<string> GetEventTypes(Device device)
        {
            return this.remoteEventManager.GetEventTypes(device);
        }

        /// <summary>
        /// Gets all initial events from the server.
        /// </summary>
        /// <returns>
        /// The <see cref="IEnumerable{EventData}"/>.
        /// </returns>
        public IEnumerable<EventData> GetInitialEvents()
        {
            var result = new List<EventData>();
            // If the remote manager does not implement ICurrentStateProvider, an empty list is
            // returned.
            var currentStateProvider = this.remoteEventManager as ICurrentStateProvider;
            if (currentStateProvider != null)
            {
                var initialEventsResult = currentStateProvider.GetInitialEventsFirst();
                result.AddRange(initialEventsResult.InitialEvents);
                // Results come in pages: the first call, then one next call per token until the
                // operation is finished. For example, three pages mean one first call and two next
                // calls, all added in order.
                while (!initialEventsResult.IsOperationFinished)
                {
                    initialEventsResult = currentStateProvider.GetInitialEventsNext(initialEventsResult.OperationToken);
                    result.AddRange(initialEventsResult.InitialEvents);
                }
            }

            return result;
        }

        #endregion

        private void RemoveExternalReceiver(EventReceiver eventReceiver)
        {
            lock (this.external2Internal)
            {
                // Does nothing for a receiver with no mapping, so calling this twice is harmless.
                if (this.external2Internal.ContainsKey(eventReceiver))
                {
                    // Clearing the wrapper's target inside the lock means any event that reaches
                    // it later goes nowhere instead of to the removed receiver.
                    this.unusedInternalReceivers.Enqueue(this.external2Internal[eventReceiver]);
                    this.external2Internal[eventReceiver].RemoveReceiver();
                    this.external2Internal.Remove(eventReceiver);
                }
            }
        }

        private EventReceiver CreateOrGetExternalReceiver(EventReceiver eventReceiver, out bool created)
        {
            created = false;
            lock (this.external2Internal)
            {
                if (!this.external2Internal.ContainsKey(eventReceiver))
                {
                    EventReceiverInternal internalReceiver;
                    // A queued wrapper is reused before a new one is made, so the number of
                    // wrappers never exceeds the most receivers mapped at once.
                    if (this.unusedInternalReceivers.Count == 0)
                    {
                        internalReceiver = new EventReceiverInternal();
                    }
                    else
                    {
                        internalReceiver = this.unusedInternalReceivers.Dequeue();
                    }

                    internalReceiver.SetReceiver(eventReceiver);
                    this.external2Internal[eventReceiver] = internalReceiver;
                    created = true;
                }

                // Returns the wrapper that is now mapped, whether it was just created or already
                // there. Callers pass it to the remote side.
                return this.external2Internal[eventReceiver];
            }
        }
    }
}
