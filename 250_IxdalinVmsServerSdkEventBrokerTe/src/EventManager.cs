/*
 * Exposes a remotable IEventManager that multiplexes many client receivers onto a single
 * EventDispatcher registered once with the wrapped event manager. Each Register overload lazily
 * creates and subscribes the dispatcher, then adds a ClientConnection carrying that overload's
 * filter. Unregister removes the receiver and drops the upstream subscription once no connections
 * remain. The query methods pass straight through, and one lock guards the dispatcher reference
 * and the subscription flag.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Vms.SDK;

namespace Ixdalin.Vms.ServerSdkEventBroker.TestApplication
{
    internal class EventManager : MarshalByRefObject, IEventManager
    {
        private readonly IEventManager eventManager;
        private EventDispatcher eventDispatcher;
        /// <summary>
        /// True only while eventDispatcher is registered with the wrapped manager; it is always
        /// reset together with nulling eventDispatcher.
        /// </summary>
        private bool subscribedToEvents;
        private readonly object syncEventDispatcher = new object();

        public EventManager(IEventManager eventManager)
        {
            this.eventManager = eventManager;
        }

        public void UnregisterAll()
        {
            lock (syncEventDispatcher)
            {
                if (eventDispatcher != null)
                {
                    eventDispatcher.ClearClientConnections();
                    eventManager.Unregister(eventDispatcher);

                    eventDispatcher = null;
                    subscribedToEvents = false;
                }
            }
        }

        public bool Register(EventReceiver eventReceiver, string eventType)
        {
            lock (syncEventDispatcher)
            {
                // On failure the receiver is not added, but the dispatcher created in
                // RegisterDispatcher is kept for the next attempt.
                if (!RegisterDispatcher())
                {
                    return false;
                }
                eventDispatcher.AddExternalEventReceiver(new ClientConnection(eventReceiver, eventType));
            }
            return true;
        }

        public bool Register(EventReceiver eventReceiver, Device device)
        {
            lock (syncEventDispatcher)
            {
                if (!RegisterDispatcher())
                {
                    return false;
                }
                eventDispatcher.AddExternalEventReceiver(new ClientConnection(eventReceiver, device));
            }
            return true;
        }

        public bool Register(EventReceiver eventReceiver, IEnumerable<Device> devices)
        {
            lock (syncEventDispatcher)
            {
                if (!RegisterDispatcher())
                {
                    return false;
                }
                eventDispatcher.AddExternalEventReceiver(new ClientConnection(eventReceiver, devices));
            }
            return true;
        }

        public bool Register(EventReceiver eventReceiver)
        {
            lock (syncEventDispatcher)
            {
                if (!RegisterDispatcher())
                {
                    return false;
                }
                eventDispatcher.AddExternalEventReceiver(new ClientConnection(eventReceiver));
            }
            return true;
        }

        public bool Unregister(EventReceiver eventReceiver)
        {
            lock (syncEventDispatcher)
            {
                // RemoveExternalEventReceiver returns true when no connections are left; only then
                // is the upstream subscription dropped, so a later Register builds a fresh
                // dispatcher.
                if (eventDispatcher != null && eventDispatcher.RemoveExternalEventReceiver(eventReceiver))
                {
                    eventManager.Unregister(eventDispatcher);

                    eventDispatcher = null;
                    subscribedToEvents = false;
                }
            }

            // Always true, whether or not the receiver was registered.
            return true;
        }

        public IEnumerable<string> GetAllEventTypes()
        {
            return eventManager.GetAllEventTypes();
        }

        public IEnumerable<string> GetEventTypes(Device device)
        {
            return eventManager.GetEventTypes(device);
        }

        public IEnumerable<EventData> GetInitialEvents()
        {
            return eventManager.GetInitialEvents();
        }

        private bool RegisterDispatcher()
        {
            // Monitor locks are re-entrant for the same thread, so taking this lock again inside
            // the Register methods does not deadlock.
            lock (syncEventDispatcher)
            {
                if (eventDispatcher == null)
                {
                    eventDispatcher = new EventDispatcher();
                }

                if (!subscribedToEvents)
                {
                    // Registration is retried on each call while the flag is false, so a rejected
                    // subscription can still succeed on a later Register.
                    subscribedToEvents = eventManager.Register(eventDispatcher);
                }

                if (!subscribedToEvents)
                {
                    // The failure is only logged here; callers learn of it through the false
                    // return value.
                    Console.WriteLine("Warning: Registering event receiver failed because the GARTEVO server has already too many event receivers subscribed!");
                }
                return subscribedToEvents;
            }
        }
    }
}
