// Stand-in for Belikov.GenuineChannels: the channel sinks next to the wrapped TcpChannel's transport.
// Client side (a call to "gtcp://host:port/"): the request is refused if larger than MaxContentSize; it is sent on a
// GenuineThreadPool thread and the call fails with an OperationException after the invocation timeout. The first
// answer from a host raises ConnectionOpened, and NewSession when the server's session id is new to this client (its
// first answer, or the server started anew). A call that cannot reach a host not reached before raises
// ConnectionFailed and throws GenuineExceptions.CanNotConnectToRemoteHost. When the socket to a reached host fails,
// ReconnectionProcessStarted is raised and the host's port is tried (ReconnectionTries, SleepBetweenReconnections,
// ConnectTimeout, MaxTimeSpanToReconnect); if it answers, the request is sent once more (and ConnectionOpened raised),
// otherwise ReconnctionProcessFailed, ConnectionFailed and CONNECTION_LOST are raised, the host is forgotten and the
// call throws an OperationException.
// Server side: each request names the calling channel; a caller not known yet becomes a known host (ConnectionOpened,
// NewSession), and while its call runs GenuineUtility.CurrentRemoteHost is that host.
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.ExceptionServices;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;
using System.Threading;
using Belikov.GenuineChannels.DotNetRemotingLayer;
using Belikov.GenuineChannels.Logbook;
using Belikov.GenuineChannels.Messaging;
using Belikov.GenuineChannels.Parameters;
using Belikov.GenuineChannels.Security;
using Belikov.GenuineChannels.TransportContext;
using Belikov.GenuineChannels.Utilities;

namespace Belikov.GenuineChannels.GenuineTcp
{
    internal sealed class ClientSinkProvider : IClientChannelSinkProvider
    {
        private readonly GenuineTransportContext context;

        internal ClientSinkProvider(GenuineTransportContext context)
        {
            this.context = context;
        }

        public IClientChannelSinkProvider Next { get; set; }

        public IClientChannelSink CreateSink(IChannelSender channel, string url, object remoteChannelData) =>
            new ClientSink(context, HostInformation.AuthorityOf(url), Next.CreateSink(channel, url, remoteChannelData));
    }

    internal sealed class ClientSink : IClientChannelSink
    {
        internal const string ClientIdHeader = "GenuineClientId";
        internal const string SessionIdHeader = "GenuineSessionId";

        private readonly GenuineTransportContext context;
        private readonly string authority;
        private readonly IClientChannelSink next;

        internal ClientSink(GenuineTransportContext context, string authority, IClientChannelSink next)
        {
            this.context = context;
            this.authority = authority;
            this.next = next;
        }

        public IClientChannelSink NextChannelSink => next;

        public IDictionary Properties => null;

        public void ProcessMessage(IMessage msg, ITransportHeaders requestHeaders, Stream requestStream, out ITransportHeaders responseHeaders, out Stream responseStream)
        {
            HostInformation host = context.KnownHosts.GetOrAdd(authority,
                () => new HostInformation(context, authority, GenuineTcpChannel.Scheme + authority + "/", HostInformation.ResolveEndPoint(authority)), out _);
            requestHeaders[ClientIdHeader] = context.LocalId;
            CheckSize(requestStream);
            long start = requestStream.CanSeek ? requestStream.Position : 0;

            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    Send(msg, requestHeaders, requestStream, out responseHeaders, out responseStream);
                    break;
                }
                catch (Exception ex) when (!(ex is OperationException))
                {
                    GenuineLoggingServices.Write("Connection", "Call to " + host + " failed: " + ex.Message);
                    if (attempt == 0 && !host.Connected)
                    {
                        Fire(GenuineEventType.ConnectionFailed, host);
                        context.KnownHosts.Remove(host);
                        throw new GenuineExceptions.CanNotConnectToRemoteHost(host.Url, ex);
                    }
                    if (attempt == 0)
                    {
                        host.Connected = false;
                        Fire(GenuineEventType.ReconnectionProcessStarted, host);
                    }
                    if (attempt > 0 || !requestStream.CanSeek || !Reconnect(host))
                    {
                        Fire(GenuineEventType.ReconnctionProcessFailed, host);
                        Fire(GenuineEventType.ConnectionFailed, host);
                        Fire(GenuineEventType.CONNECTION_LOST, host);
                        context.KnownHosts.Remove(host);
                        throw new OperationException("The connection to " + host.Url + " is lost.", ex);
                    }
                    requestStream.Position = start;
                }
            }

            if (!host.Connected)
            {
                host.Connected = true;
                Fire(GenuineEventType.ConnectionOpened, host);
            }
            string sessionId = responseHeaders?[SessionIdHeader] as string;
            if (sessionId != null && sessionId != host.RemoteSessionId)
            {
                host.RemoteSessionId = sessionId;
                Fire(GenuineEventType.NewSession, host);
            }
            CheckSize(responseStream);
        }

        /// <summary>Sends on a pool thread and waits at most the invocation timeout for the answer.</summary>
        private void Send(IMessage msg, ITransportHeaders requestHeaders, Stream requestStream, out ITransportHeaders responseHeaders, out Stream responseStream)
        {
            TimeSpan timeout = SecurityContextKeeper.Current?.Timeout ?? TimeSpan.MinValue;
            if (timeout <= TimeSpan.Zero)
                timeout = context.SecuritySessionParameters?.Timeout ?? TimeSpan.MinValue;
            if (timeout <= TimeSpan.Zero)
                timeout = context.Parameters.GetTimeSpan(GenuineParameter.InvocationTimeout);

            ITransportHeaders headers = null;
            Stream stream = null;
            Exception error = null;
            var done = new ManualResetEventSlim();
            GenuineThreadPool.Run(() =>
            {
                try
                {
                    next.ProcessMessage(msg, requestHeaders, requestStream, out headers, out stream);
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                done.Set();
            });
            if (!done.Wait(timeout > TimeSpan.Zero ? timeout : Timeout.InfiniteTimeSpan))
                throw new OperationException("The call to " + authority + " got no answer within " + timeout + ".");
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
            responseHeaders = headers;
            responseStream = stream;
        }

        /// <summary>Tries to open a socket to the host again, as the reconnection parameters say.</summary>
        private bool Reconnect(HostInformation host)
        {
            var endPoint = host.PhysicalAddress as IPEndPoint;
            ParameterProvider parameters = context.Parameters;
            DateTime deadline = DateTime.UtcNow + parameters.GetTimeSpan(GenuineParameter.MaxTimeSpanToReconnect);
            for (int i = 0; endPoint != null && i < parameters.GetInt(GenuineParameter.ReconnectionTries) && DateTime.UtcNow < deadline; i++)
            {
                if (i > 0)
                    Thread.Sleep(parameters.GetTimeSpan(GenuineParameter.SleepBetweenReconnections));
                using (var client = new TcpClient(endPoint.AddressFamily))
                {
                    try
                    {
                        if (client.ConnectAsync(endPoint.Address, endPoint.Port).Wait(parameters.GetTimeSpan(GenuineParameter.ConnectTimeout)))
                            return true;
                    }
                    catch (AggregateException)
                    {
                    }
                }
            }
            return false;
        }

        private void CheckSize(Stream stream)
        {
            int max = context.Parameters.GetInt(GenuineParameter.MaxContentSize);
            if (stream != null && stream.CanSeek && stream.Length > max)
                throw new OperationException("The message to " + authority + " has " + stream.Length + " bytes, more than MaxContentSize (" + max + ").");
        }

        private void Fire(GenuineEventType eventType, HostInformation host) => GenuineGlobalEventProvider.Fire(context.Channel, eventType, host);

        /// <summary>
        /// Asynchronous and one-way calls get only the client id here: no size check, no invocation
        /// timeout, no reconnection, no known host and no connection events, whereas Genuine
        /// Channels handles the messages of a connection the same way whether a synchronous or an
        /// asynchronous call sent them.
        /// </summary>
        public void AsyncProcessRequest(IClientChannelSinkStack sinkStack, IMessage msg, ITransportHeaders headers, Stream stream)
        {
            headers[ClientIdHeader] = context.LocalId;
            next.AsyncProcessRequest(sinkStack, msg, headers, stream);
        }

        public void AsyncProcessResponse(IClientResponseChannelSinkStack sinkStack, object state, ITransportHeaders headers, Stream stream) =>
            sinkStack.AsyncProcessResponse(headers, stream);

        public Stream GetRequestStream(IMessage msg, ITransportHeaders headers) => null;
    }

    internal sealed class ServerSinkProvider : IServerChannelSinkProvider
    {
        private readonly GenuineTransportContext context;

        internal ServerSinkProvider(GenuineTransportContext context)
        {
            this.context = context;
        }

        public IServerChannelSinkProvider Next { get; set; }

        public void GetChannelData(IChannelDataStore channelData)
        {
        }

        public IServerChannelSink CreateSink(IChannelReceiver channel) => new ServerSink(context, Next.CreateSink(channel));
    }

    internal sealed class ServerSink : IServerChannelSink
    {
        private readonly GenuineTransportContext context;
        private readonly IServerChannelSink next;

        internal ServerSink(GenuineTransportContext context, IServerChannelSink next)
        {
            this.context = context;
            this.next = next;
        }

        public IServerChannelSink NextChannelSink => next;

        public IDictionary Properties => null;

        public ServerProcessing ProcessMessage(IServerChannelSinkStack sinkStack, IMessage requestMsg, ITransportHeaders requestHeaders, Stream requestStream,
            out IMessage responseMsg, out ITransportHeaders responseHeaders, out Stream responseStream)
        {
            string clientId = requestHeaders[ClientSink.ClientIdHeader] as string ?? "connection" + requestHeaders[CommonTransportKeys.ConnectionId];
            var address = requestHeaders[CommonTransportKeys.IPAddress] as IPAddress;
            HostInformation host = context.KnownHosts.GetOrAdd("in:" + clientId,
                () => new HostInformation(context, "in:" + clientId, GenuineTcpChannel.Scheme + clientId + "/", address == null ? null : new IPEndPoint(address, 0)), out bool added);
            if (added)
            {
                GenuineGlobalEventProvider.Fire(context.Channel, GenuineEventType.ConnectionOpened, host);
                GenuineGlobalEventProvider.Fire(context.Channel, GenuineEventType.NewSession, host);
            }

            // The wrapped client transport sends a "gtcp://" address whole; the TcpChannel resolves objects by "tcp://".
            string tcpUri = GenuineTcpChannel.ToTcp(requestHeaders[CommonTransportKeys.RequestUri] as string);
            if (tcpUri != null)
                requestHeaders[CommonTransportKeys.RequestUri] = tcpUri;

            Message previous = GenuineUtility.SetCurrentMessage(new Message(host));
            ServerProcessing processing;
            try
            {
                processing = next.ProcessMessage(sinkStack, requestMsg, requestHeaders, requestStream, out responseMsg, out responseHeaders, out responseStream);
            }
            finally
            {
                GenuineUtility.SetCurrentMessage(previous);
            }
            if (responseHeaders != null)
                responseHeaders[ClientSink.SessionIdHeader] = context.SessionId;
            return processing;
        }

        public void AsyncProcessResponse(IServerResponseChannelSinkStack sinkStack, object state, IMessage msg, ITransportHeaders headers, Stream stream) =>
            sinkStack.AsyncProcessResponse(msg, headers, stream);

        public Stream GetResponseStream(IServerResponseChannelSinkStack sinkStack, object state, IMessage msg, ITransportHeaders headers) => null;
    }
}
