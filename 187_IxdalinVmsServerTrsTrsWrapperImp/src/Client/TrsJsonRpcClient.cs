/*
 * Implements every TRS client contract as JSON-RPC 2.0 requests over one ClientWebSocket, with the
 * endpoint name taken from the constructor. ConnectAsync builds the URI, opens the socket and
 * starts a background receive loop. InvokeAsync registers a pending answer under a fresh id, sends
 * the request under a send lock and awaits that answer. The receive loop assembles each message,
 * completes the pending answer with the same id, and on exit fails every request still waiting.
 * The volatile closing flag, set by CloseConnection and Dispose, is what stops the loop from
 * raising ConnectionLost.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.WebSockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Contracts.Services;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Imp.Json.Configuration;
using Ixdalin.Vms.Shared.Subsystem.Contracts;
using Newtonsoft.Json.Linq;

namespace Ixdalin.Vms.Server.Trs.TrsWrapper.Imp.Client
{
    /// <summary>
    /// JSON-RPC 2.0 over a WebSocket to one endpoint of a TRS: wss://&lt;address&gt;/&lt;endpoint&gt; (an address
    /// given with its scheme, e.g. ws://127.0.0.1:5395, keeps it). Requests carry positional parameters; a receive
    /// loop hands each answer to its request by id. A connection ending without CloseConnection raises ConnectionLost.
    /// </summary>
    internal sealed class TrsJsonRpcClient : ITrsAdministrationClient, ITrsSetupClient, ITrsConfigurationClient, ITrsOperationClient, ITrsMonitoringClient, ITrsSystemClient
    {
        /// <summary>
        /// Only major and minor count: a TRS reporting 1.0.7 passes, 0.9 does not.
        /// </summary>
        private static readonly System.Version MinimumVersion = new System.Version(1, 0);
        private readonly string endpoint;
        private readonly RemoteCertificateValidationCallback serverCertificateValidationCallback;
        /// <summary>
        /// Request id to the caller's awaited answer; the receive loop removes an entry when its
        /// answer arrives, and removes all of them when it ends.
        /// </summary>
        private readonly ConcurrentDictionary<int, TaskCompletionSource<JToken>> pending = new ConcurrentDictionary<int, TaskCompletionSource<JToken>>();
        /// <summary>
        /// ClientWebSocket permits only one send at a time, so concurrent InvokeAsync calls take
        /// turns here.
        /// </summary>
        private readonly SemaphoreSlim sendLock = new SemaphoreSlim(1, 1);
        private ClientWebSocket webSocket;
        /// <summary>
        /// Advanced with Interlocked.Increment, so ids stay unique across threads; the first
        /// request gets id 1.
        /// </summary>
        private int lastId;
        /// <summary>
        /// Written on the caller's thread and read by the receive loop on a pool thread; when true,
        /// the loop's end is treated as intentional and ConnectionLost is not raised.
        /// </summary>
        private volatile bool closing;

        public TrsJsonRpcClient(string endpoint, RemoteCertificateValidationCallback serverCertificateValidationCallback)
        {
            this.endpoint = endpoint;
            this.serverCertificateValidationCallback = serverCertificateValidationCallback;
        }

        public event EventHandler<ConnectionLostEventArgs> ConnectionLost;

        public async Task ConnectAsync(string networkAddress, IList<X509Certificate> clientCertificates, object connectionToken, CancellationToken cancellationToken)
        {
            var uri = new Uri((networkAddress.Contains("://") ? networkAddress : "wss://" + networkAddress).TrimEnd('/') + "/" + endpoint);
            if (uri.Scheme == "wss")
            {
                // ServicePointManager's callback is a static, process-wide setting; each wss
                // connect replaces it with this client's callback.
                ServicePointManager.ServerCertificateValidationCallback = serverCertificateValidationCallback;
            }

            // A ClientWebSocket can be connected only once, so every connect creates a new one.
            webSocket = new ClientWebSocket();
            if (clientCertificates != null && clientCertificates.Count > 0)
            {
                webSocket.Options.ClientCertificates = new X509CertificateCollection(clientCertificates.ToArray());
            }

            // Cleared before connecting so that a reconnect after CloseConnection reports later
            // losses again.
            closing = false;
            await webSocket.ConnectAsync(uri, cancellationToken);
            // The loop starts only after the handshake succeeded. It is not awaited, and it
            // catches its own exceptions.
            var unused = Task.Run(ReceiveLoopAsync);
        }

        /// <summary>
        /// Sets closing before the close handshake so the loop's end is not reported as lost. It
        /// waits at most five seconds and swallows any failure, including an already broken socket.
        /// </summary>
        public void CloseConnection()
        {
            closing = true;
            try
            {
                webSocket?.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None).Wait(TimeSpan.FromSeconds(5));
            }
            catch (Exception)
            {
                // the connection is gone either way
            }
        }

        /// <summary>
        /// Disposing the socket fails a pending ReceiveAsync; the loop then fails all waiting
        /// requests without raising ConnectionLost, because closing is set.
        /// </summary>
        public void Dispose()
        {
            closing = true;
            webSocket?.Dispose();
        }

        public bool IsSupportedVersion(Json.System.Version version)
        {
            return version != null && new System.Version(version.Major, version.Minor) >= MinimumVersion;
        }

        public async Task<(bool isSuccessful, Json.System.Version version)> GetVersionAsync(CancellationToken cancellationToken)
        {
            try
            {
                // The result token is bound directly to the version contract; only
                // ProxyCommunicationException from InvokeAsync maps to the unsuccessful tuple.
                return (true, (await InvokeAsync("system.getVersion", cancellationToken)).ToObject<Json.System.Version>());
            }
            catch (ProxyCommunicationException)
            {
                return (false, null);
            }
        }

        public async Task<IList<Algorithm>> GetAlgorithmsAsync(CancellationToken cancellationToken)
        {
            return (await InvokeAsync("configuration.getAlgorithms", cancellationToken)).ToObject<List<Algorithm>>();
        }

        public async Task<IList<TrsSubject>> GetSubjectsAsync()
        {
            // The result must be an array; each element becomes a subject through ToSubject.
            return (await InvokeAsync("subjects.list", CancellationToken.None)).Select(ToSubject).ToList();
        }

        public async Task<TrsSubject> GetSubjectAsync(Guid subjectId)
        {
            // The Guid travels as its string form in the positional params array, e.g.
            // "params":["<guid>"].
            var subject = await InvokeAsync("subjects.get", CancellationToken.None, subjectId);
            // A JSON null result means the TRS has no such subject and yields null rather than an
            // exception.
            return subject.Type == JTokenType.Null ? null : ToSubject(subject);
        }

        public async Task<TrsSubject> AddSubjectAsync(TrsSubjectData subjectData)
        {
            // Attributes go as an array of {"key","value"} objects after the name, giving params
            // [name, [{...}, ...]].
            var attributes = new JArray(subjectData.Attributes.Select(a => new JObject { ["key"] = a.Key, ["value"] = a.Value }));
            return ToSubject(await InvokeAsync("subjects.add", CancellationToken.None, subjectData.Name, attributes));
        }

        public async Task<IList<TrsSubjectImage>> GetSubjectImagesAsync(Guid subjectId)
        {
            // Each image's data field is base64 text; text that is not valid base64 makes
            // Convert.FromBase64String throw.
            return (await InvokeAsync("subjects.getImages", CancellationToken.None, subjectId))
                .Select(i => new TrsSubjectImage((string)i["id"], Convert.FromBase64String((string)i["data"])))
                .ToList();
        }

        /// <summary>
        /// A missing attributes property gives a null list rather than an empty one; an id that is
        /// not a Guid string makes Guid.Parse throw.
        /// </summary>
        private static TrsSubject ToSubject(JToken subject)
        {
            var attributes = subject["attributes"]?
                .Select(a => new KeyValuePair<string, string>((string)a["key"], (string)a["value"]))
                .ToList();
            return new TrsSubject(Guid.Parse((string)subject["id"]), (string)subject["name"], attributes);
        }

        /// <summary>An error answer becomes a ProxyCommunicationException with the TRS's message.</summary>
        private async Task<JToken> InvokeAsync(string method, CancellationToken cancellationToken, params object[] parameters)
        {
            // Checked before an id is taken, so a closed connection fails at once instead of
            // waiting for an answer that cannot arrive.
            if (webSocket == null || webSocket.State != WebSocketState.Open)
            {
                throw new ProxyCommunicationException($"The TRS connection '{endpoint}' is not open.");
            }

            int id = Interlocked.Increment(ref lastId);
            // RunContinuationsAsynchronously keeps the caller's continuation off the receive
            // loop's thread, so TrySetResult returns at once and the loop keeps reading.
            var answer = new TaskCompletionSource<JToken>(TaskCreationOptions.RunContinuationsAsynchronously);
            // Registered before sending, so an answer that arrives before SendAsync returns still
            // finds its entry.
            pending[id] = answer;
            // For example {"jsonrpc":"2.0","id":3,"method":"subjects.get","params":["<guid>"]};
            // JTokens are inserted as they are, Guids as strings, and other values as JValue.
            var request = new JObject
            {
                ["jsonrpc"] = "2.0",
                ["id"] = id,
                ["method"] = method,
                ["params"] = new JArray(parameters.Select(p => p is JToken token ? token : new JValue(p is Guid guid ? guid.ToString() : p)))
            };
            byte[] bytes = Encoding.UTF8.GetBytes(request.ToString(Newtonsoft.Json.Formatting.None));
            await sendLock.WaitAsync(cancellationToken);
            try
            {
                await webSocket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, cancellationToken);
            }
            finally
            {
                sendLock.Release();
            }

            // Cancellation completes the answer as canceled, so the await throws; disposing the
            // registration after the answer keeps it from touching a finished task.
            using (cancellationToken.Register(() => answer.TrySetCanceled()))
            {
                var response = await answer.Task;
                // An "error" member set to JSON null counts as success; any other value throws
                // with the TRS's error message.
                if (response["error"] != null && response["error"].Type != JTokenType.Null)
                {
                    throw new ProxyCommunicationException($"TRS '{endpoint}' answered {method} with an error: {response["error"]["message"]}");
                }

                return response["result"];
            }
        }

        /// <summary>
        /// Runs for the life of one socket. Any exception, including a malformed message, ends it
        /// and becomes the reason passed to waiting requests and to ConnectionLost.
        /// </summary>
        private async Task ReceiveLoopAsync()
        {
            Exception reason = null;
            // Messages longer than 8192 bytes arrive in several receives and are joined in the
            // stream until EndOfMessage.
            var buffer = new byte[8192];
            try
            {
                while (webSocket.State == WebSocketState.Open)
                {
                    using (var message = new MemoryStream())
                    {
                        WebSocketReceiveResult result;
                        do
                        {
                            result = await webSocket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                            message.Write(buffer, 0, result.Count);
                        }
                        while (!result.EndOfMessage);

                        // A close frame from the server ends the loop normally, leaving reason
                        // null.
                        if (result.MessageType == WebSocketMessageType.Close)
                        {
                            break;
                        }

                        var response = JObject.Parse(Encoding.UTF8.GetString(message.ToArray()));
                        // Answers with no pending entry are dropped. TrySetResult also does
                        // nothing for a request that was already canceled.
                        if (pending.TryRemove((int)response["id"], out var answer))
                        {
                            answer.TrySetResult(response);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                reason = e;
            }

            // Every request still waiting fails with the loop's reason instead of waiting forever.
            // The concurrent dictionary allows removal while its keys are enumerated.
            foreach (var id in pending.Keys)
            {
                if (pending.TryRemove(id, out var answer))
                {
                    answer.TrySetException(new ProxyCommunicationException($"The TRS connection '{endpoint}' ended.", reason));
                }
            }

            if (!closing)
            {
                // Raised on the receive loop's pool thread, after the pending requests have
                // already failed.
                ConnectionLost?.Invoke(this, new ConnectionLostEventArgs(reason));
            }
        }
    }
}
