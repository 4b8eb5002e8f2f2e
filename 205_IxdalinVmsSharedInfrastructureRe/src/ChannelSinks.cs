/*
 * Two remoting sinks, one on each side of a call. The client profiler wraps the sink chain built
 * by its Next provider, times each call and writes one log line through Log. The server exception
 * handler forwards each request first, then inspects the returned message. It logs a failed
 * remoted method and, when the exception type cannot be serialized, swaps it for a
 * RemotingException the client can deserialize. Both sinks pass asynchronous responses through
 * unchanged.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;
using log4net;

namespace Ixdalin.Vms.Shared.Infrastructure.Remoting
{
    /// <summary>
    /// Client sink provider that logs each remoting call: method, request size and duration (and
    /// the caller's stack if showCallstack). It goes in front of the formatter sink provider
    /// (its Next), so it sees each call's serialized request.
    /// </summary>
    public class MessageProfilerSinkProvider : IClientChannelSinkProvider
    {
        private readonly bool showCallstack;

        public MessageProfilerSinkProvider(bool showCallstack)
        {
            this.showCallstack = showCallstack;
        }

        public IClientChannelSinkProvider Next { get; set; }

        /// <summary>
        /// Next must be set. The profiler wraps the sink the next provider builds for the same
        /// channel and URL, so it sits ahead of that sink in the chain.
        /// </summary>
        public IClientChannelSink CreateSink(IChannelSender channel, string url, object remoteChannelData)
        {
            return new MessageProfilerSink(Next.CreateSink(channel, url, remoteChannelData), showCallstack);
        }

        private sealed class MessageProfilerSink : IMessageSink, IClientChannelSink
        {
            private static readonly ILog Logger = LogManager.GetLogger(typeof(MessageProfilerSinkProvider));

            private readonly IClientChannelSink next;
            private readonly bool showCallstack;

            public MessageProfilerSink(IClientChannelSink next, bool showCallstack)
            {
                this.next = next;
                this.showCallstack = showCallstack;
            }

            public IClientChannelSink NextChannelSink { get { return next; } }

            /// <summary>
            /// Null when the next sink is not also an IMessageSink; both message-sink paths below
            /// call through it without checking.
            /// </summary>
            public IMessageSink NextSink { get { return next as IMessageSink; } }

            public IDictionary Properties { get { return null; } }

            public IMessage SyncProcessMessage(IMessage msg)
            {
                var stopwatch = Stopwatch.StartNew();
                // The time covers the whole downstream call, and nothing is logged if it throws.
                // No serialized stream exists at this level, hence -1 bytes.
                IMessage response = NextSink.SyncProcessMessage(msg);
                Log(msg, -1, stopwatch.ElapsedMilliseconds);
                return response;
            }

            public IMessageCtrl AsyncProcessMessage(IMessage msg, IMessageSink replySink)
            {
                // Logged at dispatch with 0 ms, because the reply arrives later through replySink
                // and is not timed.
                Log(msg, -1, 0);
                return NextSink.AsyncProcessMessage(msg, replySink);
            }

            public void ProcessMessage(IMessage msg, ITransportHeaders requestHeaders, Stream requestStream, out ITransportHeaders responseHeaders, out Stream responseStream)
            {
                var stopwatch = Stopwatch.StartNew();
                next.ProcessMessage(msg, requestHeaders, requestStream, out responseHeaders, out responseStream);
                // The length is read only from seekable streams; any other stream is reported as
                // -1 bytes.
                Log(msg, requestStream != null && requestStream.CanSeek ? requestStream.Length : -1, stopwatch.ElapsedMilliseconds);
            }

            public void AsyncProcessRequest(IClientChannelSinkStack sinkStack, IMessage msg, ITransportHeaders headers, Stream stream)
            {
                // Logged before forwarding with 0 ms, since completion comes back through
                // AsyncProcessResponse, which does not log.
                Log(msg, stream != null && stream.CanSeek ? stream.Length : -1, 0);
                next.AsyncProcessRequest(sinkStack, msg, headers, stream);
            }

            public void AsyncProcessResponse(IClientResponseChannelSinkStack sinkStack, object state, ITransportHeaders headers, Stream stream)
            {
                // Hands the response up the sink stack unchanged.
                sinkStack.AsyncProcessResponse(headers, stream);
            }

            public Stream GetRequestStream(IMessage msg, ITransportHeaders headers)
            {
                return next.GetRequestStream(msg, headers);
            }

            private void Log(IMessage msg, long requestBytes, long milliseconds)
            {
                var call = msg as IMethodMessage;
                // TypeName is assembly-qualified, and splitting on ',' keeps only the type name.
                // For example, 'Ns.Svc, Asm' with method Run gives 'Ns.Svc.Run'.
                string method = call == null ? "?" : call.TypeName.Split(',')[0] + "." + call.MethodName;
                if (showCallstack)
                {
                    // StackTrace(2, false) skips Log and the sink method that called it, so the
                    // trace starts at the caller and has no file or line info.
                    Logger.InfoFormat("Remoting call {0} to {1}: {2} bytes, {3} ms{4}{5}", method, call == null ? "?" : call.Uri, requestBytes, milliseconds, Environment.NewLine, new StackTrace(2, false));
                }
                else
                {
                    Logger.InfoFormat("Remoting call {0} to {1}: {2} bytes, {3} ms", method, call == null ? "?" : call.Uri, requestBytes, milliseconds);
                }
            }
        }
    }

    /// <summary>
    /// Server sink provider placed after the formatter: an exception thrown by a remoted method is
    /// logged on the server, and one whose type cannot be serialized is passed back to the client as
    /// a RemotingException with its type and message, so the client still gets the error.
    /// </summary>
    public class ExceptionHandlerChannelSinkProvider : IServerChannelSinkProvider
    {
        public IServerChannelSinkProvider Next { get; set; }

        public void GetChannelData(IChannelDataStore channelData)
        {
        }

        public IServerChannelSink CreateSink(IChannelReceiver channel)
        {
            return new ExceptionHandlerSink(Next == null ? null : Next.CreateSink(channel));
        }

        private sealed class ExceptionHandlerSink : BaseChannelSinkWithProperties, IServerChannelSink
        {
            private static readonly ILog Logger = LogManager.GetLogger(typeof(ExceptionHandlerChannelSinkProvider));

            private readonly IServerChannelSink next;

            public ExceptionHandlerSink(IServerChannelSink next)
            {
                this.next = next;
            }

            public IServerChannelSink NextChannelSink { get { return next; } }

            public ServerProcessing ProcessMessage(IServerChannelSinkStack sinkStack, IMessage requestMsg, ITransportHeaders requestHeaders, Stream requestStream,
                out IMessage responseMsg, out ITransportHeaders responseHeaders, out Stream responseStream)
            {
                // The call runs first and the response is inspected afterwards; a remoted method's
                // exception arrives inside the return message rather than being thrown here.
                ServerProcessing processing = next.ProcessMessage(sinkStack, requestMsg, requestHeaders, requestStream, out responseMsg, out responseHeaders, out responseStream);

                var methodReturn = responseMsg as IMethodReturnMessage;
                if (methodReturn != null && methodReturn.Exception != null)
                {
                    Exception exception = methodReturn.Exception;
                    Logger.Warn(string.Format("Remoted call {0}.{1} failed", methodReturn.TypeName.Split(',')[0], methodReturn.MethodName), exception);
                    // IsSerializable reflects the exception's own runtime type; a serializable
                    // exception reaches the client unchanged.
                    if (!exception.GetType().IsSerializable)
                    {
                        var call = requestMsg as IMethodCallMessage;
                        // Keeps only the type name and message, so Foo.BarError with 'disk full'
                        // becomes a RemotingException reading 'Foo.BarError: disk full'. The inner
                        // exception and stack trace are dropped.
                        var replacement = new RemotingException(exception.GetType().FullName + ": " + exception.Message);
                        // ReturnMessage needs the call message to pair the reply with its request;
                        // without one the original response is kept.
                        responseMsg = call == null ? responseMsg : new ReturnMessage(replacement, call);
                    }
                }

                return processing;
            }

            public void AsyncProcessResponse(IServerResponseChannelSinkStack sinkStack, object state, IMessage msg, ITransportHeaders headers, Stream stream)
            {
                // Asynchronous responses are forwarded without the exception check.
                sinkStack.AsyncProcessResponse(msg, headers, stream);
            }

            public Stream GetResponseStream(IServerResponseChannelSinkStack sinkStack, object state, IMessage msg, ITransportHeaders headers)
            {
                // Returning null provides no stream of its own, leaving allocation to the rest of
                // the sink stack.
                return null;
            }
        }
    }
}
