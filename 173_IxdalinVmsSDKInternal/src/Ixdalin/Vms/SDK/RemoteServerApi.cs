namespace Ixdalin.Vms.SDK
{
    using System;
    using System.Collections;
    using System.Linq;
    using System.Runtime.Remoting;
    using System.Runtime.Remoting.Channels;
    using System.Security.Authentication;
    using System.Threading;
    using Belikov.GenuineChannels;
    using Belikov.GenuineChannels.DotNetRemotingLayer;
    using Belikov.GenuineChannels.GenuineTcp;
    using Ixdalin.Vms.SDK.Internal;

    /// <summary>
    /// The SDK's way to a server over "gtcp://host:port/": logs the user on and hands out the server's managers.
    /// The connection is watched: once the server has answered (the channel opened the connection, or a check came
    /// through), a broken connection (a failed check, the channel reconnecting or reporting the connection lost)
    /// raises ConnectionLostEvent, once per instance.
    /// Registered receivers are gone then, so the caller makes a new instance and registers again.
    /// </summary>
    public class RemoteServerApi
    {
        /// <summary>
        /// How often the server is called to see that the connection still stands.
        /// </summary>
        private const int ConnectionCheckIntervalInMs = 2000;

        private static readonly object ChannelLock = new object();

        private readonly Timer connectionCheckTimer;

        private readonly string connectionUrl;

        private readonly IEventManager remoteEventManager;

        private readonly IEventManager eventManager;

        private int serverReached;

        private int connectionLost;

        /// <summary>
        /// Logs the user on at the server "host:port" and fetches its event manager.
        /// </summary>
        public RemoteServerApi(string serverAddress, string user, string password)
            : this()
        {
            this.connectionUrl = string.Format(@"gtcp://{0}/", serverAddress);
            if (!RemoteServiceProvider.Authenticate(this.connectionUrl, user, password))
            {
                throw new SdkException(new AuthenticationException("The server " + this.connectionUrl + " refused the login of '" + user + "'."));
            }

            this.remoteEventManager = RemoteServiceProvider.GetObject<IEventManager>(this.connectionUrl);
            this.eventManager = new EventManagerProxy(this.remoteEventManager);
        }

        /// <summary>
        /// For a derived class that reaches its server objects itself: opens the channel and watches the
        /// connection to ConnectionUrl.
        /// </summary>
        protected RemoteServerApi()
        {
            RegisterChannel();
            GenuineGlobalEventProvider.GenuineChannelsGlobalEvent += this.OnChannelEvent;
            this.connectionCheckTimer = new Timer(this.CheckConnection, null, ConnectionCheckIntervalInMs, ConnectionCheckIntervalInMs);
        }

        /// <summary>
        /// Raised once, on a thread of the channel or of the connection check, when the connection to the server is lost.
        /// </summary>
        public event EventHandler ConnectionLostEvent;

        public virtual IEventManager EventManager
        {
            get { return this.eventManager; }
        }

        /// <summary>
        /// "gtcp://host:port/" of the server.
        /// </summary>
        protected virtual string ConnectionUrl
        {
            get { return this.connectionUrl; }
        }

        /// <summary>
        /// A client channel (on a free port, so the server can call receivers back) unless one is registered.
        /// </summary>
        private static void RegisterChannel()
        {
            lock (ChannelLock)
            {
                if (ChannelServices.RegisteredChannels.OfType<GenuineTcpChannel>().Any())
                {
                    return;
                }

                IDictionary properties = new Hashtable();
                properties["name"] = "RemoteServerApi";
                ChannelServices.RegisterChannel(new GenuineTcpChannel(properties, null, null), false);
            }
        }

        /// <summary>
        /// Calls the server's event manager; a call that fails after one has come through means the connection is lost.
        /// </summary>
        private void CheckConnection(object state)
        {
            var remoteObject = (this.remoteEventManager ?? this.EventManager) as MarshalByRefObject;
            if (remoteObject == null || !RemotingServices.IsTransparentProxy(remoteObject) || this.connectionLost != 0)
            {
                return;
            }

            try
            {
                remoteObject.GetLifetimeService();
                Interlocked.Exchange(ref this.serverReached, 1);
            }
            catch (Exception)
            {
                if (this.serverReached != 0)
                {
                    this.OnConnectionLost();
                }
            }
        }

        private void OnChannelEvent(object sender, GenuineEventArgs e)
        {
            if (e.HostInformation == null || this.ConnectionUrl == null
                || !string.Equals(e.HostInformation.Url, this.ConnectionUrl, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            if (e.EventType == GenuineEventType.ConnectionOpened || e.EventType == GenuineEventType.NewSession)
            {
                Interlocked.Exchange(ref this.serverReached, 1);
                return;
            }

            if (this.serverReached == 0)
            {
                return;
            }

            switch (e.EventType)
            {
                case GenuineEventType.ReconnectionProcessStarted:
                case GenuineEventType.ConnectionClosed:
                case GenuineEventType.PingFailed:
                case GenuineEventType.CONNECTION_LOST:
                    this.OnConnectionLost();
                    break;
            }
        }

        private void OnConnectionLost()
        {
            if (Interlocked.Exchange(ref this.connectionLost, 1) != 0)
            {
                return;
            }

            GenuineGlobalEventProvider.GenuineChannelsGlobalEvent -= this.OnChannelEvent;
            this.connectionCheckTimer.Dispose();

            var handler = this.ConnectionLostEvent;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
