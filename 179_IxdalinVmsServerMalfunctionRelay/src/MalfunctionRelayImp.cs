/*
 * Watches device events and closes a configured malfunction relay when an event matches one of its
 * compound-event mappings or trigger events, while reporting once when that relay itself goes into
 * an error state. InitializeModule subscribes the handler, StartModule loads the relay id and
 * fills the events cache from the first MalfunctionRelayDataObject, and StopModule empties both;
 * the handler does nothing while the id is empty. The error flag lets the system error go out only
 * on entering the error state, not on every repeated error event.
 */
using System;
using System.Threading;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.Events.EventInterfaces;
using ObjectRepository;
using ObjectRepository.Packages.MalfunctionRelay;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Server.MalfunctionRelay
{
    /// <summary>
    /// Implementation of MalfunctionRelayImp.
    /// </summary>
    public class MalfunctionRelayImp : IStartAware
    {
        private readonly IObjectBroker broker;

        private readonly IEventManager eventManager;

        private readonly IEventProvider eventProvider;

        private readonly IMalfunctionRelayEventsCache malfunctionRelayEventsCache;

        /// <summary>
        /// Set once the system error has been sent; cleared on start and as soon as the relay
        /// reports a state other than 3, so the next error is reported again.
        /// </summary>
        private bool malfunctionRelayInErrorState;

        private Guid malfunctionRelayId = Guid.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="MalfunctionRelayImp"/> class.
        /// </summary>
        /// <param name="broker">The broker<see cref="IObjectBroker"/>.</param>
        /// <param name="eventManager">The eventManager<see cref="IEventManager"/>.</param>
        /// <param name="eventProvider">The eventProvider<see cref="IEventProvider"/>.</param>
        /// <param name="malfunctionRelayEventsCache">The malfunctionRelayEventsCache<see cref="IMalfunctionRelayEventsCache"/>.</param>
        public MalfunctionRelayImp(IObjectBroker broker, IEventManager eventManager, IEventProvider eventProvider, IMalfunctionRelayEventsCache malfunctionRelayEventsCache)
        {
            if (broker == null)
            {
                throw new ArgumentNullException(nameof(broker));
            }

            if (eventManager == null)
            {
                throw new ArgumentNullException(nameof(eventManager));
            }

            if (eventProvider == null)
            {
                throw new ArgumentNullException(nameof(eventProvider));
            }

            if (malfunctionRelayEventsCache == null)
            {
                throw new ArgumentNullException(nameof(malfunctionRelayEventsCache));
            }

            this.broker = broker;
            this.eventManager = eventManager;
            this.eventProvider = eventProvider;
            this.malfunctionRelayEventsCache = malfunctionRelayEventsCache;
        }

        /// <summary>
        /// The StartModule.
        /// </summary>
        /// <param name="context">The context<see cref="StartContext"/>.</param>
        public void StartModule(StartContext context)
        {
            var malfunctionRelay = broker[typeof(MalfunctionRelayDataObject)].GetFirst<MalfunctionRelayDataObject>();
            if (malfunctionRelay != null && malfunctionRelay.MalfunctionRelay != null)
            {
                // If the configured relay id does not resolve to a RelayDataObject the id stays
                // empty, and the handler then ignores every event even though the cache is still
                // filled.
                malfunctionRelayId = broker.GetObjectById<RelayDataObject>(malfunctionRelay.MalfunctionRelay.Id)?.Id ?? Guid.Empty;
                foreach (var mapping in malfunctionRelay.CompoundEventMappings)
                {
                    malfunctionRelayEventsCache.AddCompoundEventMapping(mapping);
                }

                foreach (var triggerEvent in malfunctionRelay.TriggerEvents)
                {
                    malfunctionRelayEventsCache.AddTriggerEvent(triggerEvent);
                }
            }

            malfunctionRelayInErrorState = false;
        }

        /// <summary>
        /// The StopModule.
        /// </summary>
        /// <param name="context">The context<see cref="StartContext"/>.</param>
        public void StopModule(StartContext context)
        {
            malfunctionRelayId = Guid.Empty;
            // Clearing here lets a later StartModule refill the cache without duplicate compound
            // keys, which would make Add throw.
            malfunctionRelayEventsCache.InvalidateCaches();
        }

        /// <summary>
        /// The InitializeModule.
        /// </summary>
        public void InitializeModule()
        {
            eventProvider.Event += OnEventProviderEvent;
        }

        /// <summary>
        /// The ShutdownModule.
        /// </summary>
        public void ShutdownModule()
        {
            eventProvider.Event -= OnEventProviderEvent;
        }

        private void OnEventProviderEvent(IEvent obj)
        {
            if (malfunctionRelayId == Guid.Empty)
            {
                return;
            }

            var newState = (obj as IStateChangedEvent)?.NewState;
            // Only state changes of the relay itself are checked for errors; either an Error
            // connection state or an Error relay state counts, and the handler then returns
            // without checking mappings.
            if (obj.Device.Id == malfunctionRelayId && newState != null)
            {
                if ((newState is ConnectionState && (ConnectionState)newState == ConnectionState.Error)
                    || (newState is RelayState && (RelayState)newState == RelayState.Error))
                {
                    if (!malfunctionRelayInErrorState)
                    {
                        eventManager.SendSystemError(Resource.MalfunctionRelayErrorState);
                        malfunctionRelayInErrorState = true;
                    }

                    return;
                }
            }

            // The relay's current state is read from the event manager; when the device is missing
            // or is not an IRelay, the state falls back to 3.
            var relay = eventManager.GetDevice(malfunctionRelayId) as IRelay;
            int state = (int?)relay?.RelayState ?? 3;
            if (state != 3 && malfunctionRelayInErrorState)
            {
                malfunctionRelayInErrorState = false;
            }

            // Mappings are checked only when the state is 0. Compound-state events are matched by
            // device id and state text; all others by type name, event type id and state text,
            // with null when the event carries no state.
            if (state == 0)
            {
                bool isMapping = newState is CompoundEventState ? malfunctionRelayEventsCache.IsCompoundEvent(obj.Device.Id, newState.ToString()) : malfunctionRelayEventsCache.IsTriggerEvent(obj.Device.QualifiedTypeName, obj.EventTypeIdString, (newState != null) ? newState.ToString() : null);
                if (isMapping)
                {
                    // Close runs on a thread-pool thread so the event handler returns without
                    // waiting for the relay.
                    ThreadPool.QueueUserWorkItem(delegate { relay?.Close(); });
                }
            }
        }
    }
}
