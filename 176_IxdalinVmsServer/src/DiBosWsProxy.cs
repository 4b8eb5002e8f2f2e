/*
 * Keeps a web-service session to one DVR server running and turns it into two streams: DVR event
 * batches and database information. Every asynchronous completion is handed to the shared worker
 * thread, which runs the matching End step and then issues the next Begin call. As a result, event
 * retrieval and database polling each form a chain of callbacks. The volatile running flag,
 * cleared only by Disconnect, is checked at each step to end both chains. OnAbort and a
 * configuration change restart the session through Connect.
 */
using Ixdalin.Vms.Backend.Shared.Utilities;
using Ixdalin.Vms.Core;
using UserCredentials = Ixdalin.VideoSDKs.DVR.DVRService.DataContracts.UserCredentials;
using Ixdalin.Vms.Dvs.Dibos.WebServices;
using Ixdalin.VideoSDKs.DVR.DVRService.DataContracts;
using System;

namespace Ixdalin.Vms.Server
{
    ///<summary>
    /// Wrapper for the Web Service connection dedicated for DiBos server device.
    ///</summary>
    internal class DiBosWsProxy : DibosWsConnector
    {
        /// <summary>
        /// Compiled notification settings that never change.
        /// </summary>
        private static readonly NotificationSettings NotificationSettings = new NotificationSettings()
        {
            HoldTime = 50,
            MaxBufferSize = 100,
            WaitTime = 10000
        };

        /// <summary>
        /// Regular events.
        /// </summary>
        public event Action<object, DVREvents> DvrEventsAvailable;

        /// <summary>
        /// Information about the DiBos.
        /// </summary>
        public event Action<object, DatabaseInfo> DatabaseInfoAvailable;

        private readonly WorkerThread workerThread;
        private readonly TimerThread timerThread;
        private readonly ReconnectionMgr reconnectionMgr;
        /// <summary>
        /// Starts true and is only ever set to false, so once Disconnect has run this instance
        /// never connects again.
        /// </summary>
        private volatile bool running = true;

        internal DiBosWsProxy(WorkerThread workerThread, TimerThread timerThread, ReconnectionMgr reconnectionMgr, string uri, UserCredentials userCredentials)
            : base(uri, userCredentials)
        {
            this.workerThread = workerThread;
            this.timerThread = timerThread;
            this.reconnectionMgr = reconnectionMgr;
        }

        public override void Connect()
        {
            LogDebug("Connect");
            // The actual connect runs on the worker thread, so Connect returns at once and can be
            // called from callbacks such as EndGetEvents and the reconnection timer.
            workerThread.Invoke(BeginConnect);
        }

        public override void Disconnect()
        {
            LogDebug("Disconnect");
            // Cleared before the base disconnect, so any completion still queued on the worker
            // thread sees false and ends its chain.
            running = false;
            base.Disconnect();
        }

        private void BeginConnect()
        {
            if (running)
            {
                base.Connect();
            }
        }

        protected override void OnBeginInitializeCompleted(IAsyncResult asyncResult)
        {
            // Moves the initialization completion onto the worker thread, which keeps every End
            // call in this class on that one thread.
            workerThread.Invoke(EndInitialize, asyncResult);
        }

        protected override void OnInitialized(DVRInfo2 dvrInfo2)
        {
            if (running)
            {
                if (dvrInfo2 == null)
                {
                    // A null DVR info is treated as a failed connection and is not passed to the
                    // base class.
                    ConnectionState = ConnectionState.DisconnectedAbnormally;
                }
                else
                {
                    base.OnInitialized(dvrInfo2);
                    // AsyncDvr2 is read once into a local, so the null check and the call use the
                    // same instance even if the property changes in the meantime.
                    var tmpAsyncDvr2 = AsyncDvr2;
                    if (tmpAsyncDvr2 != null)
                    {
                        // Notification settings are applied first; the event chain only starts in
                        // EndSetSettings, after this call completes.
                        tmpAsyncDvr2.BeginSetSettings(NotificationSettings, SetSettingsCompleted, null);
                        // Database polling runs only when a timer thread was supplied, because
                        // each repeat is scheduled through that timer.
                        if (timerThread != null)
                        {
                            BeginGetDatabaseInfo();
                        }
                    }
                }
            }
        }

        private void SetSettingsCompleted(IAsyncResult asyncResult)
        {
            workerThread.Invoke(EndSetSettings, asyncResult);
        }

        private void EndSetSettings(IAsyncResult asyncResult)
        {
            InvokeAndCatchExceptions(() =>
            {
                var tmpAsyncDvr2 = AsyncDvr2;
                if (tmpAsyncDvr2 != null)
                {
                    tmpAsyncDvr2.EndSetSettings(asyncResult);
                    if (running)
                    {
                        tmpAsyncDvr2.BeginGetEvents(GetEventsCompleted, null);
                    }
                }
            });
        }

        private void GetEventsCompleted(IAsyncResult asyncResult)
        {
            workerThread.Invoke(EndGetEvents, asyncResult);
        }

        private void EndGetEvents(IAsyncResult asyncResult)
        {
            InvokeAndCatchExceptions(() =>
            {
                var tmpAsyncDvr2 = AsyncDvr2;
                if (tmpAsyncDvr2 != null)
                {
                    // The pending call is completed even after Disconnect, but its result is only
                    // used while running.
                    DVREvents dvrEvents = tmpAsyncDvr2.EndGetEvents(asyncResult);
                    if (running)
                    {
                        if (dvrEvents != null)
                        {
                            // Subscribers receive the batch before the configuration check, so the
                            // batch that carried the change is still delivered.
                            DvrEventsAvailable.Raise(this, dvrEvents);
                            if (dvrEvents.ConfigurationChanged)
                            {
                                // On a configuration change the session is closed and rebuilt
                                // through Connect. The return skips re-issuing GetEvents on the
                                // closed session.
                                Close(ConnectionState.DisconnectedAbnormally);
                                Connect();
                                return;
                            }
                        }
                        // Re-issued after every batch, including a null result, so one event
                        // request stays outstanding while running.
                        tmpAsyncDvr2.BeginGetEvents(GetEventsCompleted, null);
                    }
                }
            });
        }

        protected override void OnAbort()
        {
            // No reconnect happens after Disconnect or when no reconnection manager was supplied;
            // otherwise the manager schedules Connect.
            if (running && (reconnectionMgr != null))
            {
                LogDebug("Start reconnection timer");
                reconnectionMgr.Reconnect(Connect);
            }
        }

        private void GetDatabaseInfo()
        {
            if (running)
            {
                workerThread.Invoke(BeginGetDatabaseInfo);
            }
        }

        private void BeginGetDatabaseInfo()
        {
            var tmpAsyncDvr2 = AsyncDvr2;
            if (tmpAsyncDvr2 != null && running)
            {
                tmpAsyncDvr2.BeginGetDatabaseInfo(GetDatabaseInfoCompleted, null);
            }
        }

        private void GetDatabaseInfoCompleted(IAsyncResult asyncResult)
        {
            workerThread.Invoke(EndGetDatabaseInfo, asyncResult);
        }

        private void EndGetDatabaseInfo(IAsyncResult asyncResult)
        {
            var tmpAsyncDvr2 = AsyncDvr2;
            if (tmpAsyncDvr2 != null)
            {
                InvokeAndCatchExceptions(() =>
                {
                    var localDatabaseInfo = tmpAsyncDvr2.EndGetDatabaseInfo(asyncResult);
                    if (running)
                    {
                        DatabaseInfoAvailable.Raise(this, localDatabaseInfo);

                        if (timerThread != null)
                        {
                            // The next poll is scheduled only after a successful result while
                            // running. If EndGetDatabaseInfo throws, this Set is skipped and
                            // polling stops until the next OnInitialized starts it again.
                            timerThread.Set(TimeSpan.FromSeconds(5), GetDatabaseInfo);
                        }
                    }

                });
            }
        }
    }
}
