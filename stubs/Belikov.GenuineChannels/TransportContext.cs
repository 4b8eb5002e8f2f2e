// Stand-in for Belikov.GenuineChannels: the transport context of a GenuineTcpChannel (its known hosts, connection
// manager, parameters, key store and security session parameters) and HostInformation, one remote host. A server the
// channel calls is known by its address ("gtcp://host:port/"); a client that calls in is known by the id its channel
// sends with each request ("gtcp://<id>/"), with the client's IP address (port 0: TcpChannel does not tell the
// remote port). A HostInformation holds named values for the session with that host (GenuineUtility.CurrentSession).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Belikov.GenuineChannels.Connection;
using Belikov.GenuineChannels.GenuineTcp;
using Belikov.GenuineChannels.Parameters;
using Belikov.GenuineChannels.Security;

namespace Belikov.GenuineChannels.TransportContext
{
    public interface ITransportContextProvider
    {
        ITransportContext ITransportContext { get; }
    }

    public interface ITransportContext : ISetSecuritySession
    {
        ConnectionManager ConnectionManager { get; }

        KnownHosts KnownHosts { get; }

        IParameterProvider IParameterProvider { get; }

        IKeyStore IKeyStore { get; }
    }

    internal sealed class GenuineTransportContext : ITransportContext
    {
        internal GenuineTransportContext(GenuineTcpChannel channel)
        {
            Channel = channel;
            ConnectionManager = new ConnectionManager(this);
        }

        internal GenuineTcpChannel Channel { get; }

        /// <summary>Sent with each request, so the server knows this channel as one client.</summary>
        internal string LocalId { get; } = Guid.NewGuid().ToString("N");

        /// <summary>Sent with each response; a new value tells a client that the server started anew.</summary>
        internal string SessionId { get; } = Guid.NewGuid().ToString("N");

        internal ParameterProvider Parameters { get; } = new ParameterProvider();

        public ConnectionManager ConnectionManager { get; }

        public KnownHosts KnownHosts { get; } = new KnownHosts();

        public IParameterProvider IParameterProvider => Parameters;

        public IKeyStore IKeyStore { get; } = new KeyStore();

        public SecuritySessionParameters SecuritySessionParameters { get; set; }
    }

    public class HostInformation
    {
        private readonly Hashtable values = Hashtable.Synchronized(new Hashtable());

        internal HostInformation(ITransportContext context, string key, string uri, object physicalAddress)
        {
            ITransportContext = context;
            Key = key;
            Uri = uri;
            PhysicalAddress = physicalAddress;
        }

        internal string Key { get; }

        /// <summary>Set once a call reached the host; cleared when its connection broke.</summary>
        internal bool Connected { get; set; }

        internal string RemoteSessionId { get; set; }

        public ITransportContext ITransportContext { get; }

        public string Uri { get; }

        public string Url => Uri;

        public string PrimaryUri => Uri;

        /// <summary>The host's IPEndPoint.</summary>
        public object PhysicalAddress { get; }

        public object this[string name]
        {
            get { return values[name]; }
            set { values[name] = value; }
        }

        public override string ToString() => Uri;

        /// <summary>The IPEndPoint of "host:port", or null if the host name does not resolve.</summary>
        internal static IPEndPoint ResolveEndPoint(string authority)
        {
            int colon = authority.LastIndexOf(':');
            string host = authority.Substring(0, colon);
            int port = int.Parse(authority.Substring(colon + 1));
            try
            {
                IPAddress address;
                if (!IPAddress.TryParse(host, out address))
                    address = Dns.GetHostAddresses(host).OrderBy(a => a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork ? 0 : 1).First();
                return new IPEndPoint(address, port);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>"host:port" of "gtcp://host:port/..." or "tcp://host:port/...".</summary>
        internal static string AuthorityOf(string url)
        {
            int start = url.IndexOf("://", StringComparison.Ordinal) + 3;
            int end = url.IndexOf('/', start);
            return end < 0 ? url.Substring(start) : url.Substring(start, end - start);
        }
    }

    public class KnownHosts
    {
        private readonly Dictionary<string, HostInformation> hosts = new Dictionary<string, HostInformation>();

        public HostList GetKnownHosts()
        {
            lock (hosts)
                return new HostList(hosts.Values);
        }

        internal HostInformation Find(string key)
        {
            lock (hosts)
                return hosts.TryGetValue(key, out var host) ? host : null;
        }

        internal HostInformation GetOrAdd(string key, Func<HostInformation> create, out bool added)
        {
            lock (hosts)
            {
                added = !hosts.TryGetValue(key, out var host);
                if (added)
                    hosts.Add(key, host = create());
                return host;
            }
        }

        internal bool Remove(HostInformation host)
        {
            lock (hosts)
                return hosts.TryGetValue(host.Key, out var known) && known == host && hosts.Remove(host.Key);
        }
    }

    /// <summary>
    /// The known hosts; callers take them as an ArrayList (188) or as a HostInformation[] (205).
    /// </summary>
    public class HostList : ArrayList
    {
        internal HostList(ICollection hosts) : base(hosts)
        {
        }

        public static implicit operator HostInformation[](HostList list) => (HostInformation[])list.ToArray(typeof(HostInformation));
    }
}
