using System;
using System.Linq;
using Ixdalin.Vms.Frontend.OpClient.Communication;

namespace Ixdalin.Vms.Client.OpClient.DczKeyboard.StateProvider
{
    /// <summary>
    /// The server (by its multisite server number) that numbers typed on the keyboard refer to when
    /// they carry no server prefix.
    /// </summary>
    public class ServerSelectionService
    {
        private readonly ICentralServerManager centralServerManager;

        public ServerSelectionService(ICentralServerManager centralServerManager)
        {
            this.centralServerManager = centralServerManager;
        }

        public int DefaultServerNumber { get; private set; }

        public Guid? DefaultServerId =>
            centralServerManager.AllServersWithAvailableConfig
                .FirstOrDefault(s => s.ServerNumber == DefaultServerNumber)?.ServerId;

        public void SelectDefaultServer(int serverNumber)
        {
            DefaultServerNumber = serverNumber;
        }
    }
}
