/*
 * Tests that the server event dispatcher first sends a newly registered client the provider's
 * initial events in chunks and then forwards events raised later. Provider exposes a fixed initial
 * list and a Raise method. Client serves at once as the event sink, the session manager and the
 * remote object provider handed to the dispatcher. It records batch sizes and received events
 * under a lock, because deliveries arrive on another thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Ixdalin.Vms.Server.ServerHostPlugins.ServerDispatcherBase;
using Ixdalin.Vms.Shared.Events.EventInterfaces;
using Xunit;

namespace Ixdalin.Tests.ServerPlugins
{
    /// <summary>
    /// The server event dispatcher (184/185): a client that registers first gets the current
    /// states in chunks of at most 1000 events, then every new event of the server.
    /// </summary>
    public class EventDispatchTests
    {
        private sealed class Provider : IEventProvider
        {
            /// <summary>
            /// Only Raise invokes it.
            /// </summary>
            public event Action<IEvent> Event;

            public IEnumerable<IEvent> InitialEvents { get; set; }

            public void Raise(IEvent ev)
            {
                Event?.Invoke(ev);
            }
        }

        private sealed class Client : MarshalByRefObject, IRemotingEventSink, IClientSessionMgr, IRemoteObjectProvider
        {
            public readonly List<int> Batches = new List<int>();
            public readonly List<IEvent> Received = new List<IEvent>();
            public readonly AutoResetEvent Called = new AutoResetEvent(false);
            public bool Registered;

            public void OnEvent(IEnumerable<IEvent> events)
            {
                lock (Received)
                {
                    // The size of each delivery is kept so the chunking can be checked separately
                    // from the events themselves.
                    Batches.Add(events.Count());
                    Received.AddRange(events);
                }
                Called.Set();
            }

            /// <summary>
            /// Records whether the dispatcher registered exactly this object as the event sink;
            /// GetRemoteObject hands it out only after that.
            /// </summary>
            public void RegisterClient(Type interfaceType, MarshalByRefObject remoteObject)
            {
                Registered = interfaceType == typeof(IRemotingEventSink) && remoteObject == this;
            }

            public void UnRegisterClient(Type interfaceType, MarshalByRefObject remoteObject)
            {
            }

            public event EventHandler<RemoteObjectErrorHandlerEventArgs> RemoteObjectErrorHandler;

            public T GetRemoteObject<T>()
            {
                // Before registration the dispatcher gets default(T), which is null for interface
                // types.
                return Registered ? (T)(object)this : default(T);
            }
        }

        [Fact]
        public void ANewClientGetsTheCurrentStatesInChunksAndThenTheLiveEvents()
        {
            // 2500 initial events are expected to arrive as batches of 1000, 1000 and 500.
            var provider = new Provider { InitialEvents = Enumerable.Range(0, 2500).Select(i => (IEvent)new TestEvent()).ToList() };
            var client = new Client();
            // The numeric arguments are passed positionally to the dispatcher's constructor, and
            // client fills both the session manager and the remote object provider slots.
            var dispatcher = Internal.Create<IServerEventDispatcher>(
                "Ixdalin.Vms.Server.ServerHostPlugins.ServerEventDispatcher.ServerEventDispatcher",
                Assembly.Load("Ixdalin.Vms.Server.ServerHostPlugins.ServerEventDispatcher"),
                100, provider, client, client, 1, 10);

            dispatcher.RegisterClient(client);
            // Waits up to ten seconds for all initial events, reading the count under the same
            // lock OnEvent takes.
            Assert.True(SpinWait.SpinUntil(() => { lock (client.Received) { return client.Received.Count == 2500; } }, 10000));
            Assert.True(client.Registered);
            Assert.Equal(new[] { 1000, 1000, 500 }, client.Batches);

            var live = new TestEvent();
            // Raised only after the initial events have all arrived, so its delivery shows that
            // live forwarding works after the chunked hand-over.
            provider.Raise(live);
            Assert.True(SpinWait.SpinUntil(() => { lock (client.Received) { return client.Received.Contains(live); } }, 10000));
        }
    }
}
