/*
 * Sets up and manages GenuineChannels TCP remoting for a process: a client channel for calls out,
 * an optional server channel for incoming calls, and proxies to remote services fetched through a
 * per-host bouncer object. Initialize reads configuration first, and the host URI it stores feeds
 * the port and address helpers and the client channel settings. Once the client channel exists,
 * every global GenuineChannels event flows into ProcessChannelEvent. That method sorts events by
 * whether they come from the central server, keeps the connection-lost flags under one lock, and
 * fans them out to three subscriber events. In local mode no channels are built and all publishing
 * and lookups go through LocalServiceProvider.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Threading;

using log4net;

using Ixdalin.Configuration;
using Ixdalin.Utilities;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.SDK;

using Belikov.GenuineChannels;
using Belikov.GenuineChannels.Connection;
using Belikov.GenuineChannels.DotNetRemotingLayer;
using Belikov.GenuineChannels.GenuineTcp;
using Belikov.GenuineChannels.Logbook;
using Belikov.GenuineChannels.Parameters;
using Belikov.GenuineChannels.Security;
using Belikov.GenuineChannels.TransportContext;
using Belikov.GenuineChannels.Utilities;

namespace Ixdalin.Vms.Shared.Infrastructure.Remoting
{
    /// <summary>
    ///  Default remotingservice.
    /// </summary>
    internal class RemotingServiceDefaultBehavior : IRemotingServiceBehavior
    {
        #region Constants & Enums

        /// <summary>
        /// Milliseconds ProcessChannelEvent waits after a central-server reconnection starts before
        /// declaring the connection lost.
        /// </summary>
        private const int ConnectionReestablishingTimeout = 2000;

        #endregion

        #region Variables

        /// <summary>
        /// Cached port parsed from the configured host URI; 0 means not yet computed. Being static,
        /// the first value computed is shared by every instance.
        /// </summary>
        private static int defaultPort = 0;
        /// <summary>
        /// Overwritten by Initialize from configuration, and used as the channel invocation timeout
        /// and as the base for reconnection timing.
        /// </summary>
        private int invokeTimeout = 300000;
        /// <summary>
        /// Static cache of bouncer proxies keyed by host URI with trailing slash; entries are never
        /// removed here, so one proxy per host lives for the process lifetime.
        /// </summary>
        private static readonly IDictionary<string, IServiceBouncerService> bouncers = new Dictionary<string, IServiceBouncerService>(); 

        /// <summary>
        /// Set once by CreateClientChannel; ReduceInvokeTimeout, SetRemotingTimeouts,
        /// CloseConnection and ReleaseAllConnections use it when present.
        /// </summary>
        private GenuineTcpChannel clientChannel;
        /// <summary>
        /// Rebuilt by each CreateServerChannel call and cleared by DeleteServerChannel.
        /// </summary>
        private GenuineTcpChannel serverChannel;
        /// <summary>
        /// Holds a reference to every object that PublishObject registered; nothing in this class
        /// reads it back.
        /// </summary>
        private ArrayList registeredServers = new ArrayList();
        private ILog logger;
        private string remoteHostUri;
        /// <summary>
        /// True from the first central-server failure event until a ConnectionOpened arrives from
        /// the central server; guarded by lockKey in ProcessChannelEvent.
        /// </summary>
        private bool isConnectionLost;
        private int centralServerPort;
        /// <summary>
        /// URI of the central server's HostInformation, captured from a ConnectionOpened event
        /// whose sender port is the central server port; later events are matched against it.
        /// </summary>
        private string centralServerHostInformationUri;
        /// <summary>
        /// Default only; Initialize replaces it from configuration before any channel is built.
        /// </summary>
        private int maxContentSize = 20000000; //max content size in byte
        /// <summary>
        /// Monitor used by ProcessChannelEvent both to serialize event handling and as the object
        /// of its timed Wait.
        /// </summary>
        private object lockKey = new object();
        /// <summary>
        /// Set before any channel work, so CreateClientChannel builds and registers at most one
        /// client channel per instance, even in local mode.
        /// </summary>
        private bool clientChannelCreated;
        /// <summary>
        /// Set by a central ConnectionOpened during the reconnection wait, so the waiting event
        /// thread can see that the loss was cancelled.
        /// </summary>
        private bool connectionLossCanceled;
        /// <summary>
        /// While true, ProcessChannelEvent drops every event except ConnectionClosed and
        /// ConnectionOpened.
        /// </summary>
        private bool connectionLossDetected;

        /// this eventhandler is caused, when the connection to the central is lost 
        private ServerConnectionLostHandler serverConnectionLostHandler;
        /// ///  this eventhandler is caused, when we get any other remoting Event
        private RemotingGlobalEventHandler remotingGlobalEventHandler;
        /// this eventhandler is caused for server context events
        private RemotingGlobalEventHandler remotingServerEventHandler;

        #endregion

        #region Constructor

        public RemotingServiceDefaultBehavior()
        {
        }

        #endregion

        #region Destructor

        /// <summary>
        /// Finalizer: releases connections in the same way as an explicit ReleaseAllConnections
        /// call.
        /// </summary>
        ~RemotingServiceDefaultBehavior()
        {
            ReleaseAllConnections();
        }

        #endregion

        /// <summary>
        /// Must run before RemoteHostUri, CentralServerPort or any channel creation, because the
        /// port helpers parse the remoteHostUri field this method sets.
        /// </summary>
        public void Initialize()
        {
            logger = LogManager.GetLogger(GetType());
            // Invocation timeout in milliseconds; its default here is 30000.
            invokeTimeout = ConfigReader.GetInt("RemotingInvokeTimeout", 30000);
            maxContentSize = ConfigReader.GetInt("RemotingMaxContentSize", 20000000);

            // Default points at the loopback address on the central server port with a trailing
            // slash, which DefaultCentralServerNetworkAddress needs to find the end of the host
            // part.
            remoteHostUri = ConfigReader.GetString("RemoteHostUri", "gtcp://127.0.0.1:" + GartevoPorts.CentralServerPort + @"/");

            //legacy fix
            centralServerPort = DefaultNetworkPort();

            // GenuineThreadPool limits are static and affect every channel in the process, not
            // just this instance.
            GenuineThreadPool.MaximumRequestsQueued = ConfigReader.GetInt("MaximumRequestsQueued", 500);
            GenuineThreadPool.MaximumThreads = ConfigReader.GetInt("MaximumThreads", 500);

            logger.InfoFormat("Max GenuineChannels Threads = {0}", GenuineThreadPool.MaximumThreads);
            logger.InfoFormat("MaximumRequestsQueued = {0}", GenuineThreadPool.MaximumRequestsQueued);

            logger.InfoFormat("MaxContentSize= {0}", maxContentSize);
 
            //Intialize for Genuine Chanells Logging
            if (ConfigReader.GetBool("WriteRemotingLog", false))
            {
                logger.Warn("Remoting-Log is written. This may degrade performance!");

                // An empty setting falls back to a folder under the machine-wide
                // CommonApplicationData directory.
                string logFilePath = ConfigReader.GetString("GenuineChannelsLogfileLocation", "");

                if (string.IsNullOrEmpty(logFilePath))
                {
                    //In case we have no path, let's use the default location:
                    string appdata = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                    appdata = System.IO.Path.Combine(appdata, @"Ixdalin\VMS\Log");
                    logFilePath = appdata;
                }

                // Makes sure the folder ends in a backslash so the process name below is appended
                // as a file name, not glued to the folder name.
                logFilePath += logFilePath.Length > 0 && !logFilePath.EndsWith(@"\") ? @"\" : "";

                logger.WarnFormat("GenuineChannels logifles are written to: {0}", logFilePath);

                //let's do our own file logging to avoid performance impact:
                GenuineLoggingServices.SetUpLoggingToFile(logFilePath + Process.GetCurrentProcess().ProcessName, "M1I3B1D1");

                // Enabled unless configured off: replaces the library's binary log writer with one
                // writing through a rolling file stream at the same base path.
                if (ConfigReader.GetBool("CutLogFiles", true)) 
                {
                    // We extend BinaryLogWritter with automatically file rolling
                    Stream logStream = new RollingFileWritingStream(logFilePath + Process.GetCurrentProcess().ProcessName);
                    BinaryLogWriter binaryLogWriter = new BinaryLogWriter(logStream);
                    GenuineLoggingServices.BinaryLogWriter = binaryLogWriter;
                    logger.Info("Using RollingBinaryLogWriter: The GenuineChannel logfile will be closed at 10MB and a new one will be created");
                }
            }
        }

        /// <summary>
        /// RemotingHostUri is defined by the incoming RCP over IP connection. If there wasn't any connection
        /// yet, we'll return the defined Host Uri from the config file.
        /// </summary>
        public string RemoteHostUri
        {
            get
            {
                string remoteIp = ConfigurationMode.RemoteIp;
                if (String.IsNullOrEmpty(remoteIp))
                    return remoteHostUri;

                //Append port:
                string newRemoteHostUri = "gtcp://";
                // A colon means the caller already supplied a port, so none is added.
                if (remoteIp.IndexOf(":") < 0)
                    newRemoteHostUri = newRemoteHostUri + remoteIp + ":" + DefaultNetworkPort() + @"/";
                else
                    newRemoteHostUri += remoteIp;

                // Guarantees a trailing slash so object names can be appended directly.
                if (newRemoteHostUri[newRemoteHostUri.Length - 1] != '/')
                    newRemoteHostUri += '/';

                return newRemoteHostUri;
            }
        }

        public int CentralServerPort
        {
            get { return centralServerPort; }
        }

        /// <summary>
        /// indicates whether the central server is in state Connected or lost
        /// </summary>
        public bool IsConnectionLost
        {
            get { return isConnectionLost; }
        }

        #region Events

        /// <summary>
        /// This event is caused, when the connection to the central is lost
        /// </summary>
        public event ServerConnectionLostHandler CentralServerConnectionLost
        {
            // Lock-free subscribe: combines onto a snapshot and retries if another thread changed
            // the delegate between the read and the CompareExchange.
            add
            {
                ServerConnectionLostHandler newHandler;
                ServerConnectionLostHandler start;
                do
                {
                    start = serverConnectionLostHandler;
                    newHandler = (ServerConnectionLostHandler)(Delegate.Combine(start, value));
                }
                while (Interlocked.CompareExchange(ref serverConnectionLostHandler, newHandler, start) != start);
            }
            // Same compare-and-swap retry loop as add, using Delegate.Remove; removing a handler
            // that is not subscribed leaves the delegate unchanged.
            remove
            {
                ServerConnectionLostHandler newHandler;
                ServerConnectionLostHandler start;
                do
                {
                    start = serverConnectionLostHandler;
                    newHandler = (ServerConnectionLostHandler)(Delegate.Remove(start, value));
                }
                while (Interlocked.CompareExchange(ref serverConnectionLostHandler, newHandler, start) != start);
            }
        }

        /// <summary>
        /// This event is caused, when we get any other remoting Event
        /// </summary>
        public event RemotingGlobalEventHandler RemotingGlobalEvent
        {
            // Lock-free compare-and-swap subscription, as for CentralServerConnectionLost.
            add
            {
                RemotingGlobalEventHandler newHandler;
                RemotingGlobalEventHandler start;
                do
                {
                    start = remotingGlobalEventHandler;
                    newHandler = (RemotingGlobalEventHandler)(Delegate.Combine(start, value));
                }
                while (Interlocked.CompareExchange(ref remotingGlobalEventHandler, newHandler, start) != start);
            }
            // Removal retries until no other thread changed the delegate in between.
            remove
            {
                RemotingGlobalEventHandler newHandler;
                RemotingGlobalEventHandler start;
                do
                {
                    start = remotingGlobalEventHandler;
                    newHandler = (RemotingGlobalEventHandler)(Delegate.Remove(start, value));
                }
                while (Interlocked.CompareExchange(ref remotingGlobalEventHandler, newHandler, start) != start);
            }
        }

        /// <summary>
        /// This event is caused for server context events.
        /// </summary>
        public event RemotingGlobalEventHandler RemotingServerEvent
        {
            // Lock-free compare-and-swap subscription, as for the other events.
            add
            {
                RemotingGlobalEventHandler newHandler;
                RemotingGlobalEventHandler start;
                do
                {
                    start = remotingServerEventHandler;
                    newHandler = (RemotingGlobalEventHandler)(Delegate.Combine(start, value));
                }
                while (Interlocked.CompareExchange(ref remotingServerEventHandler, newHandler, start) != start);

            }
            // Removal retries until no other thread changed the delegate in between.
            remove
            {
                RemotingGlobalEventHandler newHandler;
                RemotingGlobalEventHandler start;
                do
                {
                    start = remotingServerEventHandler;
                    newHandler = (RemotingGlobalEventHandler)(Delegate.Remove(start, value));
                }
                while (Interlocked.CompareExchange(ref remotingServerEventHandler, newHandler, start) != start);
            }
        }

        #endregion

        #region Private methods

        private int DefaultNetworkPort()
        {
            //Legacy fix: all other connections can still go direct:
            if (defaultPort == 0)
            {
                string centralAddress = DefaultCentralServerNetworkAddress();
                int separatorIndex = centralAddress.IndexOf(":");
                if (separatorIndex < 0)
                    defaultPort = GartevoPorts.CentralServerPort;
                else
                    defaultPort = Int32.Parse(centralAddress.Substring(separatorIndex + 1));
            }
            return defaultPort;
        }

        private string DefaultCentralServerNetworkAddress()
        {
            int beginIndex = remoteHostUri.IndexOf("//", 0);
            int endIndex = 0;
            if (beginIndex > 0)
            {
                beginIndex += 2;
                endIndex = remoteHostUri.IndexOf("/", beginIndex);
            }
            if (endIndex > 0)
                return remoteHostUri.Substring(beginIndex, endIndex - beginIndex);
            return "";
        }

        #endregion

        #region Private helper

        /// <summary>
        /// processes incoming genuine channels events on a clean code design base.
        /// events are distributed via serverConnectionLostHandler and remotingGlobalEventHandler.
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">Contains the info, wat kind of event should be raised.</param>
        public void ProcessChannelEvent(object sender, GenuineEventArgs e)
        {
            // Null events are ignored; every other failure in here is caught and logged by the
            // outer catch.
            if (e == null) return;

            try
            {
                // While a loss is confirmed, only close and open events can change the state, so
                // other events are dropped before taking the lock.
                if (connectionLossDetected && e.EventType != GenuineEventType.ConnectionClosed && e.EventType != GenuineEventType.ConnectionOpened) return;

                bool isCentalServerEvent;
                int senderPortNumber;
                bool raiseConnectionLost = false;

                bool isLocked = false;
                try
                {
                    /*
                     * We need synchronization as a workaround for following scenario:
                     * Central server stopped. 
                     * Later, with a large amount of configured devices, the central server restarts.
                     * The detection that the central server is up messes up the server event handling,
                     * because following performance based remoting implementation, so the server state is not up, before all has been loaded.
                    */
                    System.Threading.Monitor.Enter(lockKey, ref isLocked);

                    //Distinguish between central server and non central server messages
                    logger.InfoFormat("*** Got Genuine event {0} for HostInformation Uri '{1}'", e.EventType, GetHostUriForLogging(e));
                    // The sender port is needed again later outside the lock, so it is read once
                    // here; it stays 0 when there is no IP endpoint.
                    bool successTryGetPort = TryGetSenderPort(e, out senderPortNumber);
                    // Only a fresh ConnectionOpened from the central server port can replace the
                    // stored central HostInformation URI; every other event is only compared
                    // against it.
                    if (e.EventType == GenuineEventType.ConnectionOpened && successTryGetPort)
                    {
                        if (senderPortNumber == GartevoPorts.CentralServerPort)
                        {
                            if (string.IsNullOrEmpty(centralServerHostInformationUri))
                                logger.InfoFormat("Central Server message: HostInformationUri is not yet set");
                            else
                                logger.InfoFormat("Central Server message: Old hostInformationUri: {0}", centralServerHostInformationUri);

                            // Set from every matching ConnectionOpened, so a restarted central
                            // server with a new HostInformation is picked up.
                            centralServerHostInformationUri = e.HostInformation.Uri;

                            if (centralServerHostInformationUri == null)
                                logger.Warn("Central Server message: hostInformationUri can't be retrieved for Central Server!");
                            else
                                logger.InfoFormat("Central Server message: New hostInformationUri: {0}", centralServerHostInformationUri);
                        }
                        else
                            logger.InfoFormat("Non-central server message: new session detected for {0}", e.HostInformation);
                    }

                    //Categorize
                    isCentalServerEvent = centralServerHostInformationUri != null && e.HostInformation != null && centralServerHostInformationUri == e.HostInformation.Uri;
                    // For central events, the return statements below leave through the finally,
                    // so the lock is always released.
                    if (isCentalServerEvent)
                    {
                        if (e.EventType == GenuineEventType.ConnectionOpened)
                        {
                            // Also cancels any reconnection wait in progress on another thread,
                            // which sees this flag when its Wait times out.
                            connectionLossCanceled = true;
                            connectionLossDetected = false;
                            isConnectionLost = false;
                            return;       //no conlost event if we get a ConnectionOpenedMessage
                        }
                        else if (e.EventType == GenuineEventType.ReconnectionProcessStarted)
                        {
                            // Cleared first so that only a ConnectionOpened arriving during the
                            // wait below can cancel the loss.
                            connectionLossCanceled = false;

                            //2 second wait (the lock is released meanwhile) to give the central server time to recover...
                            System.Threading.Monitor.Wait(lockKey, ConnectionReestablishingTimeout);
                            if (!connectionLossCanceled)
                            {
                                connectionLossDetected = true;
                                // True only on the first failure, so subscribers hear of a loss
                                // once until a ConnectionOpened resets isConnectionLost.
                                raiseConnectionLost = !isConnectionLost;
                                isConnectionLost = true;
                            }
                            else
                            {
                                // The reconnect succeeded during the wait: the flag is reset and
                                // no event is raised.
                                connectionLossCanceled = false;
                                return;
                            }
                        }
                        else if (e.EventType == GenuineEventType.ReconnctionProcessFailed
                            || e.EventType == GenuineEventType.PingFailed
                            || e.EventType == GenuineEventType.ConnectionClosed)
                        {
                            // Immediate failure signals skip the wait, but still raise the loss
                            // only once.
                            raiseConnectionLost = !isConnectionLost;
                            isConnectionLost = true;
                        }
                    }
                }
                finally
                {
                    // Exits only if Enter actually acquired the lock, as Monitor.Enter with a ref
                    // flag reports.
                    if (isLocked)
                        System.Threading.Monitor.Exit(lockKey);
                }

                //2. Notify all observers who are interested in consequences of
                //the category of the remoting event:
 
                //1a. connection to the CS caused a problem (raised once per loss):
                if (serverConnectionLostHandler != null && raiseConnectionLost)
                {
                    // Before lost-connection subscribers run, all client connections are dropped.
                    // The return means neither the server event nor the global event is raised for
                    // this event.
                    ReleaseAllConnections();
                    logger.InfoFormat("*** Posted server connection lost event");
                    serverConnectionLostHandler();
                    return;
                }
                //1b. called for all channel events directing to the CS:
                else if (isCentalServerEvent && remotingServerEventHandler != null)
                {
                    //all other states need just passing
                    RemotingGlobalEventArgs args = new RemotingGlobalEventArgs(e.EventType, e.HostInformation == null ? null : e.HostInformation.Uri, e);
                    logger.InfoFormat("*** Posted remoting server event");
                    remotingServerEventHandler(sender, args);
                }

                //2: Pass event to assimilated Spc:
                if (remotingGlobalEventHandler != null)
                {
                    //1. take from global Channel the RemotingGlobalEvents
                    if (!isCentalServerEvent && senderPortNumber == GartevoPorts.CentralServerPort)
                        return;

                    //Central Server IS NOT LOST!
                    //and send other events as intern events:
                    string hostInformationUri = e.HostInformation == null ? null : e.HostInformation.Uri;
                    RemotingGlobalEventArgs args = new RemotingGlobalEventArgs(e.EventType, hostInformationUri, e);
                    logger.InfoFormat("*** Posted remoting global event");
                    remotingGlobalEventHandler(sender, args);
                }
            }
            catch (Exception ex)
            {
                logger.Error("Exception while processing Genuine Global Events", ex);
            }
        }

        public void ReleaseAllConnections()
        {
            // In local mode no channel exists, so the local service registry is released instead.
            if (!ConfigurationMode.Local)
            {
                if (clientChannel != null)
                {
                    // Releases every connection type on the client transport context, with an
                    // exception that names this call as the reason.
                    clientChannel.ITransportContext.ConnectionManager.ReleaseConnections(null, GenuineConnectionType.All, new ApplicationException("ReleaseAllConnections"));
                }
            }
            else
                LocalServiceProvider.ReleaseAll();
        }

        /// <summary>
        /// Never returns null: missing event, host or URI all log as the text "null".
        /// </summary>
        private static string GetHostUriForLogging(GenuineEventArgs e)
        {
            string uri = "null";
            if (e != null && e.HostInformation != null && !string.IsNullOrEmpty(e.HostInformation.Uri))
                uri = e.HostInformation.Uri;

            return uri;
        }

        /// <summary>
        /// Reports false and port 0 when there is no host or its physical address is not an
        /// IPEndPoint.
        /// </summary>
        private static bool TryGetSenderPort(GenuineEventArgs args, out int portNumber)
        {
            portNumber = 0;
            if (args == null || args.HostInformation == null)
                return false;

            IPEndPoint sender = args.HostInformation.PhysicalAddress as IPEndPoint;
            bool success = sender != null;
            portNumber = success ? sender.Port : portNumber;

            return success;
        }

        #endregion

        #region Create Connection

        /// <summary>
        /// Creates a channel to the domain adapter server for the current
        /// application. Is normaly called each time when you want to connect
        /// to the server.
        /// </summary>
        public void CreateClientChannel()
        {
            
            // The flag makes repeat calls no-ops, also in local mode where nothing is built.
            if (!clientChannelCreated)
            {
                clientChannelCreated = true;
                
                if (!ConfigurationMode.Local)
                {
                    //Genuine channels byte stream data structure
                    //See more: http://www.genuinechannels.com/Introduction/NotSoSimpleServer.aspx
                    IDictionary propertyDictionary = new Hashtable();

                    propertyDictionary["name"] = Process.GetCurrentProcess().ProcessName + "TcpServer";
                    propertyDictionary["InvocationTimeout"] = invokeTimeout;
                    propertyDictionary["MaxQueuedItems"] = "1000";
                    propertyDictionary["ReconnectionTries"] = 3;
                    // Reconnection budget is the invocation timeout times the number of tries;
                    // with 30000 ms and 3 tries that is 90000 ms.
                    propertyDictionary["MaxTimeSpanToReconnect"] = TimeSpan.FromMilliseconds(Convert.ToInt32(propertyDictionary["InvocationTimeout"]) * Convert.ToInt32(propertyDictionary["ReconnectionTries"]));
                    // Half the invocation timeout between attempts; 30000 ms gives 15000 ms.
                    propertyDictionary["SleepBetweenReconnections"] = TimeSpan.FromMilliseconds(Convert.ToInt32(propertyDictionary["InvocationTimeout"]) / 2);

                    // Stays null unless profiling is enabled; the channel is then built with no
                    // custom client sink chain.
                    MessageProfilerSinkProvider messageProfiler = null;

                    //Message Profiling - optional
                    if (ConfigReader.GetBool("EnableMessageProfiling", false))
                    {
                        // Only read when profiling is on; passed to the profiler sink.
                        bool showCallstack = ConfigReader.GetBool("ShowCallStack", false);

                        //Create client sinks for the channel (that's why we pass formaterSinkProvider)
                        BinaryClientFormatterSinkProvider formaterSinkProvider = new BinaryClientFormatterSinkProvider();
                        //Integrate my own message profiler and let it log the messages in binary format
                        messageProfiler = new MessageProfilerSinkProvider(showCallstack);
                        //next provider in chain, note that the BinaryClientFormatterSinkProvider must be last in chain
                        messageProfiler.Next = formaterSinkProvider;
                    }

                    // No server sink provider is given: this channel is used for outgoing calls.
                    clientChannel = new GenuineTcpChannel(propertyDictionary, messageProfiler, null);
                    // Client and server channels both register the same key name and session
                    // parameters, so their security sessions match.
                    clientChannel.ITransportContext.IKeyStore.SetKey("/GARTEVO/SES", new KeyProvider_Basic());
                    clientChannel.ITransportContext.SecuritySessionParameters = new SecuritySessionParameters("/GARTEVO/SES", SecuritySessionAttributes.None, TimeSpan.MinValue);
                    // Applies the configured maximum message size to this transport context.
                    clientChannel.ITransportContext.IParameterProvider[GenuineParameter.MaxContentSize] = maxContentSize;

                    ChannelServices.RegisterChannel(clientChannel, false);

                    // use this to catch connection lost event
                    GenuineGlobalEventProvider.GenuineChannelsGlobalEvent += new GenuineChannelsGlobalEventHandler(ProcessChannelEvent);
                }
            }
        }


        public void DeleteClientChannel()
        {
            if (clientChannelCreated)
            {
                // Unregisters only when this instance built a channel; the created flag and the
                // field keep their values.
                ChannelServices.UnregisterChannel(clientChannel);
            }
        }

        /// <summary>
        /// Creates a <see cref="GenuineTcpChannel"/> channel which allows listening for incomming
        /// connections.
        /// </summary>
        /// <param name="serverPort">The listen port.</param>
        /// <returns><c>TRUE</c> if the server channel could be created
        /// successfully, otherwise <c>FALSE</c>.</returns>
        /// <remarks>The server channel already contains a <see cref="ExceptionHandlerChannelSinkProvider"/>,
        /// so no proper remoting exceptions will be serialized and passed back to the client.</remarks>
        public bool CreateServerChannel(int serverPort)
        {
            try
            {
                if (!ConfigurationMode.Local) // disable remoting server in local mode
                {
                    // The port is part of the name, so a process can register several server
                    // channels on different ports.
                    string channelName = Process.GetCurrentProcess().ProcessName + "TcpServer" + serverPort;
                    IDictionary propertyDictionary = new Hashtable();

                    propertyDictionary["name"] = channelName;
                    propertyDictionary["MaxQueuedItems"] = "1000";
                    propertyDictionary["port"] = serverPort;
                    propertyDictionary["InvocationTimeout"] = invokeTimeout;

                    // Up to 20 attempts one second apart, for example while an earlier listener
                    // still holds the port.
                    int retry = 20; // max 20 seconds
                    serverChannel = null;
                    while (retry > 0 && serverChannel == null)
                    {
                        try
                        {
                            // A fresh sink chain is built on each attempt, and the
                            // exception-handling provider is placed after the default chain.
                            IServerChannelSinkProvider serverSinkProvider = GenuineUtility.GetDefaultServerSinkChain();

                            serverSinkProvider.Next = new ExceptionHandlerChannelSinkProvider();

                            serverChannel = new GenuineTcpChannel(propertyDictionary, null, serverSinkProvider);
                            break;
                        }
                        catch (Exception ex)
                        {
                            logger.Warn("Can't create Server Channel: " + ex.Message);
                            --retry;
                            Thread.Sleep(1000); // sleep 1 second
                        }
                    }

                    // Sets the same security session key and parameters and content size limit as
                    // on the client channel.
                    serverChannel.ITransportContext.IKeyStore.SetKey("/GARTEVO/SES", new KeyProvider_Basic());
                    serverChannel.ITransportContext.SecuritySessionParameters = new SecuritySessionParameters("/GARTEVO/SES", SecuritySessionAttributes.None, TimeSpan.MinValue);
                    serverChannel.ITransportContext.IParameterProvider[GenuineParameter.MaxContentSize] = maxContentSize;
                    ChannelServices.RegisterChannel(serverChannel, false);
                    logger.InfoFormat("GTcp Channel {0} at port {1} registered", channelName, serverPort);
                }
                else
                {
                    logger.Info("Local remoting simulation used!");
                }

                // Also returned in local mode, where no channel is created.
                return true;
            }
            catch (System.Net.Sockets.SocketException e)
            {
                // A socket failure is logged and reported as false rather than thrown.
                string sErr = "Unable to create GartevoTcpChannel! Is another instance of GARTEVO already running?";
                logger.Error(sErr, e);
            }
            catch (Exception ex)
            {
                logger.Error("ServerServices", ex);

                // Non-critical exceptions are logged and turned into false; only critical ones
                // propagate.
                if (ExceptionHandler.IsCritical(ex))
                {
                    throw;
                }
            }
            return false;
        }

        public void DeleteServerChannel()
        {
            if(serverChannel!=null)
            {
                // Clearing the field stops the timeout methods from falling back to an
                // unregistered channel.
                ChannelServices.UnregisterChannel(serverChannel);
                serverChannel = null;
            }
        }

        #endregion

        #region Remoting object access methods

        /// <summary>
        /// Returns an ojbect of the GARTEVO / Domain Services-Framework 
        /// for the current domain adapter server.
        /// </summary>
        /// <param name="remotedType">The type of the object that should be returned.</param>
        /// <param name="HostUri">Host information of the remote object</param>
        /// <param name="remotedName">The name/alias of the object.</param>
        /// <returns>The requested object.</returns>
        public object GetUnauthenticatedObject(Type remotedType, string HostUri, string remotedName)
        {
            // Unlike GetObject, this goes straight to Activator.GetObject with no bouncer and no
            // local-mode branch.
            if (!HostUri.EndsWith("/"))
                HostUri += "/";

            object remoteObj = Activator.GetObject(remotedType, HostUri + remotedName);
            return remoteObj;
        }

        /// <summary>
        /// Registers a remoting object via channel to be passed remote.
        /// </summary>
        /// <param name="remotedObject">The object to be registered.</param>
        /// <param name="remotedName">The alias / name of the object.</param>
        /// <returns></returns>
        public bool PublishObject(MarshalByRefObject remotedObject, string remotedName)
        {
            if (!ConfigurationMode.Local) // don't publish object in local mode
            {
                // Marshal publishes the object under the given name on the registered channels.
                ObjRef objRef = System.Runtime.Remoting.RemotingServices.Marshal(remotedObject, remotedName);

                if (objRef != null)
                {
                    registeredServers.Add(remotedObject);
                    logger.InfoFormat("Successfully published {0} as {1}", remotedObject.GetType().Name, remotedName);
                    return true;
                }
                else
                {
                    logger.WarnFormat("Registration of remoting server {0} failed", remotedName);
                    return false;
                }
            }
            else
            {
                // In local mode the object goes into the in-process registry under the same name
                // used for lookups.
                LocalServiceProvider.RegisterService(remotedName, remotedObject);
                registeredServers.Add(remotedObject);
                return true;
            }
        }

        /// <summary>
        /// Disconnect a remoted object from remoting.
        /// </summary>
        /// <param name="remotedObject"></param>
        /// <returns></returns>
        public bool DisconnectPublishedObject(MarshalByRefObject remotedObject)
        {
            if (!ConfigurationMode.Local)
            {
                // Disconnect returns whether the object was actually connected to remoting.
                return System.Runtime.Remoting.RemotingServices.Disconnect(remotedObject);
            }
            else
            {
                return LocalServiceProvider.ReleaseService(remotedObject);
            }
        }

        public void ReduceInvokeTimeout()
        {
            // Prefers the client channel; the server channel is changed only when no client
            // channel exists, so only one transport context is ever affected.
            ITransportContextProvider channel = null;
            if (clientChannel != null)
            {
                channel = clientChannel;
            }
            else if (serverChannel != null)
            {
                channel = serverChannel;
            }
            if (channel != null)
            {
                // 50 ms invocation, 1 ms connect and reconnect windows and zero retries make calls
                // on this channel fail almost at once.
                channel.ITransportContext.IParameterProvider[GenuineParameter.InvocationTimeout] = new TimeSpan(0, 0, 0, 0, 50);
                channel.ITransportContext.IParameterProvider[GenuineParameter.ConnectTimeout] = new TimeSpan(0, 0, 0, 0, 1);
                channel.ITransportContext.IParameterProvider[GenuineParameter.MaxTimeSpanToReconnect] = new TimeSpan(0, 0, 0, 0, 1);
                channel.ITransportContext.IParameterProvider[GenuineParameter.ReconnectionTries] = 0;
            }
        }

        /// <summary>
        /// Set the invocation timeout internal genuine parameter
        /// to make remoting layer crash as fast as possible in case
        /// of no connection to the server
        /// </summary>
        /// <param name="timeout">define a new timeout for crashing remoting</param>
        public void SetRemotingTimeouts(TimeSpan timeout)
        {
            // Same channel choice as ReduceInvokeTimeout: client channel first, else server
            // channel.
            ITransportContextProvider channel = null;

            if (clientChannel != null)
            {
                channel = clientChannel;
            }
            else if (serverChannel != null)
            {
                channel = serverChannel;
            }

            if (channel != null)
            {
                // InvocationTime = waiting for service method returns value or handles error (wait end-to-end)
                channel.ITransportContext.IParameterProvider[GenuineParameter.InvocationTimeout] = timeout;
            }
        }

        /// <summary>
        /// Same parsing as DefaultCentralServerNetworkAddress, but on the RemoteHostUri property,
        /// so a runtime RemoteIp is honored. The property is rebuilt on every access here.
        /// </summary>
        public string CentralServerNetworkAddress()
        {
            int beginIndex = RemoteHostUri.IndexOf("//", 0);
            int endIndex = 0;
            if (beginIndex > 0)
            {
                beginIndex += 2;
                endIndex = RemoteHostUri.IndexOf("/", beginIndex);
            }
            if (endIndex > 0)
                return RemoteHostUri.Substring(beginIndex, endIndex - beginIndex);
            return "";
        }

        public void CloseConnection(Uri uri)
        {
            if (clientChannel != null)
            {
                // Compares each known host's URL with the given URI and releases all connections
                // of matching hosts on the host's own transport context.
                HostInformation[] infos = clientChannel.ITransportContext.KnownHosts.GetKnownHosts();
                foreach (HostInformation info in infos)
                {
                    if (uri == new Uri(info.Url))
                    {
                        info.ITransportContext.ConnectionManager.ReleaseConnections(info, GenuineConnectionType.All, new Exception("Connection closed by user."));
                    }
                }
            }
        }

        /// <summary>
        /// Access to the server remoting object.
        /// </summary>
        /// <param name="remotedType">IDM.Framework.RemotingInterfaces.IAppClient/IAppServer</param>
        /// <param name="remotedName">AppClient/AppServer</param>
        /// <returns>The requested remote object.</returns>
        public object GetObject(Type remotedType, string remotedName)
        {
            // Resolves against RemoteHostUri, which follows ConfigurationMode.RemoteIp when that
            // is set.
            return GetObject(remotedType, RemoteHostUri, remotedName);
        }

        /// <summary>
        /// Access to the server remoting object.
        /// </summary>
        /// <param name="remotedType">The type of the object to be returned.</param>
        /// <param name="remotedName">Name of the object to be returned.</param>
        /// <param name="hostUri"></param>
        /// <returns>Requested remote object.</returns>
        public object GetObject(Type remotedType, string hostUri, string remotedName)
        {
            if (!ConfigurationMode.Local)
            {
                // The slash is needed because the bouncer cache key and the bouncer object name
                // are both built from hostUri.
                if (!hostUri.EndsWith("/"))
                    hostUri += "/";

                // Activator.GetObject only builds a proxy, so a null here means no cached proxy
                // could be produced; connection errors surface in RequestService.
                var bouncer = GetBouncer(remotedType, hostUri);
                if (bouncer == null)
                    return null;

                try
                {
                    object requestedObj = null;
                    requestedObj = bouncer.RequestService(remotedName);
                    // A null from the bouncer means the named service was refused; this is logged
                    // and null is returned.
                    if (requestedObj == null)
                    {
                        logger.ErrorFormat("Bouncer refused service acces for {0}", remotedName);
                    }

                    return requestedObj;
                }
                catch (System.Runtime.Remoting.RemotingException e)
                {
                    logger.Error("Remoting Exception. Propably wrong URI", e);
                    throw;
                }
                catch (Belikov.GenuineChannels.OperationException ex)
                {
                    logger.Error("Belikov Exception!", ex);
                    throw;
                }
                catch
                {
                    // Ignore error since the bouncer will report it anyway.
                    return null;
                }
            }
            else
            {
                // Local mode looks the name up in the in-process registry; hostUri is ignored.
                return LocalServiceProvider.GetService(remotedName);
            }
        }

        private IServiceBouncerService GetBouncer(Type remotedType, string hostUri)
        {
            IServiceBouncerService result;
            // The lock makes lookup and insert atomic, so concurrent callers for one host share a
            // single proxy.
            lock (bouncers)
            {
                if (!bouncers.TryGetValue(hostUri, out result))
                {
                    // The proxy type comes from remotedType of the first call for a host, because
                    // the cache key is the host alone. The success log below is written without
                    // contacting the server.
                    result = (IServiceBouncerService) Activator.GetObject(remotedType, hostUri + "ServiceBouncerService.rem");
                    logger.InfoFormat("Trying to obtain bouncer for URI {0} ---> Success", hostUri);
                    bouncers.Add(hostUri, result);
                }
            }

            return result;
        }

        /// <summary>
        /// Change the Remote Uri of the RemotingHandler for this Spc
        /// </summary>
        /// <param name="newRemoteIp">the new target IP for remoting calls</param>
        public void ReconnectWithNewUri(string newRemoteIp)
        {
            // Only changes ConfigurationMode; later RemoteHostUri reads then build URIs from the
            // new IP, and the bouncer cache gains an entry for the new host on first use.
            ConfigurationMode.SetIpConnection(newRemoteIp);
        }

        public void DisconnectFromServer()
        {
            throw new InvalidOperationException("This feature is not supported with this RemotingBehavior.");
        }

        #endregion
    }

    /// <summary>
    /// Provides a scoped invocation timeout for remoting calls; nothing else is stored.
    /// </summary>
    public class RemotingSetting:IRemotingSetting
    {
#region Constants & Enums

        /// <summary>
        /// Must match the session name that the channels register in their key stores, so the
        /// override applies to the same security session.
        /// </summary>
        private const string SessionName = "/GARTEVO/SES";

#endregion

#region IRemotingSetting implementation

        /// <summary>
        /// Sets invocation timeout until context is disposed.
        /// Used for temporary set different timeout for some service calls.
        /// </summary>
        /// <param name="timeout">Timeout for following calls.</param>
        /// <returns>Context to wrap timeout value usage.</returns>
        IDisposable IRemotingSetting.SetInvocationTimeoutOverride(int timeout)
        {
            // Rejects negative values; zero is accepted.
            if (timeout < 0)
            {
                throw new ArgumentException("Invocation timeout must be positive.");
            }

            // Builds session parameters that differ from the channel defaults only in the timeout,
            // given in milliseconds. The returned keeper is meant to be disposed, typically in a
            // using block, to end the override.
            SecuritySessionParameters overridedSecurityParameters = new SecuritySessionParameters(
                SessionName, SecuritySessionAttributes.None, TimeSpan.FromMilliseconds(timeout));
            // attaches new values to the calling context
            return new SecurityContextKeeper(overridedSecurityParameters);
        }

#endregion
    }
}
