using System;
using System.Collections.Generic;

using Ixdalin.ActiveDispatcherQueue;
using Ixdalin.PerformanceMonitoring;
using Ixdalin.PerformanceMonitoring.PerformanceCounter;

using log4net;

namespace Ixdalin.Vms.Server.ServerHostPlugins.ServerDispatcherBase
{
    /// <summary>
    /// Server dispatcher base class template implements
    /// <see cref="MarshalByRefObject"/> which is a base class for objects that communicate
    /// across application domain boundaries by exchanging messages using a proxy.
    /// Dispatcher class has ability to calculate different performance counters.
    /// </summary>
    /// <typeparam name="ItemType">Specifies the type of items held in the queue.</typeparam>
    /// <typeparam name="RemoteObjectType">Base class for objects that communicate across application domain boundaries.</typeparam>
    public abstract class AbstractServerDispatcher<ItemType, RemoteObjectType>
        : MarshalByRefObject, IPerformanceItemUser
    {
        /// <summary>
        /// define the type
        /// to be used for the callback delegate used for RegisterClient
        /// </summary>
        /// <param name="eventSink"></param>
        private delegate void RegisterClientDelegate(RemoteObjectType eventSink);

        /// <summary>
        /// Provides an interface to clientSessionMgr class. Used to register/unregister client.
        /// </summary>
		private IClientSessionMgr clientSessionMgr;
		/// <summary>
		/// Provides an interface to remoteObjectMgr class. Use to receive
		/// dispatcher for particular interface.
		/// </summary>
        private IRemoteObjectProvider remoteObjectMgr;
		/// <summary>
		/// Provides an interface to IActiveDispatcherQueue class with incoming queue.
		/// </summary>
        private IActiveDispatcherQueue<ItemType> incomingQueue;

		/// <summary>
		/// The logger.
		/// </summary>
        private ILog logger;

		/// <summary>
		/// Provides an interface to PerformanceCounter class with performance counter
		/// which characterizes quantity of incoming quee elements.
		/// </summary>
        private IPerformanceCounter pcQueueSize = new DefaultPerformanceCounter();
        /// <summary>
        /// Provides an interface to PerformanceCounter class with performance counter
        /// which characterizes time Events per second processing.
        /// </summary>
		private IPerformanceCounter pcThrougput = new DefaultPerformanceCounter();

        /// <summary>
        /// Local register client.
        /// </summary>
        /// <param name="remoteObject">Remote object.</param>
		protected abstract void LocalRegisterClient(RemoteObjectType remoteObject);

        /// <summary>
        /// Error handler.
        /// </summary>
        /// <param name="decouplerEx">Active Dispatcher Queue exception.</param>
        protected abstract void ErrorHandler(ActiveDispatcherQueueException decouplerEx);

        /// <summary>
        /// Gets peformance counter prefix.
        /// </summary>
        protected abstract string PCPrefix { get; }

        /// <summary>
        /// Contructor requires to pass max queue size to insure correct queue operation.
        /// </summary>
        /// <param name="maxQueueSize">Max queue size.</param>
        /// <param name="clientSessionMgr">Interface to "client session" class.</param>
        /// <param name="remoteObjectProvider">Interface to "remote object" class.</param>
        /// <param name="minCount"></param>
        /// <param name="maxDelay"></param>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="clientSessionMgr"/> is null reference.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="remoteObjectProvider"/> is null reference.
        /// </exception>
		protected AbstractServerDispatcher(
            int maxQueueSize,
            IClientSessionMgr clientSessionMgr,
            IRemoteObjectProvider remoteObjectProvider,
            int minCount,
            int maxDelay)
		{
            // The queue is created and started in the constructor, so both collaborators must be
            // checked before anything else; a null here would only surface later, on a worker
            // thread or a client call.
            if (clientSessionMgr == null)
            {
                throw new ArgumentNullException("clientSessionMgr", "Cannot work without IClientSessionMgr");
            }
            if (remoteObjectProvider == null)
            {
                throw new ArgumentNullException("remoteObjectProvider", "Cannot work without IRemoteObjectProvider");
            }

            this.clientSessionMgr = clientSessionMgr;
		    remoteObjectMgr = remoteObjectProvider;

		    // GetType() names the logger after the concrete subclass, not this base, so each
		    // dispatcher's log lines can be told apart.
		    logger = LogManager.GetLogger(GetType());

		    // OnItem and ErrorHandler are handed to the queue from the constructor, while the
		    // subclass constructor has not yet run; overrides must not depend on fields the
		    // subclass sets. The thread name is built from the item type, so two dispatchers for
		    // the same ItemType share a thread name.
		    incomingQueue = PackagingDispatcherQueue<ItemType>
				.CreateDispatchingFromNamedThread<ItemType>(typeof(ItemType) + "_DispatcherQueue", maxQueueSize,
					OnItem, ErrorHandler, minCount, maxDelay);
			// From here on the worker may call OnItem, even before the subclass constructor
			// finishes.
			incomingQueue.Start();
		}

        /// <summary>
        /// Add item to queue.
        /// </summary>
        /// <param name="item">Item to queue.</param>
        /// <remarks>
        /// This method also increments performance counter value for incoming events.
        /// </remarks>
		protected void Enqueue(ItemType item)
		{
		    // The counter is raised before the item is queued, so the worker's decrement in OnItem
		    // can never run ahead of it and drive the count negative. If Enqueue throws, the
		    // counter stays one too high.
		    pcQueueSize.Increment();
			incomingQueue.Enqueue(item);
		}

        /// <summary>
        /// Registers client to receive event notifications.
        /// </summary>
        /// <param name="remoteObject">Remote object.</param>
        public void RegisterClient(RemoteObjectType remoteObject)
        {
            // Registration with the session manager happens synchronously, so a null argument or
            // failure reaches the remote caller. The subclass hook then runs on a thread-pool
            // thread with no callback, so its exceptions are not seen by the caller, and it may
            // still be running when this method returns.
            clientSessionMgr.RegisterClient(typeof(RemoteObjectType), remoteObject as MarshalByRefObject);
            new RegisterClientDelegate(LocalRegisterClient).BeginInvoke(remoteObject, null, null);
        }

        /// <summary>
        /// Unregister client from receiving event notifications.
        /// </summary>
        /// <param name="remoteObject">Remote object.</param>
        public virtual void UnRegisterClient(RemoteObjectType remoteObject)
        {
            clientSessionMgr.UnRegisterClient(typeof(RemoteObjectType), remoteObject as MarshalByRefObject);
        }

        /// <summary>
        /// Gets remote object.
        /// </summary>
        /// <returns>The remote object.</returns>
        protected RemoteObjectType GetRemoteObject()
        {
			// This returns default(RemoteObjectType) while no client of that type is registered,
			// so callers must expect null.
			return remoteObjectMgr.GetRemoteObject<RemoteObjectType>();
        }

        /// <summary>
        /// This method is called whenever an item arrives in the queue.
        /// </summary>
        /// <param name="item">Data stream with items arrives in the queue</param>
        /// <remarks>
        /// This method also decrements performance counter value for incoming events
        /// and increments so called througput performance counter value.
        /// </remarks>
        protected virtual void OnItem(IEnumerable<ItemType> item)
		{
		    // Each dequeued item lowers the queue-size counter and raises the throughput counter
		    // once; overrides that skip this base call leave the queue-size counter growing.
		    foreach (ItemType stream in item)
            {
				pcQueueSize.Decrement();
				pcThrougput.Increment();
			}
		}

        //-------------------- IPerformanceItemUser implementation ------------------

        IEnumerable<PerformanceItemInfo> IPerformanceItemUser.Counters
		{
			get
			{
                // These names must match the keys read in Initialize; a change to one suffix
                // without the other breaks the lookup.
                var incomingQueueSizeItem = new PerformanceItemInfo(
                    PCPrefix + "_ItemsInQueue",
                    typeof(INumberOfItemsPerformanceCounter));
                var throughputItem = new PerformanceItemInfo(
                    PCPrefix + "_ItemsProcessed",
                    typeof(IProcessedPerSecondPerformanceCounter));

                return new PerformanceItemInfo[2] {
                    incomingQueueSizeItem,
                    throughputItem
                };
			}
		}

        /// <summary>
		/// ImplementsIPerformanceItemUser.Initialize.
		/// </summary>
		/// <param name="itemProvider">
        /// The item provider.
        /// </param>
		void IPerformanceItemUser.Initialize(IPerformanceItemProvider itemProvider)
		{
            // The provider's counters replace the defaults set at field initialisation. The
            // queue-size value is reset from the live queue count, because items may have been
            // enqueued and counted on the default counter before this call.
            pcQueueSize = (IPerformanceCounter)itemProvider[PCPrefix + "_ItemsInQueue"];
            pcQueueSize.Value = incomingQueue.Count;
            pcThrougput = (IPerformanceCounter)itemProvider[PCPrefix + "_ItemsProcessed"];
		}


        //-------------------- MarshalByRefObject implementation ------------------

        /// <summary>
        /// Maintains having single lease. 
        /// </summary>
        /// <remarks>
        /// Null - lease never expires.
        /// </remarks>
        public override object InitializeLifetimeService()
		{
			//Make sure the lifetime is infinity
			return null;
		}
    }
}
