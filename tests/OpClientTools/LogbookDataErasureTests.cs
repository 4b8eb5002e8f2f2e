/*
 * Tests LogbookDataErasureClient against in-memory fakes. ErasureService scripts the job states
 * that successive polls return. Client and Session hand TryCallOperation calls straight to that
 * service, and Server is a fixed online main server. The client starts the erasure, polls the job
 * state, reports each state through the callback, and closes the cached session.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Frontend.OpClient.LogbookSearchService;
using Ixdalin.Vms.Shared.Communication.Client;
using Ixdalin.Vms.Shared.WebServices.Contracts.LogbookDataErasure;
using Xunit;

namespace Ixdalin.Tests.OpClientTools
{
    public class LogbookDataErasureTests
    {
        /// <summary>The server's erasure job: started by the client, then reporting the given states in turn.</summary>
        private sealed class ErasureService : ILogbookDataErasureService
        {
            /// <summary>
            /// Each poll dequeues one state; Queue.Dequeue throws InvalidOperationException when
            /// the queue is empty, so a poll past the last scripted state fails the test.
            /// </summary>
            private readonly Queue<DataErasureJobState> states;
            /// <summary>
            /// Null until the client starts the job; then holds the ids it sent.
            /// </summary>
            public long[] Started;

            public ErasureService(params DataErasureJobState[] states) { this.states = new Queue<DataErasureJobState>(states); }
            public void StartErasureOfAdditionalDataValues(long[] logbookItemIds) => Started = logbookItemIds;
            public DataErasureJobState GetDataErasureJobState() => states.Dequeue();
            /// <summary>
            /// The erased tag is expected in the callback only together with Finished.
            /// </summary>
            public string GetDataErasedTag() => "<erased>";
        }

        private sealed class Client : IClient<ILogbookDataErasureService>
        {
            public Client(ILogbookDataErasureService service) { Session = new Session(service); }
            public bool IsClientEnabled { get; set; } = true;
            public ISession<ILogbookDataErasureService> Session { get; }
            /// <summary>
            /// Counts CloseCachedSessionAsynchronously calls, so the test can check that the
            /// session is closed exactly once.
            /// </summary>
            public int Closings;
            public void CloseCachedSessionAsynchronously() => Closings++;
            public void Dispose() { }
        }

        private sealed class Session : ISession<ILogbookDataErasureService>
        {
            private readonly ILogbookDataErasureService service;
            public Session(ILogbookDataErasureService service) { this.service = service; }
            public bool IsSessionValid => true;
            public string LogId => "test";
            /// <summary>
            /// Only the two TryCallOperation forms run the operation; they do so synchronously and
            /// report success. Every other call form throws NotSupportedException, so the test
            /// fails if the client uses one of them.
            /// </summary>
            public bool TryCallOperation<TResult>(Func<ILogbookDataErasureService, TResult> operation, TResult defaultResultValue, out TResult result) { result = operation(service); return true; }
            public bool TryCallOperation(Action<ILogbookDataErasureService> operation) { operation(service); return true; }
            public void CallOperation(Action<ILogbookDataErasureService> operation) => throw new NotSupportedException();
            public TResult CallOperation<TResult>(Func<ILogbookDataErasureService, TResult> operation) => throw new NotSupportedException();
            public Task CallOperationAsync(Func<ILogbookDataErasureService, Task> operation) => throw new NotSupportedException();
            public Task<TResult> CallOperationAsync<TResult>(Func<ILogbookDataErasureService, Task<TResult>> operation) => throw new NotSupportedException();
            public TResult CallOperationWithContext<TResult, TParam>(Func<ILogbookDataErasureService, TResult> operation, string headerKey, TParam value) => throw new NotSupportedException();
            public Task<TResult> CallOperationWithContextAsync<TResult, TParam>(Func<ILogbookDataErasureService, Task<TResult>> operation, string headerKey, TParam value) => throw new NotSupportedException();
            public bool CheckConnection() => true;
            public void CloseOrAbortChannel(TimeSpan timeout) { }
            public void CloseOrAbortChannelAsynchronously() { }
            public bool TryCallOperation<TResult>(Func<ILogbookDataErasureService, TResult> operation, out TResult result) => throw new NotSupportedException();
            public Task<bool> TryCallOperationAsync(Func<ILogbookDataErasureService, Task> operationAsync) => throw new NotSupportedException();
            public Task<(TResult result, bool succeeded)> TryCallOperationAsync<TResult>(Func<ILogbookDataErasureService, Task<TResult>> operationAsync, TResult defaultResultValue = default) => throw new NotSupportedException();
            public Task<(TResult result, bool succeeded)> TryCallOperationWithContextAsync<TResult, TParam>(Func<ILogbookDataErasureService, Task<TResult>> operation, string headerKey, TParam value) => throw new NotSupportedException();
            public void Dispose() { }
        }

        /// <summary>
        /// A fixed description of an online main server with number 1; the members that the test
        /// leaves unused return defaults or null.
        /// </summary>
        private sealed class Server : ICentralServerProxyInfo
        {
            public string ServerName => "server";
            public string ServerNameForConnection => "127.0.0.1";
            public string ServerDirectoryName => "server";
            public string ServerDisplayName => "server";
            public Guid UserGroupId => Guid.Empty;
            public Guid ServerId => Guid.Empty;
            public ICentralServerManagerInfo Parent => null;
            public bool IsMainServer => true;
            public int? ServerNumber => 1;
            public bool IsSshConnection => false;
            public bool IsSshClientConnected => false;
            public Version ServerVersion { get; set; }
            public ServerConnectionState ServerConnectionState { get; set; }
            public UserCredentials Credentials => null;
            public bool IsOnline => true;
            public bool IsAtLeastPartiallyOnline => true;
            public bool IsShuttingDown => false;
            public ICredentialProvider CredentialProvider => null;
            public bool HasInvalidUserCredentials { get; set; }
            public AuthApplicationType ApplicationType => default(AuthApplicationType);
            public IEnumerable<Version> GetServiceVersions(string serviceName) => new Version[0];
            public bool TryGetServerVersion(out Version version) { version = null; return false; }
            public IVmsServicePortMapping GetVmsServicePortMapping() => null;
        }

        [Fact]
        public async Task ErasurePollsUntilTheJobEndsAndHandsOverTheErasedIdsOnlyWhenFinished()
        {
            // With two scripted states the client must poll exactly twice: once while the job is
            // Started and once when it is Finished.
            var service = new ErasureService(DataErasureJobState.Started, DataErasureJobState.Finished);
            var client = new Client(service);
            var erasure = new LogbookDataErasureClient(new Server(), client);
            var reports = new List<string>();

            // The callback records each report as state:ids:text, writing "-" for a null id array
            // or null text.
            await erasure.EraseAndObserveStatusAsync(new long[] { 7, 9 },
                (state, ids, text) => reports.Add(state + ":" + (ids == null ? "-" : string.Join(",", ids)) + ":" + (text ?? "-")),
                CancellationToken.None);

            Assert.Equal(new long[] { 7, 9 }, service.Started);
            // The Started report carries no ids or text; only Finished hands over 7 and 9 and the
            // erased tag.
            Assert.Equal(new[] { "Started:-:-", "Finished:7,9:<erased>" }, reports);
            Assert.Equal(1, client.Closings);
        }
    }
}
