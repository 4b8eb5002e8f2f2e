/*
 * Runs the server-side event broker in process, with a fake source in place of the server's event
 * manager, and checks over remoting that events are relayed. StartBroker builds the broker's
 * service manager without its constructor, opens its server channel, wraps the source in the
 * broker's event manager and publishes it as "EventManagerProxy"; StopBroker calls TearDown. One
 * test registers a receiver for a single device over the wire. The other runs the client
 * executable under mono and follows its printed lines across a broker restart. The collection runs
 * these tests one at a time, since each opens a server channel and one uses a fixed port.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Serialization;
using System.Threading;
using Ixdalin.Vms.ClientSdkEventBroker.TestApplication;
using Ixdalin.Vms.SDK;
using Xunit;

namespace Ixdalin.Tests.EventBroker
{
    [CollectionDefinition("EventBroker", DisableParallelization = true)]
    public class EventBrokerCollection
    {
    }

    /// <summary>
    /// The broker (250) around an in-process event source standing in for the central server's SDK event manager,
    /// published on gtcp the way its ServiceManager does; clients reach it over the wire.
    /// </summary>
    [Collection("EventBroker")]
    public class EventBrokerTests
    {
        /// <summary>
        /// Lets reflection reach the non-public members of the broker's types.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        /// <summary>
        /// Loaded by name because the broker's types are reached only through reflection.
        /// </summary>
        private static readonly Assembly Broker = Assembly.Load("Ixdalin.Vms.ServerSdkEventBroker.TestApplication");
        private static readonly Device DeviceA = new Device(Guid.NewGuid());
        private static readonly Device DeviceB = new Device(Guid.NewGuid());

        private sealed class Source : IEventManager
        {
            public readonly List<EventReceiver> Receivers = new List<EventReceiver>();
            public bool Register(EventReceiver r, string t) => Register(r);
            public bool Register(EventReceiver r, Device d) => Register(r);
            public bool Register(EventReceiver r) { lock (Receivers) Receivers.Add(r); return true; }
            public bool Unregister(EventReceiver r) { lock (Receivers) Receivers.Remove(r); return true; }
            public IEnumerable<string> GetAllEventTypes() => new string[0];
            public IEnumerable<string> GetEventTypes(Device d) => new string[0];
            public IEnumerable<EventData> GetInitialEvents() => new EventData[0];

            public void Fire(string type, Device device)
            {
                EventReceiver[] receivers;
                // The list is copied under the lock and receivers are called outside it. This
                // keeps a slow remote OnEvent from holding the lock, and a Register or Unregister
                // during delivery cannot change the array being enumerated.
                lock (Receivers) receivers = Receivers.ToArray();
                foreach (var r in receivers) r.OnEvent(new EventData(type, device));
            }
        }

        private sealed class Recorder : EventReceiver
        {
            public readonly List<string> Events = new List<string>();
            /// <summary>
            /// Locked because OnEvent runs on a remoting thread while the test thread reads Events.
            /// </summary>
            public override void OnEvent(EventData eventData) { lock (Events) Events.Add(eventData.Type); }
        }

        /// <summary>ServiceManager's channel and publication, with the source in place of the server's event manager.</summary>
        private static object StartBroker(Source source, int port)
        {
            Type serviceManager = Broker.GetType("Ixdalin.Vms.ServerSdkEventBroker.TestApplication.ServiceManager");
            // GetUninitializedObject skips the constructor, so the only parts set up are the
            // channel opened next and the eventManager field assigned below.
            object manager = FormatterServices.GetUninitializedObject(serviceManager);
            serviceManager.GetMethod("CreateServerChannel", Any).Invoke(manager, new object[] { port });
            object eventManager = Activator.CreateInstance(
                Broker.GetType("Ixdalin.Vms.ServerSdkEventBroker.TestApplication.EventManager"), Any, null, new object[] { source }, null);
            serviceManager.GetField("eventManager", Any).SetValue(manager, eventManager);
            // Published as a well-known remoting object under this URI on the channel opened
            // above.
            RemotingServices.Marshal((MarshalByRefObject)eventManager, "EventManagerProxy");
            return manager;
        }

        /// <summary>
        /// TearDown is public, so a plain GetMethod lookup finds it.
        /// </summary>
        private static void StopBroker(object manager) => manager.GetType().GetMethod("TearDown").Invoke(manager, null);

        /// <summary>
        /// Polls every 100 ms until the condition holds or the deadline passes. A last check
        /// decides the result, so a condition that turns true during the final sleep still passes;
        /// with 10 seconds, that is about 100 polls.
        /// </summary>
        private static bool WaitFor(Func<bool> condition, int seconds)
        {
            var until = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition() && DateTime.UtcNow < until) Thread.Sleep(100);
            return condition();
        }

        [Fact]
        public void BrokerRelaysOnlyTheRegisteredDevicesEventsToARemoteReceiver()
        {
            // Port 0 makes the system pick a free port. The listener is stopped at once so that
            // the broker can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var source = new Source();
            object broker = StartBroker(source, port);
            try
            {
                var receiver = new Recorder();
                var api = new RemoteEventBrokerApi("127.0.0.1:" + port);

                // Registration is for DeviceA only. DeviceB's event is fired first, so a broker
                // that did not filter would deliver "OfB" ahead of "OfA".
                Assert.True(api.EventManager.Register(receiver, DeviceA));
                source.Fire("OfB", DeviceB);
                source.Fire("OfA", DeviceA);

                // Waits for the first delivery, then requires that the whole list is exactly
                // "OfA".
                Assert.True(WaitFor(() => receiver.Events.Count > 0, 10));
                Assert.Equal(new[] { "OfA" }, receiver.Events);
            }
            finally
            {
                StopBroker(broker);
            }
        }

        [Fact]
        public void ClientPrintsEventsAndRegistersAgainAfterTheBrokerRestarts()
        {
            // CodeBase is a URI, so it is turned into a local path; that directory holds the
            // client executable and its config, and the process runs with it as its working
            // directory.
            string dir = Path.GetDirectoryName(new Uri(typeof(RemoteEventBrokerApi).Assembly.CodeBase).LocalPath);
            var output = new List<string>();
            var client = new Process
            {
                StartInfo = new ProcessStartInfo("mono", "\"" + Path.Combine(dir, "Ixdalin.Vms.ClientSdkEventBroker.TestApplication.exe") + "\"")
                {
                    UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = dir,
                },
            };
            // A null Data marks the end of the stream and is skipped. Lines arrive on another
            // thread, hence the lock.
            client.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.Add(e.Data); };
            // Counts the captured lines that contain the text; the WaitFor calls below wait for
            // exact counts.
            Func<string, int> count = text => { lock (output) return output.Count(l => l.Contains(text)); };

            // The client's config names the broker 127.0.0.1:14020.
            var source = new Source();
            // This fixed port must match the broker address in the client's config, or the client
            // never connects.
            object broker = StartBroker(source, 14020);
            client.Start();
            client.BeginOutputReadLine();
            try
            {
                // The client prints this once per successful registration, so the count reaches 1
                // now and 2 after it reconnects.
                Assert.True(WaitFor(() => count("Listening to incoming events") == 1, 30));
                source.Fire("FirstEvent", DeviceA);
                Assert.True(WaitFor(() => count("FirstEvent") == 1, 10));

                StopBroker(broker);
                // Cleared so that the finally block does not tear down an already stopped broker
                // if an assertion fails before the restart.
                broker = null;
                // The captured output is passed as the failure message, so a timeout shows what
                // the client printed.
                Assert.True(WaitFor(() => count("Connection lost") == 1, 20), string.Join("\n", output));
                broker = StartBroker(source, 14020);
                Assert.True(WaitFor(() => count("Listening to incoming events") == 2, 20), string.Join("\n", output));
                source.Fire("AfterRestart", DeviceA);

                Assert.True(WaitFor(() => count("AfterRestart") == 1, 10), string.Join("\n", output));
            }
            finally
            {
                // The client keeps running until it is killed; the broker is stopped only if one
                // is still up.
                client.Kill();
                if (broker != null) StopBroker(broker);
            }
        }
    }
}
