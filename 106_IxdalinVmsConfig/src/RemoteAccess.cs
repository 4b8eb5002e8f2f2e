/*
 * Watches connections to remote interfaces in the background. Each RequestRemoteInterface call
 * records a canceler and an identifier and starts a foreground thread running a small state
 * machine: it fetches the interface, probes it every second while connected, retries every five
 * seconds while disconnected, and calls the caller's callback with the interface or default(T) on
 * each change. CancelAllRequestThreads signals every recorded canceler and forgets all requests;
 * one lock on _cancelers guards both lists.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using log4net;

using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.Infrastructure.Remoting;

namespace Ixdalin.Vms.Config
{
    internal class RemoteAccess
    {
        /// <summary>
        /// Invoked on the worker thread, not the caller's thread; a default(T) argument means the
        /// interface is unreachable.
        /// </summary>
        internal delegate void RemoteInterfaceConnectionStateChanged<T>(T remoteInterface, RemoteIdentifier remoteIdentifier);

        /// <summary>
        /// Kept in step with _remoteIdentifiers: each request adds one entry to both, and both are
        /// cleared together.
        /// </summary>
        private readonly List<RulyCanceler> _cancelers = new List<RulyCanceler>();
        private readonly List<RemoteIdentifier> _remoteIdentifiers = new List<RemoteIdentifier>();
        private static readonly ILog logger = LogManager.GetLogger(typeof(RemoteAccess));

        internal void CancelAllRequestThreads()
        {
            lock (this._cancelers)
            {
                logger.DebugFormat("Threads to cancel: {0}", this._cancelers.Count);

                if (this._cancelers.Count > 0)
                {
                    foreach (RulyCanceler canceler in this._cancelers)
                    {
                        canceler.Cancel();
                    }

                    // Once both lists are cleared, HasRemoteInterfaceRequest returns false for the
                    // cancelled requests, although their threads may still be finishing their
                    // current sleep.
                    this._cancelers.Clear();
                    this._remoteIdentifiers.Clear();
                }
            }
        }

        public bool HasRemoteInterfaceRequest(RemoteIdentifier ident)
        {
            lock (this._cancelers)
            {
                foreach (RemoteIdentifier item in this._remoteIdentifiers)
                {
                    // RemoteIdentifier defines no equality operator, so == compares references:
                    // only the very instance passed to RequestRemoteInterface matches, not another
                    // identifier with the same address and port.
                    if (item == ident)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public void RequestRemoteInterface<T>(RemoteIdentifier ident, RemoteInterfaceConnectionStateChanged<T> connectionStateChangedCallback)
        {
            lock (this._cancelers)
            {
                RulyCanceler canceler = new RulyCanceler();
                this._cancelers.Add(canceler);
                this._remoteIdentifiers.Add(ident);

                // The Worker constructor starts its thread at once, and the thread holds the
                // worker through its delegate for as long as the loop runs.
                Worker<T> worker = new Worker<T>(ident, canceler, connectionStateChangedCallback);            
            }
        }

        private class Worker<T>
        {
            private readonly RemoteIdentifier _ident;
            private readonly RulyCanceler _canceler;
            private readonly RemoteInterfaceConnectionStateChanged<T> _connectionStateChangedCallback;

            internal Worker(RemoteIdentifier ident, RulyCanceler canceler, RemoteInterfaceConnectionStateChanged<T> connectionStateChangedCallback)
            {
                _ident = ident;
                _canceler = canceler;
                _connectionStateChangedCallback = connectionStateChangedCallback;

                // IsBackground false makes this a foreground thread, so a running loop keeps the
                // process alive until it is cancelled.
                Thread thread = new Thread(this.TreadFunction) { IsBackground = false };
                thread.Start();
            }

            private void TreadFunction()
            {
                Loop(_ident, _canceler, this._connectionStateChangedCallback);
            }

            private void Loop(RemoteIdentifier ident, RulyCanceler canceler, RemoteInterfaceConnectionStateChanged<T> callback)
            {
                logger.DebugFormat("Enter Loop method. Cs/Nvr: {0}. Interface: {1}", ident.NetworkAddress, typeof(T));
                
                // Every worker starts in Unknown, which tries to connect with no delay before the
                // first callback.
                ConnectionState state = ConnectionState.Unknown;
                T remoteInterface = default(T);

                while (!canceler.IsCancellationRequested)
                {
                    switch (state)
                    {
                        case ConnectionState.Unknown:
                            try
                            {
                                // A null interface, returned for an identifier of neither kind or
                                // in place of an OfflineDriveInfo, makes the ToString probe throw
                                // when T is a reference type, so it is reported as disconnected.
                                remoteInterface = this.retrieveRemoteInterface(ident);
                                remoteInterface.ToString(); //dummy call for testing the connection
                                state = ConnectionState.Connected;
                                logger.DebugFormat("Unknown->Connected. Cs/Nvr: {0}. Interface: {1}", ident.NetworkAddress, typeof(T));
                                callback(remoteInterface, ident);
                            }
                            catch (Exception)
                            {
                                state = ConnectionState.Disconnected;
                                logger.DebugFormat("Unknown->Disconnected. Cs/Nvr: {0}. Interface: {1}", ident.NetworkAddress, typeof(T));
                                callback(default(T), ident);
                            }
                            break;

                        case ConnectionState.Connected:
                            // The sleep comes before the cancellation check, so after Cancel the
                            // loop ends within about one second here and about five seconds in
                            // Disconnected.
                            Thread.Sleep(1000);

                            if (canceler.IsCancellationRequested)
                            {
                                logger.DebugFormat("CancellationRequested in Connected. Cs/Nvr: {0}. Interface: {1}", ident.NetworkAddress, typeof(T));
                                // This break leaves only the switch; the while condition then sees
                                // the cancellation and ends the loop.
                                break;
                            }

                            try
                            {
                                remoteInterface.ToString(); //dummy call for testing the connection
                            }
                            catch (Exception)
                            {
                                state = ConnectionState.Disconnected;
                                logger.DebugFormat("Connected->Disconnected. Cs/Nvr: {0}. Interface: {1}", ident.NetworkAddress, typeof(T));
                                callback(default(T), ident);
                            }
                            break;

                        case ConnectionState.Disconnected:
                            Thread.Sleep(5000);

                            if (canceler.IsCancellationRequested)
                            {
                                logger.DebugFormat("CancellationRequested in Disconnected. Cs/Nvr: {0}. Interface: {1}", ident.NetworkAddress, typeof(T));
                                break;
                            }

                            try
                            {
                                remoteInterface = this.retrieveRemoteInterface(ident);
                                remoteInterface.ToString(); //dummy call for testing the connection
                                state = ConnectionState.Connected;
                                logger.DebugFormat("Disconnected->Connected. Cs/Nvr: {0}. Interface: {1}", ident.NetworkAddress, typeof(T));
                                callback(remoteInterface, ident);
                            }
                            catch (Exception)
                            {
                                // A failed retry keeps the state without calling the callback
                                // again, so callers hear of a loss once, not every five seconds.
                                state = ConnectionState.Disconnected;
                            }
                            break;
                    }
                }

                logger.DebugFormat("Exit Loop method. Cs/Nvr: {0}. Interface: {1}", ident.NetworkAddress, typeof(T));
            }

            private T retrieveRemoteInterface(RemoteIdentifier ident)
            {
                // The identifier's kind, set by its port, decides the source: a remoting proxy for
                // an NVR, the service provider for the central server, otherwise default(T).
                if (ident.IsNvrRemoteIdentifier())
                {
                    return (T)RemotingService.GetUnauthenticatedObject(typeof(T), ident.CalculateUri(), ident.NvrRemotedName);       
                }
                else if (ident.IsCentralServerRemoteIdentifier())
                {
                    T remotedInterface = ServiceProvider.GetObject<T>();

                    // An OfflineDriveInfo from the service provider counts as no interface, which
                    // the loop then reports as disconnected.
                    if (remotedInterface is OfflineDriveInfo)
                    {
                        remotedInterface = default(T);
                    }

                    return remotedInterface;
                }

                return default(T);
            }
        }

        /// <summary>
        /// A flag that, once set by Cancel, stays set; the lock orders reads and writes between the
        /// caller's thread and the worker thread.
        /// </summary>
        private class RulyCanceler
        {
            private bool _cancelRequest;
            private readonly object _obj = new object();

            internal bool IsCancellationRequested
            {
                get
                {
                    lock (_obj)
                    {
                        return this._cancelRequest;
                    }
                }
            }

            internal void Cancel()
            {
                lock (_obj)
                {
                    this._cancelRequest = true;
                }
            }
        }

        private enum ConnectionState { Unknown, Connected, Disconnected }
    }
}
