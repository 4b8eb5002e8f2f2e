// Stand-in for Belikov.GenuineChannels: GenuineUtility (what a remote call knows about its caller, the server sink
// chain), the channel's exceptions and Messaging.Message. The caller of the current call is set by the server sink
// (Sinks.cs) for the thread that runs the call; outside a remote call CurrentRemoteHost, CurrentSession and
// CurrentMessage are null.
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using Belikov.GenuineChannels.GenuineTcp;
using Belikov.GenuineChannels.Messaging;
using Belikov.GenuineChannels.TransportContext;

namespace Belikov.GenuineChannels
{
    public static class GenuineUtility
    {
        [ThreadStatic]
        private static Message currentMessage;

        /// <summary>The host whose call this thread is running.</summary>
        public static HostInformation CurrentRemoteHost => currentMessage?.Sender;

        /// <summary>The session with the calling host: its HostInformation, whose values live as long as the host is known.</summary>
        public static HostInformation CurrentSession => CurrentRemoteHost;

        public static Message CurrentMessage => currentMessage;

        public static string FetchCurrentRemoteUri() => CurrentRemoteHost?.Uri;

        /// <summary>The binary formatter that deserializes any type (the clients send binary-formatted messages).</summary>
        public static IServerChannelSinkProvider GetDefaultServerSinkChain() =>
            new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full };

        /// <summary>The host a proxy leads to: the one a registered channel knows, else a new one for its address; null for a local object.</summary>
        public static HostInformation FetchHostInformationFromMbr(MarshalByRefObject mbr)
        {
            if (!RemotingServices.IsTransparentProxy(mbr))
                return null;
            string url = RemotingServices.GetObjectUri(mbr);
            if (url == null || url.IndexOf("://", StringComparison.Ordinal) < 0)
            {
                var store = RemotingServices.GetObjRefForProxy(mbr)?.ChannelInfo?.ChannelData is object[] data
                    ? Array.Find(data, d => d is IChannelDataStore) as IChannelDataStore : null;
                url = store == null ? null : Array.Find(store.ChannelUris, u => GenuineTcpChannel.ToTcp(u) != null);
            }
            if (url == null)
                return null;
            string authority = HostInformation.AuthorityOf(url);
            foreach (IChannel channel in ChannelServices.RegisteredChannels)
            {
                HostInformation known = (channel as GenuineTcpChannel)?.ITransportContext.KnownHosts.Find(authority);
                if (known != null)
                    return known;
            }
            return new HostInformation(null, authority, GenuineTcpChannel.Scheme + authority + "/", HostInformation.ResolveEndPoint(authority));
        }

        /// <summary>Makes the message the one the current thread runs; returns the one it ran before.</summary>
        internal static Message SetCurrentMessage(Message message)
        {
            Message previous = currentMessage;
            currentMessage = message;
            return previous;
        }
    }

    [Serializable]
    public class OperationException : Exception
    {
        public OperationException(string message, Exception innerException = null) : base(message, innerException)
        {
        }

        protected OperationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    public static class GenuineExceptions
    {
        /// <summary>A call could not reach a host it had not reached before.</summary>
        [Serializable]
        public class CanNotConnectToRemoteHost : OperationException
        {
            public CanNotConnectToRemoteHost(string url, Exception innerException)
                : base("Can not connect to the remote host " + url + ": " + innerException.Message, innerException)
            {
            }

            protected CanNotConnectToRemoteHost(SerializationInfo info, StreamingContext context) : base(info, context)
            {
            }
        }
    }
}

namespace Belikov.GenuineChannels.Messaging
{
    /// <summary>The remote call that the current thread runs.</summary>
    public sealed class Message
    {
        internal Message(HostInformation sender)
        {
            Sender = sender;
        }

        internal HostInformation Sender { get; }
    }
}
