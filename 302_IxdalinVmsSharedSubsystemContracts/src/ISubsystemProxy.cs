using System;
using System.Collections.Generic;

namespace Ixdalin.Vms.Shared.Subsystem.Contracts
{
    /// <summary>A connection to a subsystem; what it offers is found through its service provider.</summary>
    public interface ISubsystemProxy : IDisposable
    {
        event EventHandler<ProxyConnectionStateChangeEventArgs> ConnectionStateChangeEvent;

        string NetworkAddress { get; }

        string UserName { get; }

        /// <summary>What the caller handed to the connect call (e.g. the subsystem's id); passed on in the state events.</summary>
        object ConnectionToken { get; }

        ProxyConnectionState ConnectionState { get; }

        bool IsConnected { get; }

        IProxySettings Settings { get; }

        ISubsystemServiceProvider ServiceProvider { get; }

        void CloseConnection();
    }

    public interface ISubsystemServiceProvider
    {
        bool TryGetService<TService>(out TService service) where TService : class;
    }

    /// <summary>The services of one proxy: each is initialised once the proxy is connected and disposed with it.</summary>
    public interface ISubsystemServiceRegistry<TService> : ISubsystemServiceProvider
    {
        IEnumerable<TService> Services { get; }
    }

    /// <summary>Serves the services a proxy offers: the first registered one of the type asked for.</summary>
    public class SubsystemServiceRegistry<TService> : ISubsystemServiceRegistry<TService>
    {
        private readonly List<TService> services;

        public SubsystemServiceRegistry(IEnumerable<TService> services)
        {
            this.services = new List<TService>(services);
        }

        public IEnumerable<TService> Services => services;

        public bool TryGetService<T>(out T service) where T : class
        {
            foreach (var candidate in services)
            {
                if (candidate is T found)
                {
                    service = found;
                    return true;
                }
            }

            service = null;
            return false;
        }
    }
}

namespace Ixdalin.Vms.Shared.Subsystem.Contracts
{
    /// <summary>Connects to a subsystem server; the connection token comes back in the proxy's state change events.</summary>
    public interface ISubsystemConnector
    {
        System.Threading.Tasks.Task<ISubsystemProxy> ConnectAsync(string networkAddress, string userName, string password, object connectionToken, System.Threading.CancellationToken cancellationToken);
    }
}
