namespace Ixdalin.Vms.Backend.Access.AcsControlProxy.Imp
{
  using System;
  using System.Collections.Generic;
  using System.Threading.Tasks;
  using Ixdalin.Utilities;
  using Ixdalin.Vms.Shared.Subsystem.Contracts;
  using log4net;
  using ObjectRepository;
  using ObjectRepository.Packages.OtherDevices.AccessControl;

  /// <summary>
  /// Keeps one connected proxy per ACS server. A proxy is dropped and disposed as soon as it leaves
  /// the Connected state, so the next request reconnects.
  /// </summary>
  internal class AcsProxyCache
  {
    private static ILog logger = LogManager.GetLogger(typeof(AcsProxyCache));

    // AcsServer GUID as key, AcsProxy object as value
    private readonly IDictionary<Guid, ISubsystemProxy> connections = new Dictionary<Guid, ISubsystemProxy>();
    private readonly object connectionSynchronizer = new object();
    private readonly ISubsystemConnector acsConnector;
    private readonly IObjectBroker broker;

    internal AcsProxyCache(ISubsystemConnector acsConnector, IObjectBroker broker)
    {
      this.acsConnector = acsConnector;
      this.broker = broker;
    }

    internal async Task<ISubsystemProxy> GetProxyAsync(Guid acsServerId)
    {
      // An empty id never reaches the repository and is treated as "no server".
      if (acsServerId == Guid.Empty)
      {
        return null;
      }

      ISubsystemProxy proxy;
      lock (this.connectionSynchronizer)
      {
        if (!this.connections.TryGetValue(acsServerId, out proxy))
        {
          proxy = null;
        }
      }

      // The connect runs outside the lock, so two concurrent callers for the same uncached server
      // may both connect. The later one is disposed below and the cached proxy is returned instead.
      if (proxy == null)
      {
        string acsServerAddress = null;
        try
        {
          var acsServerDevice = this.broker.GetObjectById<AccessControlSystemDeviceDataObject>(acsServerId);
          if (acsServerDevice == null)
          {
            // Returns null from inside the try block when the server is not in the repository.
            // Callers treat this the same as a failed connection.
            return null;
          }

          acsServerAddress = acsServerDevice.NetworkAddress;
          proxy = await this.acsConnector.ConnectAsync(acsServerAddress, acsServerDevice.UserName, acsServerDevice.UserPassword, acsServerId, default(System.Threading.CancellationToken));

          // Only a proxy that is Connected is cached. Otherwise the proxy, possibly not connected,
          // is still returned to the caller, uncached.
          if (proxy != null && proxy.ConnectionState == ProxyConnectionState.Connected)
          {
            lock (this.connectionSynchronizer)
            {
              // defensive programming: do not allocate the same id to more than one AcsProxy (might mask a problem on another level)
              // pathological case: re-editing the ACS might auto-restart the service, although the service did not stop and still has the old connection open
              ISubsystemProxy oldProxy;
              if (this.connections.TryGetValue(acsServerId, out oldProxy))
              {
                // Another caller cached a proxy for this id meanwhile. The cached proxy may be in use,
                // so it is kept and returned, and the newly connected one is disposed.
                proxy.Dispose();
                proxy = oldProxy;
              }
              else
              {
                this.connections[acsServerId] = proxy;
                // The handler is attached after the entry is stored, so a disconnect event always
                // finds the entry to remove.
                proxy.ConnectionStateChangeEvent += this.AcsProxyConnectionStateChanged;
              }
            }
          }
          else
          {
            logger.ErrorFormat("Could not connect to AcsServer with id {0}", acsServerId);
          }
        }
        catch (Exception e)
        {
          if (ExceptionHandler.IsCritical(e))
          {
            throw;
          }

          logger.WarnFormat("Failed to connect to AcsProxy {0} (id = {1}), caught {2}, \"{3}\"", acsServerAddress ?? "<null>", acsServerId, e.GetType().Name, e.Message);
        }
      }

      return proxy;
    }

    private void AcsProxyConnectionStateChanged(object sender, ProxyConnectionStateChangeEventArgs e)
    {
      if (e.ConnectionToken != null)
      {
        // The connection token is cast to Guid on the assumption that it is the server id passed
        // to ConnectAsync.
        Guid acsServerGuid = (Guid)e.ConnectionToken;
        // Only the transition out of Connected evicts the entry. Other state changes leave the
        // cache untouched.
        if (e.NewState != ProxyConnectionState.Connected && e.OldState == ProxyConnectionState.Connected)
        {
          lock (this.connectionSynchronizer)
          {
            ISubsystemProxy oldProxy;
            if (this.connections.TryGetValue(acsServerGuid, out oldProxy))
            {
              oldProxy.ConnectionStateChangeEvent -= this.AcsProxyConnectionStateChanged;
              this.connections.Remove(acsServerGuid);
              oldProxy.Dispose();
            }
          }
        }
      }
    }
  }
}
