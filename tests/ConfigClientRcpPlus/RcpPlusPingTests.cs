/*
 * Drives the RCP+ ping path against StandInRcpDevices. Each test registers addresses and passwords
 * there and builds a connection through the connector assembly's factory with a
 * StandInRcppConnectionManager. It then polls until the expected state appears or five seconds
 * pass. RCPPingProvider is used directly, through IdlePinger (created by reflection) and through
 * DeviceTreeDeviceStatePinger. The provider's asynchronous pinging is started before polling and
 * stopped at the end. A silent manager checks the connect timeout, and a theory checks large-LUN
 * detection. Host names differ per test, so entries one test adds to StandInRcpDevices decide no
 * other test's result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Ixdalin.Vms.Client.ConfigClient.RcpPlus.RcppConnector;
using Ixdalin.Vms.Client.ConfigClient.RcpPlus.RcppConnector.Imp;
using Ixdalin.Vms.Config.DeviceStatePinger;
using Ixdalin.Vms.Config.IdlePinger;
using Ixdalin.Vms.Config.IdlePinger.Imp;
using Ixdalin.Vms.Frontend.Shared.RcppCapabilities;
using ObjectRepository.Packages.VideoSDK;
using ObjectRepository.Packages.Vms;
using Vcs.RcpPlus;
using Xunit;

namespace Ixdalin.Tests.ConfigClientRcpPlus
{
    public class RcpPlusPingTests
    {
        /// <summary>
        /// Only the address, password, State and CanAuthenticate vary here: Protocol is fixed to
        /// "rcpp" and Credentials is always null.
        /// </summary>
        private class Device : ISDKDevice, IPingable, IProtectedDevice
        {
            public string NetworkAddress { get; set; }
            public string Protocol { get { return "rcpp"; } }
            public string Password { get; set; }
            public State State { get; set; }
            public string UserName { get; set; }
            public AuthenticationState CanAuthenticate { get; set; }
            public System.Net.NetworkCredential Credentials { get { return null; } }
        }

        /// <summary>
        /// SyncRoot returns the list itself, so anyone locking SyncRoot locks the list object.
        /// </summary>
        private class Devices : List<ISDKDevice>, ISDKDeviceEnumerable
        {
            public object SyncRoot { get { return this; } }
        }

        // The connection as the wiring makes it: the connector assembly's internal factory, by its type name.
        private static IRcppConnection CreateConnection(IRcppConnectionManagerFactory managers)
        {
            // GetType returns null when the name is not found, and CreateInstance then throws, so
            // a renamed factory fails the test here.
            var factoryType = typeof(DiscoveredLun).Assembly.GetType("Ixdalin.Vms.Client.ConfigClient.RcpPlus.RcppConnector.Imp.RcppConnectionFactory");
            return ((IRcppConnectionFactory)Activator.CreateInstance(factoryType, managers)).Create();
        }

        [Fact]
        public void Ping_provider_reports_reachable_refusing_and_missing_devices()
        {
            // ping-ok holds the same "pw" the test devices send. ping-refused holds "other", so
            // that "pw" is turned down. ping-missing is never registered.
            StandInRcpDevices.Add("ping-ok.test").Password = "pw";
            StandInRcpDevices.Add("ping-refused.test").Password = "other";
            var devices = new[]
            {
                new Device { NetworkAddress = "ping-ok.test", Password = "pw" },
                new Device { NetworkAddress = "ping-refused.test", Password = "pw" },
                new Device { NetworkAddress = "ping-missing.test", Password = "pw" },
            };
            var provider = new RCPPingProvider(CreateConnection(new StandInRcppConnectionManager()), 50);
            provider.StartAsyncPing();

            // Expected per device: a matching password gives Connected and Authorized; a rejected
            // password is still Connected but Unauthorized; an unknown host is Unaccessible with
            // NotApplicable.
            var expected = new[] { State.Connected, State.Connected, State.Unaccessible };
            var expectedAuth = new[] { AuthenticationState.Authorized, AuthenticationState.Unauthorized, AuthenticationState.NotApplicable };
            var states = new State[3];
            var auths = new AuthenticationState[3];
            var watch = Stopwatch.StartNew();
            // Polls every 50 ms. Only the first two devices decide when the loop ends; all three
            // are asserted afterwards.
            do
            {
                Thread.Sleep(50);
                for (var i = 0; i < 3; i++) provider.PingDevice(devices[i], out states[i], out auths[i]);
            } while ((states[0] != expected[0] || states[1] != expected[1]) && watch.ElapsedMilliseconds < 5000);
            provider.StopAsyncPing();

            Assert.Equal(expected, states);
            Assert.Equal(expectedAuth, auths);
            // After StopAsyncPing the test expects even the reachable device to read Unaccessible.
            provider.PingDevice(devices[0], out states[0], out auths[0]);
            Assert.Equal(State.Unaccessible, states[0]);
        }

        [Fact]
        public void Idle_pinger_gives_devices_the_state_the_rcp_ping_provider_finds_and_reports_each_change_once()
        {
            StandInRcpDevices.Add("idle-ok.test").Password = "pw";
            var device = new Device { NetworkAddress = "idle-ok.test", Password = "pw" };
            var provider = new RCPPingProvider(CreateConnection(new StandInRcppConnectionManager()), 50);
            var pingerType = typeof(RCPPingProvider).Assembly.GetType("Ixdalin.Vms.Config.IdlePinger.Imp.IdlePinger");
            // The constructor is found from the arguments: the device list, the provider and 50.
            var pinger = (IIdlePinger)Activator.CreateInstance(pingerType, new Devices { device }, provider, 50);
            var changes = 0;
            // Incremented with Interlocked, so increments from other threads are not lost.
            pinger.OnDeviceConnectionChanged += changed => Interlocked.Increment(ref changes);

            pinger.StartPing();
            var watch = Stopwatch.StartNew();
            while (device.State != State.Connected && watch.ElapsedMilliseconds < 5000) Thread.Sleep(50);
            // The extra 300 ms lets further rounds run after Connected. A repeated report of an
            // unchanged state would push the count above 2.
            Thread.Sleep(300);
            pinger.StopPing();

            Assert.Equal(State.Connected, device.State);
            Assert.Equal(AuthenticationState.Authorized, device.CanAuthenticate);
            Assert.Equal(2, changes); // Unaccessible before the first round's result, then Connected
        }

        [Fact]
        public void Device_tree_pinger_gives_a_device_the_state_and_authentication_the_rcp_ping_provider_finds()
        {
            // Registered with "other" while the device sends "pw", so the tree pinger is expected
            // to mark it Connected yet Unauthorized.
            StandInRcpDevices.Add("tree-refused.test").Password = "other";
            var device = new Device { NetworkAddress = "tree-refused.test", Password = "pw" };
            var provider = new RCPPingProvider(CreateConnection(new StandInRcppConnectionManager()), 50);
            var pinger = new DeviceTreeDeviceStatePinger(provider);
            provider.StartAsyncPing();

            var watch = Stopwatch.StartNew();
            do
            {
                Thread.Sleep(50);
                // Each round wraps the device in a new DeviceData; the test expects the result to
                // be written back onto the device itself.
                pinger.PingDevice(new DeviceData(device));
            } while (device.State != State.Connected && watch.ElapsedMilliseconds < 5000);
            provider.StopAsyncPing();

            Assert.Equal(State.Connected, device.State);
            Assert.Equal(AuthenticationState.Unauthorized, device.CanAuthenticate);
        }

        [Fact]
        public void Connect_reports_timeout_when_no_feedback_arrives()
        {
            // Silent makes Execute return without any feedback, so Connect can only end through
            // its 100 ms timeout.
            var connection = CreateConnection(new StandInRcppConnectionManager { Silent = true });
            var result = connection.Connect("rcpp", "ping-silent.test", null, TimeSpan.FromMilliseconds(100));
            Assert.False(result.Succeeded);
            Assert.Equal(ConnectResultEnum.Timeout, result.Result);
        }

        [Theory]
        [InlineData(2001u, 1u, true)]
        [InlineData(1000u, 2048u, false)]
        [InlineData(2000u, 1025u, true)]
        public void Large_lun_is_detected_from_span_count_and_size(uint spanCount, uint spanSize, bool large)
        {
            // Each row pairs a span count and a span size with the flag DetectLargeLun is expected
            // to return.
            Assert.Equal(large, DiscoveredLun.DetectLargeLun(spanCount, spanSize));
        }
    }
}
