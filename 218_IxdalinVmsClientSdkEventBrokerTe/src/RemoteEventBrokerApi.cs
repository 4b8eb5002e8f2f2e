using System;
using Ixdalin.Vms.SDK;

namespace Ixdalin.Vms.ClientSdkEventBroker.TestApplication
{
    public class RemoteEventBrokerApi : RemoteServerApi
    {
        private IEventManager eventManager;
        private string serverUrl;

        public RemoteEventBrokerApi(string serverAddress)
        {
            serverUrl = string.Format(@"gtcp://{0}/", serverAddress);
            eventManager = (IEventManager)Activator.GetObject(typeof(IEventManager), serverUrl + "EventManagerProxy");
        }

        public override IEventManager EventManager
        {
            get { return eventManager; }
        }

        /// <summary>
        /// Returns the base URL, without the proxy name.
        /// </summary>
        protected override string ConnectionUrl
        {
            get { return serverUrl; }
        }
    }
}
