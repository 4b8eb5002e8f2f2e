/*
 * Keeps a registry of connected camera proxies keyed by proxy token. When the connection string,
 * the password and the username all match an existing proxy, that proxy is returned again; the
 * username match ignores case. Otherwise a new proxy is connected and given a freshly generated
 * server password under a fixed username, and the same credentials are recorded for the camera's
 * host in the credentials storage. RemoveProxy reverses both steps. Dispose disconnects every
 * proxy and empties the registry.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Web.Security;

using log4net;

using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Utilities;
using Ixdalin.Net;
using Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter.VrcClients;

namespace Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter
{
    internal class TattileCameraProxyManager : ITattileCameraProxyManager, IDisposable
    {
        #region Members

        #region Private constants

        /// <summary>
        /// Fixed username, used both for the proxy's server credentials and for the entry in the
        /// credentials storage, so the two always agree.
        /// </summary>
        private const string DefaultServerUsername = "Camera";

        #endregion

        #region Private fields

        private static readonly ILog Logger = LogManager.GetLogger(typeof(TattileCameraProxyManager));

        // Length of the password for device server side passwords.
        private static readonly int ServerPasswordLength = ConfigReader.GetInt("ServerPasswordLength", 15);

        /// <summary>
        /// Taken only around changes to the registry, so that each dictionary change and its
        /// matching credentials-storage change happen as one step.
        /// </summary>
        private readonly object syncObject = new object();

        // Collection of current open connections.
        private readonly IDictionary<Guid, TattileCameraProxy> proxies;

        /// <summary>
        /// Passed to every new TattileCameraProxy, which uses it to open its own camera client.
        /// </summary>
        private readonly IVrcFactory vrcFactory;
        private readonly ICredentialsStorage credentialsStorage;
        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// Creates an instance of the TattileCameraProxyManager class.
        /// </summary>
        public TattileCameraProxyManager(IVrcFactory vrcFactory, ICredentialsStorage credentialsStorage)
        {
            ArgumentGuard.VerifyNullObject(vrcFactory, "vrcFactory");
            ArgumentGuard.VerifyNullObject(credentialsStorage, "credentialsStorage");

            this.vrcFactory = vrcFactory;
            this.credentialsStorage = credentialsStorage;
            // A ConcurrentDictionary, so TryGetProxy and the lookup in CreateProxy can read the
            // registry without taking syncObject.
            proxies = new ConcurrentDictionary<Guid, TattileCameraProxy>();
        }

        #endregion

        #region ITattileCameraProxyManager implementation
        
        /// <summary>
        /// Creates a new connection with the Tattile camera, identified with its connection string,
        /// or returns an existing proxy with the same connection data.
        /// Returns the proxy object, if it can be connected
        /// to the camera. Returns null, if connection cannot be established.
        /// </summary>
        /// <param name="connectionString">
        /// String, which identifies network connection with the Tattile integration device.
        /// </param>
        /// <param name="username">Username to connect with the device</param>
        /// <param name="password">Password to connect with the device</param>
        public TattileCameraProxy CreateProxy(string connectionString, string username, string password)
        {
            // connection already exists?
            TattileCameraProxy proxy = proxies.Values.FirstOrDefault(p => p.ConnectionString == connectionString
                && p.Username.Equals(username, StringComparison.OrdinalIgnoreCase)
                && p.Password == password);

            // A match needs the exact connection string and password, but the username ignores
            // case, so "Admin" and "admin" on the same address and password share one proxy.
            if (proxy != null)
            {
                return proxy;
            }

            proxy = new TattileCameraProxy(vrcFactory, connectionString, username, password);
            // When the connection fails, nothing is registered and no credentials are stored, and
            // the caller gets null.
            if (!proxy.Connect())
            {
                return null;
            }

            // Generates 15 characters with no minimum number of non-alphanumeric characters.
            string serverPassword = Membership.GeneratePassword(15, 0);
            // The proxy gets the credentials before they are registered, so anything that sees the
            // token in the registry finds a proxy that already has them.
            proxy.SetServerCredentials(DefaultServerUsername, serverPassword);

            Logger.InfoFormat("Tattile camera ({0}) proxy connected successfully.", connectionString);

            lock (syncObject)
            {
                // Keyed by the proxy's own token. IDictionary.Add throws if that token is already
                // present.
                proxies.Add(proxy.DeviceProxyInfo.ProxyToken, proxy);

                FullNetworkAddress address;
                // -1 is the default port. Only Host is used afterwards, so storage entries are per
                // host, not per host and port.
                FullNetworkAddress.TryParse(connectionString, -1, out address);
                credentialsStorage.AddOrUpdateCredentials(address.Host, DefaultServerUsername, serverPassword);
            }

            return proxy;
        }

        /// <summary>
        /// Gets an existing proxy with a token or null reference. 
        /// </summary>
        /// <param name="proxyToken">
        ///  A proxy token.
        /// </param>
        /// <param name="proxy">
        /// TattileCameraProxy instance.
        /// </param>
        /// <returns>
        /// Returns true if there is a proxy associated with the 
        /// specified token.
        /// </returns>
        public bool TryGetProxy(Guid proxyToken, out TattileCameraProxy proxy)
        {
            // Reads without the lock. Returns false, with proxy null, for an unknown token.
            return proxies.TryGetValue(proxyToken, out proxy);
        }
        /// <summary>
        /// Removes the proxy object with the specified GUID.
        /// </summary>
        /// <param name="proxyToken">
        /// GUID of the proxy object.
        /// </param>
        /// <returns>
        /// Returns true if the proxy object was removed, and false otherwise.
        /// Also returns false, if there is no proxy object with the specified GUID.
        /// </returns>
        public bool RemoveProxy(Guid proxyToken)
        {
            TattileCameraProxy proxy;
            // The lookup runs outside the lock. The disconnect, removal and credential cleanup
            // then run together under it.
            if (proxies.TryGetValue(proxyToken, out proxy))
            {
                lock (syncObject)
                {
                    // Disconnect and remove the proxy.
                    proxy.Disconnect();
                    proxies.Remove(proxyToken);

                    FullNetworkAddress address;
                    FullNetworkAddress.TryParse(proxy.ConnectionString, -1, out address);
                    // Mirrors the storage call in CreateProxy, using the host parsed from the same
                    // connection string.
                    credentialsStorage.RemoveCredentials(address.Host);
                }
                return true;
            }

            return false;
        }

        #endregion

        #region IDisposable implementation
        /// <summary>
        /// Disconnects and clears without taking syncObject and without touching the credentials
        /// storage, unlike RemoveProxy.
        /// </summary>
        public void Dispose()
        {
            // Disconnect each proxy.
            foreach (KeyValuePair<Guid, TattileCameraProxy> proxy in proxies)
            {
                proxy.Value.Disconnect();
            }

            // Remove each proxy from the collection.
            proxies.Clear();
        }
        #endregion
    }
}
