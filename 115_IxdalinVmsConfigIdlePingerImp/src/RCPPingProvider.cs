/*
 * Reports device reachability from a cache that background connection rounds fill in. PingDevice
 * registers a device's address and credentials, starts a shared timer on first use, and returns
 * the last recorded result rather than pinging directly. Each timer tick hands every registered
 * account to the connector for an asynchronous connect, and the connector's ConnectionResult event
 * writes the outcome back per address. StartAsyncPing must be called before PingDevice registers
 * anything. Two dictionaries, each guarded by its own lock, are shared between the caller, timer
 * and connector threads.
 */
using System;
using Ixdalin.Vms.Client.ConfigClient.RcpPlus.RcppConnector;
using Ixdalin.Vms.Frontend.Shared.RcppCapabilities;
using ObjectRepository.Packages.Vms;
using Ixdalin.Cctv.DeviceApi;
using ObjectRepository.Packages.VideoSDK;
using System.Collections.Generic;
using System.Timers;

namespace Ixdalin.Vms.Config.IdlePinger.Imp
{
    public class RCPPingProvider : ISDKDeviceAsyncPingProvider
    {
        /// <summary>
        /// Last connect result per address; null means no result has arrived yet, and only
        /// addresses present here accept results.
        /// </summary>
        Dictionary<string,ConnectResultEnum?> ipStates = new Dictionary<string, ConnectResultEnum?>();
        /// <summary>
        /// Protocol, address and password per address, handed to the connector on each timer tick.
        /// </summary>
        Dictionary<string, Tuple<string, string, string>> ipAccounts = new Dictionary<string, Tuple<string, string, string>>();
        private IRcppConnection connector;
        private bool pinging = false;
        System.Timers.Timer timer;
        /// <summary>
        /// The timer is created stopped and without a handler; PingDevice starts it.
        /// </summary>
        public RCPPingProvider(IRcppConnection connector, int pingIntervalMs)
        {
            this.connector = connector;

            this.connector.ConnectionResult += new EventHandler<ConnectResultEventArgs>(connector_ConnectionResult);
            timer = new System.Timers.Timer(pingIntervalMs); 
        }

        /// <summary>
        /// The Values collection passed on is a live view, so holding the lock keeps PingDevice
        /// from changing the accounts during the call; a round is skipped while an earlier one is
        /// still connecting.
        /// </summary>
        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (ipAccounts)
            {
                if (!connector.IsAsyncConnecting())
                {
                    connector.ConnectAsynchronously(ipAccounts.Values);
                }
            }
        }

        /// <summary>
        /// AuthenticationFailed still counts as Connected, since the device answered, but gives
        /// Unauthorized; a missing entry or any other result maps to Unaccessible.
        /// </summary>
        void GetResult(string ip, out State connectionState, out AuthenticationState authState)
        {
            ConnectResultEnum? res;
            lock (ipStates)
            {
               if(!ipStates.TryGetValue(ip, out res))
                   res= null;
            }

            switch (res)
            {
                case ConnectResultEnum.Succeeded:
                    connectionState = State.Connected;
                    authState = AuthenticationState.Authorized;
                    return;
                case ConnectResultEnum.AuthenticationFailed:
                    connectionState = State.Connected;
                    authState = AuthenticationState.Unauthorized;
                    return;
                default:
                    connectionState = State.Unaccessible;
                    authState = AuthenticationState.NotApplicable;
                    return;
            }
        }

        /// <summary>
        /// A newly registered address reports Unaccessible until a later timer round produces a
        /// result for it.
        /// </summary>
        public void PingDevice(ISDKDevice sdkDevice, out State connectionState, out AuthenticationState authState)
        {
            // While stopped, the device is neither registered nor used to start the timer.
            if (!pinging)
            {
                connectionState = State.Unaccessible;
                authState = AuthenticationState.NotApplicable;
                return;
            }

            lock (ipStates)
            {
                if (!ipStates.ContainsKey(sdkDevice.NetworkAddress))
                {
                    // The null entry is what lets connector_ConnectionResult store results for
                    // this address.
                    ipStates.Add(sdkDevice.NetworkAddress, null);
                }
            }
            lock (ipAccounts)
            {
                // Overwritten on every call, so a changed password or protocol is used in the next
                // round.
                ipAccounts[sdkDevice.NetworkAddress] = new Tuple<string, string, string>(sdkDevice.Protocol, sdkDevice.NetworkAddress, sdkDevice.Password);
            }


            // The handler is attached only when starting and detached in StopAsyncPing, so a stop
            // and restart does not attach it twice.
            if (!timer.Enabled)
            {
                timer.Elapsed += timer_Elapsed;
                timer.Start();
            }


            GetResult(sdkDevice.NetworkAddress, out connectionState, out authState);
        }

        public void StartAsyncPing()
        {
            pinging = true;
        }

        public void StopAsyncPing()
        {
            // Clearing the flag first makes results that arrive after stopping be dropped.
            pinging = false;
            timer.Stop();
            timer.Elapsed -= timer_Elapsed;
        }

        /// <summary>
        /// Results for addresses never registered by PingDevice, or arriving while stopped, are
        /// ignored, so cached states keep their earlier values.
        /// </summary>
        void connector_ConnectionResult(object sender, ConnectResultEventArgs e)
        {
            if (!pinging)
                return;
            lock (ipStates)
            {
                if (ipStates.ContainsKey(e.IpAddress))
                {
                    ipStates[e.IpAddress] = e.Result;
                }
            }
        }
    }
}
