using System;
using System.ServiceModel;
using Ixdalin.Vms.Shared.Communication.Client;
using Ixdalin.Utilities;
using System.ServiceModel.Channels;
using log4net;

namespace Ixdalin.Vms.Shared.Communication.WcfClient
{
    /// <summary>
    /// This component is a client side of a WCF WebService.
    /// It provides a Session (wrapper of channel) when needed.
    /// </summary>
    /// <typeparam name="TWcfContract"> The specific interface type. It represents specific WebService contract, which is the result of creating channel-factory proxies.
    /// The responsibility of the WcfClient is to create an Session for a single connected point as required by its client and maintain its lifetime.</typeparam>
    internal class WcfClient<TWcfContract> : IClient<TWcfContract>, IDisposable, IWcfSessionOwner
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(WcfClient<TWcfContract>));
        private string logId;
        private bool isClientEnabled;
        /// <summary>
        /// The cached session. Use a cached channel for a faster build up.
        /// </summary>
        private ISession<TWcfContract> cachedSession;

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// The Trace accumulator, that accumulates the system alarm objects.
        /// </summary>
        protected readonly TraceAccumulator traceAccumulator = new TraceAccumulator();

        /// <summary>
        /// The session object lock
        /// </summary>
        private readonly object sessionLock = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="WcfClient{TWcfContract}" /> class.
        /// </summary>
        /// <param name="configuredChannelFactory">The cached configured channel factory of the wcf connection.</param>
        public WcfClient
            ( ChannelFactory<TWcfContract> configuredChannelFactory
            )
        {
            ConfiguredChannelFactory = configuredChannelFactory;
            isClientEnabled = true;
            // E.g. host "srv1" with contract IFoo gives "srv1:IFoo: ", which is prefixed to log
            // lines.
            logId = string.Format("{0}:{1}: ", configuredChannelFactory.Endpoint.Address.Uri.Host, typeof(TWcfContract).Name);
        }

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Shut down the object, release the channel factory and session.
        /// </summary>
        /// <param name="disposing">If true, managed resources are cleared by the call.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (IsDisposed)
            {
                return;
            }

            try
            {
                if (disposing)
                {
                    lock (sessionLock)
                    {
                        // Disabling first, under the lock, makes every later Session read return
                        // an inert NullSession instead of building a channel on the closing
                        // factory.
                        isClientEnabled = false;
                        CloseChannelFactory();

                        var session = cachedSession;
                        if (session != null)
                        {
                            session.Dispose();
                            cachedSession = null;
                        }
                    }
                }
            }
            finally
            {
                // Set in finally so that a throw from the session's Dispose still marks the object
                // disposed, and a second Dispose call returns at once without retrying.
                IsDisposed = true;
            }
        }

        private void CloseChannelFactory()
        {
            if (ConfiguredChannelFactory != null)
            {
                try
                {
                    // The close is only started, with no callback. A synchronous throw, for
                    // example from a faulted factory, falls back to Abort so the factory is still
                    // torn down.
                    ConfiguredChannelFactory.BeginClose(null, null);
                }
                catch (Exception)
                {
                    ConfiguredChannelFactory.Abort();
                }
            }
        }

        /// <summary>
        /// Gets the configured channel factory.
        /// </summary>
        /// <Value>The configured channel factory.</Value>
        public ChannelFactory<TWcfContract> ConfiguredChannelFactory { get; }

        /// <summary>
        /// Gets the log identifier.
        /// </summary>
        /// <value>
        /// The log identifier.
        /// </value>
        public string LogId
        {
            get { return logId; }
        }

        /// <see cref="IClient{TWcfContract}.IsClientEnabled" />
        public bool IsClientEnabled
        {
            get { return isClientEnabled; }
            // Not locked. Setting false does not close the cached session, so re-enabling reuses
            // it if it is still valid.
            set { isClientEnabled = value; }
        }

        /// <see cref="IClient{TWcfContract}.Session" />
        public ISession<TWcfContract> Session
        {
            get
            {
                lock (sessionLock)
                {
                    if (!isClientEnabled)
                    {
                        // A fresh inert session is returned on every read while disabled, and the
                        // cached session is left untouched.
                        return new NullSession<TWcfContract>();
                    }

                    var session = cachedSession;

                    // Comparing to true also covers a null cached session.
                    if (session?.IsSessionValid == true)
                    {
                        return session;
                    }

                    session = cachedSession;
                    if (session != null && session.IsSessionValid)
                    {
                        Logger.Debug(logId + "CallableChannel: someone concurrently (re)created the channel before we acquired the lock to do the same => we simply return the new reference");
                        return session;
                    }

                    // An invalid session is disposed before the replacement is built, so only one
                    // cached session exists per client at a time.
                    if (session != null)
                    {
                        Logger.Debug(logId+"CallableChannel: current channel is not callable, so we clean it and remove the reference from the cached factory");
                        session.Dispose(); //this should remove the channel from the cached factory
                        cachedSession = null;
                    }

                    //the call CreateChannel() will recreate the channel
                    var contract = CreateChannel();

                    // Same host and contract as logId but without the trailing space, e.g. host
                    // "srv1" with contract IFoo gives "srv1:IFoo:".
                    string endPointDebugName = ConfiguredChannelFactory.Endpoint.Address.Uri.Host + ":" + typeof(TWcfContract).Name + ":";

                    cachedSession = CreateSession(contract, endPointDebugName);
                    return cachedSession;
                }
            }
        }

        /// <summary>
        /// Creates a channel from the channel factory. This call is expensive and
        /// therefore is separated from the Session, where it can be memoized using
        /// a cache for reuse.
        /// </summary>
        ///<returns>>The configured channel</returns>
        protected virtual TWcfContract CreateChannel()
        {
            return ConfiguredChannelFactory.CreateChannel();
        }

        /// <summary>
        /// Closes the cached session of the client.
        /// </summary>
        /// <param name="timeout">The timeout.</param>
        public void CloseCachedSession(TimeSpan timeout)
        {
            // The field is copied to a local so the null check and the close act on the same
            // reference.
            var current = cachedSession;
            if (current == null)
            {
                return;
            }

            // we must clear the field first so that any other thread cannot grab it and use it 
            // while it will be disposed by us
            cachedSession = null;

            // The channel is closed or aborted within the timeout before the session itself is
            // disposed.
            current.CloseOrAbortChannel(timeout);
            current.Dispose();
        }

        public void CloseCachedSessionAsynchronously()
        {
            // A zero timeout is passed to CloseOrAbortChannel.
            CloseCachedSession(TimeSpan.Zero);
        }

        public void Disconnect()
        {
            CloseCachedSessionAsynchronously();
        }

        /// <summary>
        /// Create session for specified contract.
        /// </summary>
        /// <param name="contract">Specific interface type, the result of creating channel-factory proxies</param>
        /// <param name="endPointDebugName">Debug name to appear in log files to identify the connection</param>
        protected virtual ISession<TWcfContract> CreateSession(TWcfContract contract, string endPointDebugName)
        {
            // This check repeats the getter's because the method is virtual and can be reached by
            // other callers. A disabled client then never wraps the channel in a live session.
            if (!isClientEnabled)
            {
                return new NullSession<TWcfContract>();
            }

            return new WcfSession<TWcfContract>(this, contract, endPointDebugName, traceAccumulator);
        }
    }
}
