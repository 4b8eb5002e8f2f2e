/*
 * Connects to the remote server API, opens a GenuineTcpChannel listening on the given port, and
 * publishes an EventManager wrapper under a fixed remoting name so that clients can reach it.
 * TearDown reverses this: it disconnects the published object, drops all event subscriptions, then
 * unregisters the channel.
 */
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using Belikov.GenuineChannels;
using Belikov.GenuineChannels.GenuineTcp;
using Belikov.GenuineChannels.Parameters;
using Belikov.GenuineChannels.Security;
using Ixdalin.Vms.SDK;

namespace Ixdalin.Vms.ServerSdkEventBroker.TestApplication
{
    internal class ServiceManager
    {
        /// <summary>
        /// Clients must use this object URI to obtain the published EventManager over the channel.
        /// </summary>
        public const string EventManagerName = "EventManagerProxy";
        private readonly EventManager eventManager;
        private GenuineTcpChannel serverChannel;

        public ServiceManager(string serverAddress, string user, string password, int serverChannelPort)
        {
            var remoteServerApi = new RemoteServerApi(serverAddress, user, password);

            CreateServerChannel(serverChannelPort);

            eventManager = new EventManager(remoteServerApi.EventManager);
            RemotingServices.Marshal(eventManager, EventManagerName);
        }

        private void CreateServerChannel(int serverPort)
        {
            IDictionary serverProperties = new Hashtable();
            // The port is part of the channel name, so instances listening on different ports get
            // distinct channel names.
            serverProperties["name"] = "EventBroker" + serverPort;
            serverProperties["MaxQueuedItems"] = "1000";
            serverProperties["port"] = serverPort;
            serverProperties["InvocationTimeout"] = 300000;

            var serverProvider = GenuineUtility.GetDefaultServerSinkChain();

            serverChannel = new GenuineTcpChannel(serverProperties, null, serverProvider);

            // The security session parameters below refer to this same key name, so the two
            // strings must match.
            serverChannel.ITransportContext.IKeyStore.SetKey("/GARTEVO/SES", new KeyProvider_Basic());

            serverChannel.ITransportContext.SecuritySessionParameters = new SecuritySessionParameters(
                "/GARTEVO/SES", SecuritySessionAttributes.None, TimeSpan.MinValue);

            serverChannel.ITransportContext.IParameterProvider[GenuineParameter.MaxContentSize] = 20000000;
            ChannelServices.RegisterChannel(serverChannel, false);
        }

        public void TearDown()
        {
            // Disconnecting first stops new remote calls from arriving while the subscriptions are
            // removed.
            RemotingServices.Disconnect(eventManager);
            if (eventManager != null)
                eventManager.UnregisterAll();

            // Unregistering the channel is the last step and stops listening on the port.
            ChannelServices.UnregisterChannel(serverChannel);
        }
    }
}
