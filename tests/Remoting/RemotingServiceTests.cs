using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Security.Authentication;
using Belikov.GenuineChannels;
using Belikov.GenuineChannels.GenuineTcp;
using Belikov.GenuineChannels.TransportContext;
using Ixdalin.Vms.SDK;
using Ixdalin.Vms.Server;
using Ixdalin.Vms.Shared.Infrastructure.Remoting;
using Xunit;

namespace Ixdalin.Tests.Remoting
{
    public class RemotingServiceTests
    {
        // Other tests open configuration files, which switches the process into local mode, where no channel is built.
        public RemotingServiceTests()
        {
            Ixdalin.Configuration.ConfigurationMode.SetIpConnection("127.0.0.1");
        }

        public class Bouncer : MarshalByRefObject, IServiceBouncerService
        {
            /// <summary>
            /// Written on every RequestService call, so it holds the host of the most recent
            /// caller.
            /// </summary>
            public HostInformation LastCaller;

            public bool Enabled => true;

            public MarshalByRefObject RequestService(string serviceName)
            {
                LastCaller = GenuineUtility.CurrentRemoteHost;
                // Only Echo.rem is handed out, as the bouncer itself; every other name gets null.
                return serviceName == "Echo.rem" ? this : null;
            }
        }

        /// <summary>
        /// Has no [Serializable] attribute and no serialization constructor, so the channel cannot
        /// carry it back as itself.
        /// </summary>
        public class NotSerializableException : Exception
        {
            public NotSerializableException() : base("broken") { }
        }

        public class Failing : MarshalByRefObject
        {
            public void Fail() => throw new NotSerializableException();
        }

        /// <summary>
        /// Port 0 makes the system choose a free port, which is released before returning so the
        /// channel under test can bind it.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void BisProxyGetObject_AsksTheBouncerOverASocketOn127001()
        {
            int port = FreePort();
            // The port in the channel name keeps each test's channel name unique.
            var server = new GenuineTcpChannel(new Hashtable { { "name", "BouncerTest" + port }, { "port", port } }, null, GenuineUtility.GetDefaultServerSinkChain());
            ChannelServices.RegisterChannel(server, false);
            var bouncer = new Bouncer();
            RemotingServices.Marshal(bouncer, "ServiceBouncerService.rem");
            var behavior = new RemotingServiceBisProxyBehavior();
            try
            {
                behavior.Initialize();
                behavior.CreateClientChannel();

                Assert.NotNull(behavior.GetObject(typeof(IServiceBouncerService), "gtcp://127.0.0.1:" + port, "Echo.rem"));
                // The bouncer must have been reached over the socket from the loopback address.
                Assert.Equal(IPAddress.Loopback, ((IPEndPoint)bouncer.LastCaller.PhysicalAddress).Address);
                // An unknown service name comes back as null from GetObject.
                Assert.Null(behavior.GetObject(typeof(IServiceBouncerService), "gtcp://127.0.0.1:" + port, "Refused.rem"));
            }
            finally
            {
                behavior.DeleteClientChannel();
                RemotingServices.Disconnect(bouncer);
                ChannelServices.UnregisterChannel(server);
            }
        }

        [Fact]
        public void SdkLogOn_IsRefusedWhileTheServersBouncerIsNotStarted()
        {
            int port = FreePort();
            var server = new GenuineTcpChannel(new Hashtable { { "name", "BouncerTest" + port }, { "port", port } }, null, GenuineUtility.GetDefaultServerSinkChain());
            ChannelServices.RegisterChannel(server, false);
            // P1's bouncer, published but not started, reports Enabled false and hands out nothing (so its user
            // authentication is not reached).
            var bouncer = new ServiceBouncerService(null);
            bouncer.InitializeModule();
            try
            {
                // The SDK's log-on fails at the unstarted bouncer, which reports Enabled false.
                var error = Assert.Throws<SdkException>(() => new RemoteServerApi("127.0.0.1:" + port, "anna", "secret"));
                Assert.IsType<AuthenticationException>(error.InnerException);
            }
            finally
            {
                bouncer.ShutdownModule();
                ChannelServices.UnregisterChannel(server);
            }
        }

        [Fact]
        public void ServerChannels_PassANotSerializableExceptionBackAsRemotingException()
        {
            int genuinePort = FreePort();
            int pureRemotingPort = FreePort();
            var failing = new Failing();
            Assert.True(RemotingService.CreateServerChannel(genuinePort, pureRemotingPort));
            try
            {
                RemotingServices.Marshal(failing, "Failing.rem");
                var proxy = (Failing)Activator.GetObject(typeof(Failing), "tcp://127.0.0.1:" + pureRemotingPort + "/Failing.rem");

                // The call fails on the server and must surface on the client as a
                // RemotingException.
                var error = Assert.Throws<RemotingException>(() => proxy.Fail());
                // The message has to carry the exception's full type name and its text "broken".
                Assert.Contains(typeof(NotSerializableException).FullName + ": broken", error.Message);
            }
            finally
            {
                RemotingServices.Disconnect(failing);
                foreach (IChannel channel in ChannelServices.RegisteredChannels)
                {
                    // The genuine channel's name is matched by its port suffix; only these two
                    // channels are removed, and channels other tests registered stay.
                    if (channel.ChannelName.EndsWith("TcpServer" + genuinePort) || channel.ChannelName == "PureRemotingTcpServer" + pureRemotingPort)
                    {
                        ChannelServices.UnregisterChannel(channel);
                    }
                }
            }
        }
    }
}
