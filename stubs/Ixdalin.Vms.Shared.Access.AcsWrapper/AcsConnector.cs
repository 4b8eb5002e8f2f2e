// Stand-in for the ACS server and its connector. The ACS at an address is a folder (ACS_STANDIN_DIR, default AcsServers
// beside the program, then the address with ':' and '/' as '_'): its file "user" holds "<name>:<password>", "holders"
// lines "<credential id>=<first name>;<last name>", "<credential id>.jpg" a holder's photo; commands run on it are
// appended to its "commands.log". Its "entities" lines "<kind> <id>" give its entity tree: a controller, then its
// relays, inputs and entrances; an entrance, then its readers and doors.
using System;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.Vms.Shared.Access.AcsWrapper.Contracts.Commands;
using Ixdalin.Vms.Shared.Access.AcsWrapper.Contracts.Entities;
using Ixdalin.Vms.Shared.Access.AcsWrapper.Contracts.Services;
using Ixdalin.Vms.Shared.Subsystem.Contracts;

namespace Ixdalin.Vms.Shared.Access.AcsWrapper
{
    public class AcsConnector : ISubsystemConnector
    {
        public Task<ISubsystemProxy> ConnectAsync(string networkAddress, string userName, string password, object connectionToken, CancellationToken cancellationToken)
        {
            string root = Environment.GetEnvironmentVariable("ACS_STANDIN_DIR") ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AcsServers");
            string folder = Path.Combine(root, (networkAddress ?? "").Replace(':', '_').Replace('/', '_'));
            string user = Path.Combine(folder, "user");
            if (!File.Exists(user))
            {
                throw new ProxyCommunicationException("No ACS answers at " + networkAddress + ".");
            }
            if (File.ReadAllText(user).Trim() != userName + ":" + password)
            {
                throw new ProxyCommunicationException("The ACS at " + networkAddress + " refused the user " + userName + ".");
            }
            return Task.FromResult<ISubsystemProxy>(new AcsProxy(folder, networkAddress, userName, connectionToken));
        }
    }

    internal class AcsProxy : ISubsystemProxy, IAcsCommandService, IAcsCredentialHolderService, IAcsEntityService
    {
        private readonly string folder;

        public AcsProxy(string folder, string networkAddress, string userName, object connectionToken)
        {
            this.folder = folder;
            NetworkAddress = networkAddress;
            UserName = userName;
            ConnectionToken = connectionToken;
            ServiceProvider = new SubsystemServiceRegistry<object>(new object[] { this });
        }

        public event EventHandler<ProxyConnectionStateChangeEventArgs> ConnectionStateChangeEvent;

        public string NetworkAddress { get; }

        public string UserName { get; }

        public object ConnectionToken { get; }

        public ProxyConnectionState ConnectionState { get; private set; } = ProxyConnectionState.Connected;

        public bool IsConnected => ConnectionState == ProxyConnectionState.Connected;

        public IProxySettings Settings => null;

        public ISubsystemServiceProvider ServiceProvider { get; }

        public void CloseConnection()
        {
            ProxyConnectionState old = ConnectionState;
            ConnectionState = ProxyConnectionState.Disconnected;
            if (old != ConnectionState)
            {
                ConnectionStateChangeEvent?.Invoke(this, new ProxyConnectionStateChangeEventArgs(ConnectionToken, old, ConnectionState));
            }
        }

        public void Dispose()
        {
            CloseConnection();
        }

        public Task ExecuteAsync(IAcsCommand command, CancellationToken cancellationToken)
        {
            lock (folder)
            {
                File.AppendAllText(Path.Combine(folder, "commands.log"), command + Environment.NewLine);
            }
            return Task.FromResult(0);
        }

        public Task<AcsCredentialHolder> GetCredentialHolderAsync(string credentialId, CancellationToken cancellationToken)
        {
            string file = Path.Combine(folder, "holders");
            string line = File.Exists(file) ? File.ReadAllLines(file).FirstOrDefault(l => l.StartsWith(credentialId + "=")) : null;
            if (line == null)
            {
                return Task.FromResult<AcsCredentialHolder>(null);
            }
            string[] names = line.Substring(credentialId.Length + 1).Split(';');
            return Task.FromResult(new AcsCredentialHolder { FirstName = names[0], LastName = names.Length > 1 ? names[1] : "" });
        }

        public Task<byte[]> GetPhotoAsync(string credentialId, CancellationToken cancellationToken)
        {
            string photo = Path.Combine(folder, credentialId + ".jpg");
            return Task.FromResult(File.Exists(photo) ? File.ReadAllBytes(photo) : null);
        }

        public Task<AcsSystem> GetEntityTreeAsync(CancellationToken cancellationToken)
        {
            var system = new AcsSystem();
            string file = Path.Combine(folder, "entities");
            AcsController controller = null;
            AcsEntrance entrance = null;
            foreach (string line in File.Exists(file) ? File.ReadAllLines(file) : new string[0])
            {
                string[] parts = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 2)
                {
                    continue;
                }
                switch (parts[0])
                {
                    case "controller": system.Controllers.Add(controller = new AcsController { Id = parts[1] }); break;
                    case "relay": controller.Relays.Add(new AcsRelay { Id = parts[1] }); break;
                    case "input": controller.Inputs.Add(new AcsInput { Id = parts[1] }); break;
                    case "entrance": controller.Entrances.Add(entrance = new AcsEntrance { Id = parts[1] }); break;
                    case "reader": entrance.Readers.Add(new AcsReader { Id = parts[1] }); break;
                    case "door": entrance.Doors.Add(new AcsDoor { Id = parts[1] }); break;
                }
            }
            return Task.FromResult(system);
        }
    }
}
