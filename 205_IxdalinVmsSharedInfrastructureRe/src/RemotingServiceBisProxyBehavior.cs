using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Serialization.Formatters;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

using log4net;

using Belikov.GenuineChannels;
using Belikov.GenuineChannels.Connection;
using Belikov.GenuineChannels.DotNetRemotingLayer;
using Belikov.GenuineChannels.GenuineTcp;
using Belikov.GenuineChannels.Logbook;
using Belikov.GenuineChannels.Parameters;
using Belikov.GenuineChannels.Security;
using Belikov.GenuineChannels.TransportContext;
using Belikov.GenuineChannels.Utilities;

using Ixdalin.Configuration;
using Ixdalin.Utilities;

using Ixdalin.Vms.Core;
using Ixdalin.Vms.SDK;

namespace Ixdalin.Vms.Shared.Infrastructure.Remoting {
    /// <summary>
    /// Client-only behavior: members not needed for reaching services through the bouncer throw
    /// InvalidOperationException instead of doing anything.
    /// </summary>
    public class RemotingServiceBisProxyBehavior : IRemotingServiceBehavior {
        /// <summary>
        /// Static, so cached bouncers are shared by every instance and outlive ChangeBehavior;
        /// access is serialized by locking on the dictionary itself.
        /// </summary>
        static readonly IDictionary<string, IServiceBouncerService> Bouncers = new Dictionary<string, IServiceBouncerService>();
        private int invokeTimeout = 30000;
        private int maxContentSize = 20000000;

        private GenuineTcpChannel clientChannel;
        private ILog logger;

        private String remoteHostUri;

        private String centralServerHostInformationUri;
        private bool clientChannelCreated;

        // event is shown in UserAdminManager, so the admin client is informed if the connection to the
        // central server is lost.
        private ServerConnectionLostHandler centralServerConnectionLost;

        #region Finalization

        /// <summary>
        /// Releases connections when the object is collected; this runs on the finalizer thread, so
        /// ReleaseAllConnections must not depend on state owned by other threads.
        /// </summary>
        ~RemotingServiceBisProxyBehavior() {
            ReleaseAllConnections();
        }
        #endregion Finalization
        #region Construction / Destruction

        /// <summary>
        /// Must run before CreateClientChannel, because the channel reads invokeTimeout and
        /// maxContentSize when it is built; values set afterwards do not reach an existing channel.
        /// </summary>
        public void Initialize() {
            logger = LogManager.GetLogger(GetType());

            invokeTimeout = ConfigReader.GetInt("RemotingInvokeTimeout", 30000);
            maxContentSize = ConfigReader.GetInt("RemotingMaxContentSize", 20000000);


            remoteHostUri = ConfigReader.GetString("RemoteHostUri", "gtcp://127.0.0.1:" + GartevoPorts.CentralServerPort + "/");

            // These are process-wide GenuineChannels settings, so the last behavior to initialize
            // decides them for every channel.
            GenuineThreadPool.MaximumRequestsQueued = ConfigReader.GetInt("MaximumRequestsQueued", 500);
            GenuineThreadPool.MaximumThreads = ConfigReader.GetInt("MaximumThreads", 500);

            logger.InfoFormat("Max GenuineChannels Threads = {0}", GenuineThreadPool.MaximumThreads);
            logger.InfoFormat("MaximumRequestsQueued = {0}", GenuineThreadPool.MaximumRequestsQueued);
            logger.InfoFormat("MaxContentSize= {0}", maxContentSize);

            if (ConfigReader.GetBool("WriteRemotingLog", false)) {
                logger.Warn("Remoting-Log is written. This may degrade performance!");

                // this is where GenuineLog is written. Can be used for debug purposes.
                string genuineLogPath = ConfigReader.GetString("GenuineChannelsLogfileLocation", "");
                if (string.IsNullOrEmpty(genuineLogPath)) {
                    // same folder as VMS logging
                    var root = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                    root = Path.Combine(root, @"Ixdalin\VMS\Log");
                    genuineLogPath = root;
                }
                // Ensures a trailing backslash so the process name below is appended as a file
                // name inside the folder, not glued onto the folder name.
                genuineLogPath += genuineLogPath.Length > 0 && !genuineLogPath.EndsWith("\\") ? "\\" : "";

                logger.WarnFormat("GenuineChannels logifles are written to: {0}", genuineLogPath);

                // Log file prefix is folder plus process name, so each process writing logs gets
                // its own files.
                GenuineLoggingServices.SetUpLoggingToFile(genuineLogPath + Process.GetCurrentProcess().ProcessName, "M1I3B1D1");

                if (ConfigReader.GetBool("CutLogFiles", true)) {
                    // Replaces the writer set up just above, so this call must come after
                    // SetUpLoggingToFile.
                    var rollingLogWriter = new BinaryLogWriter(new RollingFileWritingStream(genuineLogPath + Process.GetCurrentProcess().ProcessName));
                    GenuineLoggingServices.BinaryLogWriter = rollingLogWriter;
                    logger.Info("Using RollingBinaryLogWriter: The GenuineChannel logfile will be closed at 10MB and a new one will be created");
                }
            }
        }
        #endregion Construction / Destruction

        #region IRemotingServiceProvider  Members
        /// <summary>
        /// Gets the current remote host URI of the Central server (format: gtcp://127.0.0.1:14002/).
        /// </summary>
        public string RemoteHostUri {
            get { throw new InvalidOperationException("Not provided by RemotingServiceBisProxyBehavior!"); }
        }

        /// <summary>
        /// Gets the port number of the Central server.
        /// </summary>
        public int CentralServerPort {
            get { throw new InvalidOperationException("Not provided by RemotingServiceBisProxyBehavior!"); }
        }

        /// <summary>
        /// returns the connection state of the genuine channel to the Central Server
        /// </summary>
        public bool IsConnectionLost {
            get { throw new InvalidOperationException("Not provided by RemotingServiceBisProxyBehavior!"); }
        }

        /// <summary>
        /// Lock-free add: retries Combine until no other thread changed the delegate between the
        /// read and the CompareExchange, so concurrent subscribers are not lost.
        /// </summary>
        public event ServerConnectionLostHandler CentralServerConnectionLost {
            add {
                var handler = centralServerConnectionLost;
                ServerConnectionLostHandler compareHandler;

                do {
                    compareHandler = handler;
                    var updated = (ServerConnectionLostHandler)Delegate.Combine(compareHandler, value);
                    handler = Interlocked.CompareExchange(ref centralServerConnectionLost, updated, compareHandler);
                } while (handler != compareHandler);
            }
            // Same compare-and-retry as add; removing a handler that was never added leaves the
            // list unchanged.
            remove {
                var handler = centralServerConnectionLost;
                ServerConnectionLostHandler compareHandler;

                do {
                    compareHandler = handler;
                    var updated = (ServerConnectionLostHandler)Delegate.Remove(compareHandler, value);
                    handler = Interlocked.CompareExchange(ref centralServerConnectionLost, updated, compareHandler);
                } while (handler != compareHandler);
            }
        }

        /// <summary>
        /// event for SES
        /// </summary>
        public event RemotingGlobalEventHandler RemotingGlobalEvent {
            add { throw new InvalidOperationException("Not provided by RemotingServiceBisProxyBehavior!"); }
            remove { throw new InvalidOperationException("Not provided by RemotingServiceBisProxyBehavior!"); }
        }

        /// <summary>
        /// event for MS
        /// </summary>
        public event RemotingGlobalEventHandler RemotingServerEvent {
            add { throw new InvalidOperationException("Not provided by RemotingServiceBisProxyBehavior!"); }
            remove { throw new InvalidOperationException("Not provided by RemotingServiceBisProxyBehavior!"); }
        }

        /// <summary>
        /// method to handle if a connection gets lost
        /// If the channels UserAdmin and Central Server disconnect
        /// the delegate CentralServerConnectionLost is called in UserAdminManager to
        /// close all open admin dialogs and reopen the connect-dialog
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="e">transported connection event with information about the connection state and the host</param>
        public void ProcessChannelEvent(object sender, GenuineEventArgs e) {
            if (e == null) {
                return;
            }

            logger.InfoFormat("*** Got Genuine event {0} for HostInformation Uri '{1}'", e.EventType, GetHostUriForLogging(e));
            try {
                int senderPort;
                bool portOk = TryGetSenderPort(e, out senderPort);

                // Handle NewSession
                if (e.EventType == GenuineEventType.NewSession) {
                    if (portOk) {
                        if (senderPort == GartevoPorts.CentralServerPort) {
                            if (string.IsNullOrEmpty(centralServerHostInformationUri)) {
                                logger.InfoFormat("Central Server message: HostInformationUri is not yet set");
                            } else {
                                logger.InfoFormat("Central Server message: Old hostInformationUri: {0}", centralServerHostInformationUri);
                            }
                            // Store HostInformation uri
                            centralServerHostInformationUri = e.HostInformation.Uri;

                            if (centralServerHostInformationUri == null) {
                                logger.Warn("Central Server message: hostInformationUri can't be retrieved for Central Server!");
                            } else {
                                logger.InfoFormat("Central Server message: New hostInformationUri: {0}", centralServerHostInformationUri);
                            }
                        } else {
                            // message from other hosts is just logged for information
                            logger.InfoFormat("Non-central server message: new session detected for {0}", e.HostInformation);
                        }
                    }
                }

                // Handle ConnectionFailed disconnect
                if (e.EventType == GenuineEventType.ConnectionFailed) {
                    // Check if it is a central server
                    if (centralServerHostInformationUri != null &&
                        e.HostInformation != null &&
                        centralServerHostInformationUri == e.HostInformation.Uri) {
                        ServerConnectionLostHandler connLostEvent = centralServerConnectionLost;
                        // With no subscriber, connections are not released either; the release and
                        // the notification happen together.
                        if (connLostEvent != null) {
                            // Connections are released before subscribers are notified, so
                            // handlers that reconnect start without stale connections.
                            ReleaseAllConnections();
                            logger.InfoFormat("*** Posted server connection lost event");

                            // show connection lost dialog in the ClientLibrary
                            connLostEvent();
                        }
                    }
                }
            } catch (Exception ex) {
                logger.Error("Exception while processing Genuine Global Events", ex);
            }
        }

        /// <summary>
        /// Calls GenuineTcpChannel.ReleaseConnections (no-op in LDU0 for local configuration)
        /// </summary>
        public void ReleaseAllConnections() {
            if (!ConfigurationMode.Local) {
                if (clientChannel != null) {
                    clientChannel.ITransportContext.ConnectionManager.ReleaseConnections(null, GenuineConnectionType.All, new ApplicationException("ReleaseAllConnections"));
                }
            } else {
                LocalServiceProvider.ReleaseAll();
            }
        }

        private static string GetHostUriForLogging(GenuineEventArgs e) {
            string hostUri = "null";
            if (e != null && e.HostInformation != null && !String.IsNullOrEmpty(e.HostInformation.Uri)) {
                hostUri = e.HostInformation.Uri;
            }
            return hostUri;
        }

        /// <summary>
        /// Port is known only when the physical address is an IPEndPoint; otherwise it returns
        /// false with portNumber 0.
        /// </summary>
        private static bool TryGetSenderPort(GenuineEventArgs args, out int portNumber) {
            portNumber = 0;
            if (args == null) {
                return false;
            }
            if (args.HostInformation == null) {
                return false;
            }
            var ipe = args.HostInformation.PhysicalAddress as IPEndPoint;
            var portOk = ipe != null;
            portNumber = (portOk) ? ipe.Port : portNumber;
            return portOk;
        }

        /// <summary>
        /// Creates the client channel. Attaches it to .net remoting framework.
        /// </summary>
        /// <exception cref="RemotingException">Thrown when the channel could not be attached. Common source of this error is in processes that was not correctly finished in previous launches. Terminate all GartevoSystemOperationsHost and GartevoServer processes.</exception>
        public void CreateClientChannel() {
            // Flag is set before the work, so a second call never retries even if creation threw
            // part way, and in local mode it stays true without a channel being built.
            if (!clientChannelCreated) {
                clientChannelCreated = true;
                if (!ConfigurationMode.Local) {
                    var properties = new Hashtable {
                        { "name", Process.GetCurrentProcess().ProcessName + "TcpServer" },
                        { "InvocationTimeout", invokeTimeout }
                    };
                    properties.Add("MaxQueuedItems", "1000");
                    properties.Add("ReconnectionTries", 3);
                    // Example with the default 30000 ms timeout and 3 tries: reconnection is given
                    // 90000 ms in total, with 15000 ms sleep between attempts.
                    properties.Add("MaxTimeSpanToReconnect", TimeSpan.FromMilliseconds(Convert.ToInt32(properties["InvocationTimeout"]) * Convert.ToInt32(properties["ReconnectionTries"])));
                    properties.Add("SleepBetweenReconnections", TimeSpan.FromMilliseconds(Convert.ToInt32(properties["InvocationTimeout"]) / 2));

                    MessageProfilerSinkProvider messageProfilerSinkProvider = null;
                    if (ConfigReader.GetBool("EnableMessageProfiling", false)) {
                        // Note that the linkage between the sinks in provider chain is the other way round to what one had expected at first.
                        bool showCallstack = ConfigReader.GetBool("ShowCallStack", false);
                        var inBetweenSinkProvider = new BinaryClientFormatterSinkProvider();
                        messageProfilerSinkProvider = new MessageProfilerSinkProvider(showCallstack);
                        messageProfilerSinkProvider.Next = inBetweenSinkProvider;
                    }

                    clientChannel = new GenuineTcpChannel(properties, messageProfilerSinkProvider, null);

                    // The key name set here must match the name in SecuritySessionParameters
                    // below, otherwise the session has no key provider.
                    clientChannel.ITransportContext.IKeyStore.SetKey("/GARTEVO/SES", new KeyProvider_Basic());
                    clientChannel.ITransportContext.SecuritySessionParameters = new SecuritySessionParameters("/GARTEVO/SES", SecuritySessionAttributes.None, TimeSpan.MinValue);
                    clientChannel.ITransportContext.IParameterProvider[GenuineParameter.MaxContentSize] = maxContentSize;

                    // attach channel to .net remoting framework
                    ChannelServices.RegisterChannel(clientChannel, false);
                    // Subscribed once because the created flag guards this block;
                    // ProcessChannelEvent is never unsubscribed, including by DeleteClientChannel.
                    GenuineGlobalEventProvider.GenuineChannelsGlobalEvent += ProcessChannelEvent;
                }
            }
        }

        /// <summary>
        /// Removes the "genuine" channel. Not supported for the LDU0.
        /// </summary>
        public void DeleteClientChannel() {
            // The flag stays true after unregistering, so the channel is not recreated by a later
            // CreateClientChannel.
            if (clientChannelCreated) {
                ChannelServices.UnregisterChannel(clientChannel);
            }
        }

        /// <summary>
        /// Creates a genuine channel for server process side. Not supported for the LDU0.
        /// </summary>
        /// <param name="serverPort">number of the port passed to remoting framework</param>
        /// <returns>true, if channel creation was successful</returns>
        public bool CreateServerChannel(int serverPort) {
            throw new InvalidOperationException("Not provided by RemotingServiceBisProxyBehavior!");
        }

        /// <summary>
        /// Removes the channel from the remoting framework. Not supported for the LDU0.
        /// </summary>
        public void DeleteServerChannel() {
            throw new InvalidOperationException("Not provided by RemotingServiceBisProxyBehavior!");
        }

        /// <summary>
        /// Get a reference to an remoting object from the center server with using central server's New Session Control Object. 
        /// Not supported for the LDU0.
        /// </summary>
        /// <param name="remotedType">type of the service</param>
        /// <param name="HostUri">address of the .NET Remoting channel at the server.</param>
        /// <param name="remotedName">unique name of the service</param>
        /// <returns>Is thrown if result is something else than 'null'</returns>
        public object GetUnauthenticatedObject(Type remotedType, string HostUri, string remotedName) {
            throw new InvalidOperationException("Not provided by RemotingServiceBisProxyBehavior!");
        }

        /// <summary>
        /// Publishes a remoting name for an object. Not supported for the LDU0.
        /// </summary>
        /// <param name="remotedObject">remoted object to be published</param>
        /// <param name="remotedName">disjunctive remoting name</param>
        /// <returns>true, if remote object can be accessed</returns>
        public bool PublishObject(MarshalByRefObject remotedObject, string remotedName) {
            throw new InvalidOperationException("Not provided by RemotingServiceBisProxyBehavior!");
        }

        /// <summary>
        /// Disconnects an object from the remoting framework. Not supported for the LDU0.
        /// </summary>
        /// <param name="remotedObject">the object to disconnect</param>
        public bool DisconnectPublishedObject(MarshalByRefObject remotedObject) {
            throw new InvalidOperationException("Not provided by RemotingServiceBisProxyBehavior!");
        }

        /// <summary>
        /// Decreases the invoke timeout. Not supported for the LDU0.
        /// </summary>
        public void ReduceInvokeTimeout() {
            throw new InvalidOperationException("Not provided by RemotingServiceBisProxyBehavior!");
        }

        /// <summary>
        /// Sets the timeouts for all remoting channels
        /// </summary>
        /// <param name="timeout">[ms]</param>
        public void SetRemotingTimeouts(TimeSpan timeout) {
            throw new InvalidOperationException("Not provided by RemotingServiceBisProxyBehavior!");
        }

        /// <summary>
        /// Provides the network address of the central server as string (format: gtcp://127.0.0.1:14002/)
        /// </summary>
        /// <returns>gtcp address of central server</returns>
        public string CentralServerNetworkAddress() {
            throw new InvalidOperationException("Not provided by RemotingServiceBisProxyBehavior!");
        }

        public void CloseConnection(Uri uri) {
            throw new InvalidOperationException("Not provided by RemotingServiceBisProxyBehavior!");
        }

        /// <summary>
        /// Returns a reference to bouncer which in turn allows access to all
        /// service on that particular host
        /// </summary>
        /// <param name="remotedType"></param>
        /// <param name="hostUri"></param>
        private IServiceBouncerService GetBouncer(Type remotedType, string hostUri) {
            IServiceBouncerService bouncer;

            // A cached bouncer is keyed only by host URI; remotedType is used only the first time
            // a host is seen.
            lock (Bouncers) {
                if (!Bouncers.TryGetValue(hostUri, out bouncer)) {
                    // Activator.GetObject builds a proxy without contacting the host, so a wrong
                    // address shows up only when RequestService is called.
                    bouncer = (IServiceBouncerService)Activator.GetObject(remotedType, hostUri + "ServiceBouncerService.rem");
                    logger.InfoFormat("Trying to obtain bouncer for URI {0} ---> Success", hostUri);
                    Bouncers.Add(hostUri, bouncer);
                }
            }

            return bouncer;
        }

        /// <summary>
        /// Get a reference to a remoting object from the central server without using the central server's 
        /// New Session Control Object. Expects the remotedType and remotedName arguments to be the type and name 
        /// of the central server object. Not supported for the LDU0.
        /// </summary>
        /// <param name="remotedType">type of the service</param>
        /// <param name="remotedName">unique name of the service</param>
        /// <returns>reference to the object of this type, or null, if the service name is unknown</returns>
        public object GetObject(Type remotedType, string remotedName) {
            throw new InvalidOperationException("Not provided by RemotingServiceBisProxyBehavior!");
        }

        /// <summary>
        /// Get a reference to a remoting object from a remote host. Assumes you want to open a session with the remote host.
        /// </summary>
        /// <param name="remotedType">type of the service</param>
        /// <param name="hostUri">address of the .NET Remoting host (without .rem extension at the end)</param>
        /// <param name="remotedName">unique name of the service</param>
        /// <returns>a reference to the service (or null if the requested service does not exist)</returns>
        /// <exception cref="RemotingException">if you requested a service from a remote host which is not at the
        /// specified address returning 'null' for e.g: remotedType=C:/work/source/LDU0/Communication/CommunicationService.rem</exception>
        public object GetObject(Type remotedType, string hostUri, string remotedName) {
            if (!ConfigurationMode.Local) {
                // Normalizes to a trailing slash so the same host gives one cache key and the
                // bouncer path concatenates correctly.
                if (!hostUri.EndsWith("/")) {
                    hostUri = hostUri + "/";
                }
                // remotedType can be 'null' for not existing service in bouncer, see getBouncer
                IServiceBouncerService bouncer = GetBouncer(remotedType, hostUri);
                if (bouncer == null) {
                    return null;
                }

                try {
                    // To allow use of unauthorized service on server
                    object remotingObject = null;
                    remotingObject = bouncer.RequestService(remotedName);

                    if (remotingObject == null) {
                        logger.ErrorFormat("Bouncer refused service acces for {0}", remotedName);
                    }

                    return remotingObject;
                } catch (System.Runtime.Remoting.RemotingException ex) {
                    logger.Error("Remoting Exception. Propably wrong URI", ex);
                    throw;
                } catch (Belikov.GenuineChannels.OperationException ex) {
                    logger.Error("Belikov Exception!", ex);
                    throw;
                } catch {
                    return null;
                }
            } else {
                // Local mode bypasses the bouncer and hostUri entirely and resolves the service by
                // name only.
                return LocalServiceProvider.GetService(remotedName);
            }
        }
        #endregion

        #region IReconnectionProvider  Members

        /// <summary>
        /// Reconnect to the central server. Not supported for the LDU0.
        /// </summary>
        /// <param name="newRemoteIp">ip of the new central server. If it's null, the old ip will be used.</param>
        public void ReconnectWithNewUri(string newRemoteIp) {
            throw new InvalidOperationException("Not provided by RemotingServiceBisProxyBehavior!");
        }
        #endregion

        #region IDisconnectFromServerProvider Members

        /// <summary>
        /// Disconnect the client channel to allow closing the c.channel. Not supported for the LDU0.
        /// </summary>
        public void DisconnectFromServer() {
            throw new InvalidOperationException("Not provided by RemotingServiceBisProxyBehavior!");
        }
        #endregion
    }
}
