/*
 * Adapts Genuine Channels to IChannelUtility. It exposes the current session and remote URI,
 * force-releases a host's connections, and lists the security contexts stored on the hosts known
 * to a transport context. The constructor subscribes to the library's static global event. The
 * handler turns LICENSE_ERROR into a forced release and CONNECTION_LOST into this class's
 * ConnectionLost event, so listeners only need to attach to ConnectionLost.
 */
using System;
using System.Collections;

using Belikov.GenuineChannels;
using Belikov.GenuineChannels.Connection;
using Belikov.GenuineChannels.DotNetRemotingLayer;
using Belikov.GenuineChannels.TransportContext;

using Ixdalin.Utilities;

using log4net;

namespace Ixdalin.Vms.Server
{
    internal class GenuineChannelUtility : IChannelUtility
    {
        protected ILog Logger = LogManager.GetLogger(typeof(GenuineChannelUtility));

        /// <summary>
        /// Each instance adds its own handler to the static event and never removes it, so the
        /// provider keeps the instance alive and every instance reacts to every global event.
        /// </summary>
        public GenuineChannelUtility()
        {
            // Subscribe to GenuineGlobalEventProvider
            GenuineGlobalEventProvider.GenuineChannelsGlobalEvent += GenuineChannelsEventHandler;
        }

        /// <summary>
        /// A new adapter is created on every read, wrapping whatever session Genuine Channels
        /// reports at that moment.
        /// </summary>
        public ISessionSupport CurrentSession => new SessionSupportGenuineAdapter(GenuineUtility.CurrentSession);

        public string FetchCurrentRemoteUri()
        {
            return GenuineUtility.FetchCurrentRemoteUri();
        }

        /// <summary>
        /// Returns true only when a host was given and the release call returned without throwing.
        /// Non-critical exceptions are logged at debug level and give false, while critical ones
        /// are rethrown.
        /// </summary>
        public bool ReleaseConnection(HostInformation host)
        {
            try
            {
                if (host != null)
                {
                    if (Logger.IsDebugEnabled)
                    {
                        Logger.DebugFormat("URI: '{0}' | ip address '{1}'", GetPrimaryUri(host), GetClientIpAddress(host));
                    }
                    host.ITransportContext.ConnectionManager.ReleaseConnections(host, GenuineConnectionType.Any, new ApplicationException("Disconnect forced by server."));
                    return true;
                }
            }
            catch (Exception ex)
            {
                if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat("ReleaseConnection failed with {0} - {1}", ex.GetType().Name, ex.Message);
                }
                if (ExceptionHandler.IsCritical(ex))
                {
                    throw;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the given host's transport context if it has one, otherwise the current remote
        /// host's. Returns null when neither is available or a non-critical error occurs, and an
        /// empty list when no known host carries a "SecurityContext" entry.
        /// </summary>
        public ArrayList GetKnownSecurityContexts(HostInformation hostInformation)
        {
            var result = new ArrayList();
            try
            {
                ITransportContext iTransportContext = null;
                if (hostInformation != null && hostInformation.ITransportContext != null)
                {
                    iTransportContext = hostInformation.ITransportContext;
                }
                else if (GenuineUtility.CurrentRemoteHost != null)
                {
                    iTransportContext = GenuineUtility.CurrentRemoteHost.ITransportContext;
                }

                if (iTransportContext == null)
                {
                    return null;
                }

                ArrayList remoteHosts = iTransportContext.KnownHosts.GetKnownHosts();
                foreach (HostInformation remotehost in remoteHosts)
                {
                    object sContext = remotehost["SecurityContext"];
                    if (sContext != null)
                    {
                        result.Add(sContext);
                    }
                }
            }
            catch (Exception ex)
            {
                if (ExceptionHandler.IsCritical(ex))
                {
                    throw;
                }
                // A NullReferenceException is treated as "no current session" and logged only at
                // debug level; any other non-critical exception is logged as a warning.
                if (ex.GetType() == typeof(NullReferenceException))
                {
                    Logger.DebugFormat("Genuine Channels session unavailable.");
                }
                else
                {
                    Logger.WarnFormat("Exception when retrieving remote hosts: {0}", ex);
                }
                result = null;
            }
            return result;
        }

        public event EventHandler<ConnectionLostEventArgs> ConnectionLost;

        protected virtual void OnConnectionLost(ConnectionLostEventArgs e)
        {
            // The null-conditional call reads the delegate once, so a handler detaching between
            // the check and the call cannot cause a null invocation.
            ConnectionLost?.Invoke(this, e);
        }

        /// <summary>
        /// All exceptions are caught and logged here, so none flow back into the Genuine Channels
        /// event provider.
        /// </summary>
        private void GenuineChannelsEventHandler(object sender, GenuineEventArgs e)
        {
            try
            {
                if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat("GC event '{0}' | remote uri '{1}' | ip address '{2}'", e.EventType, GetPrimaryUri(e.HostInformation), GetClientIpAddress(e.HostInformation));
                }

                if (e.EventType == GenuineEventType.LICENSE_ERROR)
                {
                    if (Logger.IsDebugEnabled)
                    {
                        Logger.DebugFormat("Forcing ReleaseConnection for remote uri '{0}'", GetPrimaryUri(e.HostInformation));
                    }
                    ((IChannelUtility)this).ReleaseConnection(e.HostInformation);
                }

                if (e.EventType == GenuineEventType.CONNECTION_LOST)
                {
                    OnConnectionLost(new ConnectionLostEventArgs(e.HostInformation));
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception while processing Genuine Global Events", ex);
            }
        }

        private static string GetPrimaryUri(HostInformation hostInfo)
        {
            if (hostInfo == null)
            {
                return string.Empty;
            }

            return hostInfo.PrimaryUri ?? string.Empty;
        }

        /// <summary>
        /// Any exception from reading the address, including one from a null host, yields the text
        /// "Unknown" so the debug logging never fails.
        /// </summary>
        private static object GetClientIpAddress(HostInformation hostInfo)
        {
            try
            {
                return hostInfo.PhysicalAddress;
            }
            catch (Exception)
            {
                return "Unknown";
            }
        }
    }
}
