/*
 * Pairs a central-server proxy with the name to show for it in server selection; both values are
 * fixed at construction.
 */
using Ixdalin.Vms.Frontend.OpClient.Communication;

namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport.ServerSelection
{
    public class ServerSelectionItem
    {
        private readonly ICentralServerProxy centralServerProxy;
        private readonly string displayName;

        /// <summary>
        /// Takes the display name from the proxy itself, so a null proxy throws
        /// NullReferenceException here.
        /// </summary>
        internal ServerSelectionItem(ICentralServerProxy centralServerProxy) : this(centralServerProxy, centralServerProxy.ServerDisplayName) { }

        internal ServerSelectionItem(ICentralServerProxy centralServerProxy, string displayName)
        {
            this.centralServerProxy = centralServerProxy;
            this.displayName = displayName;
        }

        public string DisplayName => displayName;
        public ICentralServerProxy CentralServerProxy => centralServerProxy;
    }
}
