using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Text;

namespace Ixdalin.Vms.Server.ServerHostPlugins.ServerDispatcherBase
{
    using global::Belikov.GenuineChannels;
    using global::Belikov.GenuineChannels.BroadcastEngine;
    using global::Belikov.GenuineChannels.TransportContext;

    using log4net;

    /// <summary>
    /// This class implements the behavior of the remote object maneger.
    /// </summary>
    internal class RemoteObjectMgr : IRemoteObjectMgr, IRemoteObjectProvider
    {
        /// <summary>
        /// hard coded timeout value
        /// </summary>
        private int timeoutSeconds = 10;

        /// <summary>
        /// hard coded retry count
        /// </summary>
        private int maxRetries = 4;

        /// <summary>
        /// hard coded flag to enable (true) or disable the  ReceiverRemoved handler
        /// </summary>
        private bool enableReceiverRemovedHandler = true;

        /// <summary>
        /// flag indicating the broadcast call finished handler should do something
        /// </summary>
        private bool enableBroadcastCallFinishedHandler = false;

        /// <summary>
        /// class internal log
        /// </summary>
        private ILog logger = LogManager.GetLogger(typeof(RemoteObjectMgr));

        /// <summary>
        /// the broadcast dispatchers created based on the protocol reference's type
        /// </summary>
        private Dictionary<Type, Dispatcher> dispatchers;


        /// <summary>
        /// CTOR
        /// </summary>
        public RemoteObjectMgr()
        {
            dispatchers = new Dictionary<Type, Dispatcher>();
        }

        /// <summary>
        /// Sets the timeout time
        /// </summary>
        /// <remarks>Currently hard coded</remarks>
        internal int TimeoutSeconds
        {
            set
            {
                timeoutSeconds = value;
            }
        }

        /// <summary>
        /// Sets the maximum dispatch retries
        /// </summary>
        /// <remarks>Currently hard coded</remarks>
        internal int MaxRetries
        {
            set
            {
                maxRetries = value;
            }
        }

        /// <summary>
        /// Sets a flag indicating the broadcast call finished handler should do something
        /// </summary>
        /// <remarks>Currently hard coded</remarks>
        internal bool EnableBroadcastCallFinishedHandler
        {
            set
            {
                enableBroadcastCallFinishedHandler = value;
            }
        }

        /// <summary>
        /// Sets a flag indicating the ReceiverRemoved handler should do something
        /// </summary>
        /// <remarks>Currently hard coded</remarks>
        internal bool EnableReceiverRemovedHandler
        {
            set
            {
                enableReceiverRemovedHandler = value;
            }
        }


        /// <summary>
        /// Add the receiver to impress the callback towards server,<BR/>
        /// </summary>
        /// <param name="client">Remote object</param>
        void IRemoteObjectMgr.Add(IClient client)
        {
            // One broadcast dispatcher is kept per interface type and created on the first
            // registration for it. Writes to the dictionary are locked against readers, and callers
            // such as ClientSessionMgr still serialise Add and Remove.
            if (!dispatchers.ContainsKey(client.InterfaceType))
            {
                Dispatcher newDispatcher = new Dispatcher(client.InterfaceType);

                // the maximum time, in seconds, allowed for the function calling
                // Dispatcher.BeginInvoke to block.
                newDispatcher.ReceiveResultsTimeOut = TimeSpan.FromSeconds(timeoutSeconds);

                // set asynchronous invocation from server to client
                if (enableBroadcastCallFinishedHandler)
                {
                    newDispatcher.BroadcastCallFinishedHandler = BroadcastCallFinishedHandler;
                }
                else
                {
                    // the default handler does nothing
                    // which is equivalent to set BroadcastCallFinishedHandler = null;
                    newDispatcher.BroadcastCallFinishedHandler = newDispatcher.AsyncEventStub;
                }

                newDispatcher.CallIsAsync = true;

                // set re-try
                newDispatcher.MaximumNumberOfConsecutiveFailsToExcludeReceiverAutomatically = maxRetries;

                // set receiver removed
                if (enableReceiverRemovedHandler)
                {
                    newDispatcher.BroadcastReceiverHasBeenExcluded += broadcastReceiverHasBeenExcluded;
                }

                lock (dispatchers)
                {
                    dispatchers.Add(client.InterfaceType, newDispatcher);
                }
            }
            // invoke dispatcher
            dispatchers[client.InterfaceType].Add(client.RemoteObject);
        }


        /// <summary>
        /// callback for BroadcastReceiverHasBeenExcluded
        /// </summary>
        /// <param name="marshalByRefObject">marshalByRefObject object for ReceiverInfo</param>
        /// <param name="receiverInfo">receiverInfo object for receiver that has failed</param>
        private void broadcastReceiverHasBeenExcluded(MarshalByRefObject marshalByRefObject, ReceiverInfo receiverInfo)
        {
            logger.InfoFormat(
                "Receiver '{0}' with ip address '{1}' removed from list after {2} failures, remote sink type '{3}'!",
                receiverInfo.MbrUri, 
                GetIpAddressOfRemote(marshalByRefObject),
                receiverInfo.NumberOfFails, 
                marshalByRefObject != null ? marshalByRefObject.GetType().ToString() : "UNKNOWN");

            // The error event is only raised when the failed object is known, since the event args
            // need its type and reject null.
            if (marshalByRefObject != null && RemoteObjectErrorHandler != null)
            {
                // call event
                RemoteObjectErrorHandler(
                    this,
                    new RemoteObjectErrorHandlerEventArgs(marshalByRefObject.GetType()));
            }
        }

        /// <summary>
        /// Remove a receiver
        /// </summary>
        /// <param name="client">Remote object</param>
        void IRemoteObjectMgr.Remove(IClient client)
        {
            if (!dispatchers.ContainsKey(client.InterfaceType))
            {
                return;
            }

            Dispatcher dispatcher = dispatchers[client.InterfaceType];
            dispatcher.Remove(client.RemoteObject);
            // When the last receiver leaves, the dispatcher is dropped. A later Add then builds a
            // new one with the current settings, and GetRemoteObject returns default until then.
            if (dispatcher.RecipientsSubscribed <= 0)
            {
                lock (dispatchers)
                {
                    dispatchers.Remove(client.InterfaceType);
                }
            }
        }

        /// <summary>
        /// Get a remote object reference
        /// </summary>
        /// <typeparam name="T">The remote interface class</typeparam>
        /// <returns>The remote object</returns>
        T IRemoteObjectProvider.GetRemoteObject<T>()
        {
            lock (dispatchers)
            {
                if (dispatchers.ContainsKey(typeof(T)))
                {
                    if (logger.IsDebugEnabled)
                    {
                        logger.DebugFormat("Returning dispatcher for type {0} containing {1} receivers", typeof(T), CountConnectedRemoteObjects(typeof(T)));
                    }
                    // The returned proxy broadcasts each call to all receivers currently subscribed
                    // for T.
                    return (T)dispatchers[typeof(T)].TransparentProxy;
                }
                return default(T);
            }
        }


        /// <summary>
        /// Fires when a receiver is removed by Broadcast Engine.
        /// </summary>
        /// <remarks>The reason for that type of event can be
        ///    1. dispatcher hasn't received a explicit ack from the server on receive
        /// failed more than the 'MaximumNumberOfConsecutiveFailsToExcludeReceiverAutomatically'.
        ///    2. a client consumes less than the messages arrives in a certain period of time last.
        ///  'MinimumInvocationsPerMinute' specifies a value representing the invocation speed in
        /// terms of number of invocations (requests) per minute. If a receiver consumes
        /// RPC with the 'MinimumInvocationsPerMinute' RPC per minute, the receiver will
        /// excluded before Dispatcher is being destroyed.</remarks>
        public event EventHandler<RemoteObjectErrorHandlerEventArgs> RemoteObjectErrorHandler;


        /// <summary>
        /// to indicate the number of client
        /// connected to this server.
        /// </summary>
        /// <param name="t">interface type</param>
        /// <returns>number of client connections for the given interface type</returns>
        internal int CountConnectedRemoteObjects(Type t)
        {
            if (!dispatchers.ContainsKey(t))
            {
                return 0;
            }

            return dispatchers[t].RecipientsSubscribed;
        }


        /// <summary>
        ///  1. Called when the result for a given method in the target object's type is returned by all subscribed receivers.<BR />
        /// 2. The broadcast engine raises this event when the call is fully served 
        /// </summary>
        /// <param name="dispatcher">ref Broadcast.Dispatcher</param>
        /// <param name="message">the relative call message</param>
        /// <param name="resultCollector">collection of results</param>
        private void BroadcastCallFinishedHandler(Dispatcher dispatcher, IMessage message, ResultCollector resultCollector)
        {
            // The collector is locked while its failures are walked, so the engine cannot change
            // it during the loop. A failure entry is either an exception or a return message
            // carrying one.
            lock (resultCollector)
            {
                foreach (DictionaryEntry de in resultCollector.Failed)
                {
                    Exception exception;

                    if (de.Value is Exception)
                    {
                        exception = (Exception)de.Value;
                    }
                    else
                    {
                        exception = ((IMethodReturnMessage)de.Value).Exception;
                    }

                    string receiverUri = string.Empty;
                    if (de.Key != null)
                    {
                        receiverUri = (string)de.Key;
                    }

                    var logFormatBuilder = new StringBuilder();
                    // The text is built with the URI and exception already inserted and then
                    // passed as a format string. Braces in either one would make ErrorFormat fail
                    // or misformat.
                    logFormatBuilder.AppendFormat("\nReceiver with URI '{0}' didn't receive a message due to an exception\n{1}.", receiverUri, exception);
                    logger.ErrorFormat(logFormatBuilder.ToString());
                }
            }
        }

        private static string GetIpAddressOfRemote(MarshalByRefObject failedObject)
        {
            // This placeholder is logged when the object is null or the channel has no physical
            // address for it.
            string ipAddress = "IP unknown";
            if (failedObject != null)
            {
                HostInformation h = GenuineUtility.FetchHostInformationFromMbr(failedObject);
                if (h != null && h.PhysicalAddress != null)
                {
                    ipAddress = h.PhysicalAddress.ToString();
                }
            }
            return ipAddress;
        }
    }
}
