// Stand-in for Belikov.GenuineChannels: GenuineTcpChannel, the "gtcp://" channel, built on .NET Remoting's own
// TcpChannel (System.Runtime.Remoting.Channels.Tcp). An address "gtcp://host:port/name" is handed to the wrapped
// TcpChannel as "tcp://host:port/name", so every call crosses a real TCP socket; the ObjRefs it hands out name
// "gtcp://" addresses again. Of the properties, name, priority, port, bindTo, machineName, useIpAddress and
// rejectRemoteRequests go to the TcpChannel; InvocationTimeout, ConnectTimeout, ReconnectionTries,
// SleepBetweenReconnections, MaxTimeSpanToReconnect and MaxContentSize go to the parameter provider; other keys
// (MaxQueuedItems) are not used. A channel without "port" listens on a free port, so the objects it hands out
// (callbacks) can be called back. Connection events: see Sinks.cs.
using System;
using System.Collections;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Messaging;
using Belikov.GenuineChannels.TransportContext;

namespace Belikov.GenuineChannels.GenuineTcp
{
    public class GenuineTcpChannel : IChannelSender, IChannelReceiver, ITransportContextProvider
    {
        internal const string Scheme = "gtcp://";
        private const string TcpScheme = "tcp://";
        private static readonly string[] TcpChannelKeys = { "name", "priority", "port", "bindTo", "machineName", "useIpAddress", "rejectRemoteRequests" };

        private readonly TcpChannel channel;
        private readonly GenuineTransportContext context;

        public GenuineTcpChannel(IDictionary properties, IClientChannelSinkProvider clientSinkProvider, IServerChannelSinkProvider serverSinkProvider)
        {
            context = new GenuineTransportContext(this);
            var tcpProperties = new Hashtable { { "port", 0 } };
            foreach (DictionaryEntry entry in properties)
            {
                string key = Array.Find(TcpChannelKeys, k => string.Equals(k, entry.Key.ToString(), StringComparison.OrdinalIgnoreCase));
                if (key != null)
                    tcpProperties[key] = entry.Value;
                else
                    context.Parameters.Set(entry.Key.ToString(), entry.Value);
            }

            // Our sinks sit next to the transport: the client sink after the caller's formatter chain, the server
            // sink before the caller's chain, so they see every message with its transport headers.
            IClientChannelSinkProvider clientChain = clientSinkProvider ?? new BinaryClientFormatterSinkProvider();
            IClientChannelSinkProvider last = clientChain;
            while (last.Next != null)
                last = last.Next;
            last.Next = new ClientSinkProvider(context);
            var serverChain = new ServerSinkProvider(context) { Next = serverSinkProvider ?? GenuineUtility.GetDefaultServerSinkChain() };

            channel = new TcpChannel(tcpProperties, clientChain, serverChain);
        }

        public ITransportContext ITransportContext => context;

        public string ChannelName => channel.ChannelName;

        public int ChannelPriority => channel.ChannelPriority;

        public object ChannelData
        {
            get
            {
                var data = channel.ChannelData as IChannelDataStore;
                return data == null ? null : new ChannelDataStore(Array.ConvertAll(data.ChannelUris, ToGtcp));
            }
        }

        public string Parse(string url, out string objectURI)
        {
            objectURI = null;
            string tcpUrl = ToTcp(url);
            return tcpUrl == null ? null : ToGtcp(channel.Parse(tcpUrl, out objectURI));
        }

        public IMessageSink CreateMessageSink(string url, object remoteChannelData, out string objectURI)
        {
            objectURI = null;
            if (url == null && remoteChannelData is IChannelDataStore data)
                url = Array.Find(data.ChannelUris, u => ToTcp(u) != null);
            string tcpUrl = ToTcp(url);
            return tcpUrl == null ? null : channel.CreateMessageSink(tcpUrl, null, out objectURI);
        }

        public string[] GetUrlsForUri(string objectURI) => Array.ConvertAll(channel.GetUrlsForUri(objectURI), ToGtcp);

        public void StartListening(object data) => channel.StartListening(data);

        public void StopListening(object data) => channel.StopListening(data);

        internal static string ToTcp(string url) =>
            url != null && url.StartsWith(Scheme, StringComparison.OrdinalIgnoreCase) ? TcpScheme + url.Substring(Scheme.Length) : null;

        private static string ToGtcp(string url) =>
            url != null && url.StartsWith(TcpScheme, StringComparison.OrdinalIgnoreCase) ? Scheme + url.Substring(TcpScheme.Length) : url;
    }
}
