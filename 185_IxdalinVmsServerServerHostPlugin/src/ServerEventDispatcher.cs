/*
 * Forwards events raised by an event provider to a remote client sink, with a queued dispatcher
 * base class in between. The constructor subscribes to the provider, and each event it raises is
 * handed to Enqueue. The base then hands groups of events to OnItem, which passes them on to the
 * current remote object. When a client registers, LocalRegisterClient sends it the provider's
 * InitialEvents in chunks of 1000. Both paths log errors instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.ActiveDispatcherQueue;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Server.ServerHostPlugins.ServerDispatcherBase;
using Ixdalin.Vms.Shared.Events.EventInterfaces;
using log4net;

namespace Ixdalin.Vms.Server.ServerHostPlugins.ServerEventDispatcher
{
    internal class ServerEventDispatcher : AbstractServerDispatcher<IEvent, IRemotingEventSink>, IServerEventDispatcher
    {
        private IEventProvider eventProvider;
        private ILog logger;

        internal ServerEventDispatcher(int maxSize, IEventProvider eventProvider, IClientSessionMgr clientSessionMgr, IRemoteObjectProvider remoteObjectProvider, int minCount, int maxDelay)
            : base(maxSize, clientSessionMgr, remoteObjectProvider, minCount, maxDelay)
        {
            // A null provider fails here, before the base queue gets any events from it.
            if (eventProvider == null)
            {
                throw new ArgumentNullException("eventProvider", @"Cannot work without IEventProvider");
            }

            logger = LogManager.GetLogger(GetType());
            this.eventProvider = eventProvider;
            
            // Subscribing last means the handler only runs once the logger and provider fields are
            // already set.
            this.eventProvider.Event += new Action<IEvent>(eventProvider_Event);
        }

        private void eventProvider_Event(IEvent eventObj)
        {
            Enqueue(eventObj);
        }

        /// <summary>
        /// The base call runs first, and the remote object is resolved on every batch. With no
        /// remote object, the batch is dropped without logging.
        /// </summary>
        protected override void OnItem(IEnumerable<IEvent> items)
        {
            base.OnItem(items);

            try
            {
                var remObj = GetRemoteObject();
                if (remObj == null)
                {
                    return;
                }

                if (logger.IsDebugEnabled)
                {
                    LogEventItems(items);
                }

                remObj.OnEvent(items);
            }
            catch (Exception ex)
            {
                logger.ErrorFormat("Error while dispatching IEvents:\n{0}", ex);
            }
        }

        protected override void ErrorHandler(ActiveDispatcherQueueException decouplerEx)
        {
            logger.Error("Exception thrown while dispatching: " + decouplerEx);
        }

        /// <summary>
        /// The elapsed time is still logged when SendInitialEvents throws, so registration never
        /// fails because of the initial send.
        /// </summary>
        protected override void LocalRegisterClient(IRemotingEventSink eventSink)
        {
            long startTick = Environment.TickCount;

            logger.Debug("Registering Client for events");
            try
            {
                SendInitialEvents(eventSink);
            }
            catch (Exception ex)
            {
                logger.Error("Exception occurred while dispatching InitialEvents to client:\n" + ex);
            }

            long endTick = Environment.TickCount;
            logger.DebugFormat("Client registered for events  (registration took {0} ms)", endTick - startTick);
        }

        private void SendInitialEvents(IRemotingEventSink eventSink)
        {
            if (eventProvider == null || eventProvider.InitialEvents == null)
            {
                logger.Error("eventProvider or eventProvider.InitialEvents is null!!");
                return;
            }

            // With debug logging on, InitialEvents is enumerated twice, once for logging and once
            // for sending.
            if (logger.IsDebugEnabled)
            {
                LogEventItems(eventProvider.InitialEvents);
                logger.Debug("Sending InitialEvents to client");
            }

            // For example, 2500 initial events go out as 1000 and 1000 from the loop, then the
            // last 500 after it. The list is cleared and reused after each send.
            const int sendCount = 1000;
			var batch = new List<IEvent>(sendCount);
			
			foreach (var item in eventProvider.InitialEvents)
			{
				batch.Add(item);
				if (batch.Count >= sendCount)
				{
					eventSink.OnEvent(batch);
					batch.Clear();
				}
			}
		
            if (batch.Count > 0)
            {
                eventSink.OnEvent(batch);
            }
        }

        protected override string PCPrefix
        {
            get { return "ServerEventDispatcher"; }
        }

        /// <summary>
        /// Explicit interface implementation that only delegates to the base registration.
        /// </summary>
        void IServerEventDispatcher.RegisterClient(IRemotingEventSink eventSink)
        {
            base.RegisterClient(eventSink);
        }

        private void LogEventItems(IEnumerable<IEvent> items)
        {
            // Only events whose ObjectRepositoryMemberName is "RecordingMode" are logged. Events
            // that are not state-change events print a placeholder instead of a new state.
            foreach (var eventObj in items.Where(eventObj => eventObj.ObjectRepositoryMemberName == "RecordingMode"))
            {
                var stateEvent = eventObj as IStateChangedEvent;
                logger.DebugFormat("Sent {0} for {1}: {2}", eventObj.GetType().Name, eventObj.Device.Name, stateEvent != null ? stateEvent.NewState.ToString() : "<no StateEvent>");
            }
        }
    }
}
