/*
 * Wraps one live video input of a device as cameo content. Construction starts an asynchronous
 * device connection. The success or failure callback then fills up to two stream objects from the
 * two stream styles and raises Available or NotAvailable. Afterwards the health manager's lost and
 * reconnected events flip the availability state, but only for the device proxy this instance
 * connected to. Handlers that attach after the attempt has finished are told the current state at
 * once by the event accessors. Dispose releases the pending attempt, detaches from the health
 * manager and drops all subscribers.
 */
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Cctv.VideoApi.Streaming;
using Ixdalin.Cctv.VideoApi.Utility;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using log4net;
using System;
using System.Threading;

namespace Ixdalin.Vms.Client.OpClient.VideoApi.Live
{
    public class VideoApiLiveCameoContentStream : IVideoCameoContentStream, ICameoContentStream, IDisposable
    {
        /// <summary>
        /// Process-wide count of instances, raised in the constructor and lowered only in
        /// Dispose(true); it is used only for the high-count log message.
        /// </summary>
        private static int nbInstances = 0;
        private const int SuspiciousInstancesNumber = 100;
        private static readonly log4net.ILog logger = LogManager.GetLogger(typeof(VideoApiLiveCameoContentStream));
        private readonly int videoInputNr;
        private readonly ILiveStreamAccessor streamAccessor;
        /// <summary>
        /// Slots 0 and 1 pair each stream style with the stream object built from it in
        /// streamObjects; a slot stays null when its style was null or no connection succeeded.
        /// </summary>
        private readonly IStreamStyle[] streamStyles = new IStreamStyle[2];
        private readonly object[] streamObjects = new object[2];
        private readonly IDeviceProxyHealthManager healthManager;
        private readonly int? configuredStreamNumber;
        /// <summary>
        /// Set by either connection callback, even after disposal; the event accessors use it to
        /// decide whether a new subscriber gets an immediate replay.
        /// </summary>
        private bool finishedConnectionAttempt;
        private StreamNotAvailableReason streamNotAvailableReason;
        private bool streamsAvailable;
        private IDeviceProxy deviceProxy;
        private IDisposable connectionAttemptDisposer;
        private bool disposed;

        public VideoApiLiveCameoContentStream(ConnectingData connectionData, int videoInputNr, IAsyncDeviceProxyConnector deviceProxyConnector, ILiveStreamAccessor streamAccessor, IDeviceProxyHealthManager healthManager, IStreamStyle streamStyle1, IStreamStyle streamStyle2)
        {
            nbInstances = Interlocked.Increment(ref nbInstances);
            // Past 100 instances, only every tenth count is logged: the 110th and 120th instances
            // log, the 111th does not.
            if (nbInstances > SuspiciousInstancesNumber)
            {
                if (nbInstances % 10 == 0)
                    logger.Info(string.Format("High number '{0}' of instances reached!", nbInstances));
            }
            this.videoInputNr = videoInputNr;
            this.streamAccessor = streamAccessor;
            this.healthManager = healthManager;
            streamStyles[0] = streamStyle1;
            streamStyles[1] = streamStyle2;
            // Health events are ignored until ConnectionSucceeded stores deviceProxy, so these
            // handlers do nothing before a connection succeeds.
            healthManager.DeviceProxyConnectionLost += healthManager_DeviceProxyConnectionLost;
            healthManager.DeviceProxyReconnected += healthManager_DeviceProxyReconnected;
            // The returned disposer is kept so Dispose can dispose the connection attempt.
            connectionAttemptDisposer = deviceProxyConnector.GetConnected(connectionData, new ConnectionFeedback(ConnectionSucceeded, ConnectionFailed));
        }

        public VideoApiLiveCameoContentStream(ConnectingData connectionData, int videoInputNr, IAsyncDeviceProxyConnector deviceProxyConnector, ILiveStreamAccessor streamAccessor, IDeviceProxyHealthManager healthManager, IStreamStyle streamStyle1, IStreamStyle streamStyle2, int configuredStreamNumber)
            : this(connectionData, videoInputNr, deviceProxyConnector, streamAccessor, healthManager, streamStyle1, streamStyle2)
        {
            // Set after the chained constructor has already started the connection; it is read
            // only when raising or replaying Available, and it stays null with the other
            // constructor.
            this.configuredStreamNumber = configuredStreamNumber;
        }

        private void ConnectionSucceeded(object sender, ConnectionSucceededEventArgs args)
        {
            finishedConnectionAttempt = true;

            // A result arriving after Dispose is swallowed: no proxy is stored and no event is
            // raised.
            if (disposed)
            {
                return;
            }

            deviceProxy = args.DeviceProxy;

            IVideoStreamSkilled videoStream;
            if (DeviceComponentAccessService.TryGetComponent(deviceProxy, videoInputNr, out videoStream))
            {
                streamsAvailable = true;
                // With both styles, slot 0 comes from GetStream and slot 1 from CreateStream; with
                // one style, that style's slot uses GetStream. With neither, both slots stay null
                // but streams are still marked available.
                if (streamStyles[0] != null && streamStyles[1] != null)
                {
                    streamObjects[0] = streamAccessor.GetStream((ILiveStreamSkilled)videoStream, streamStyles[0]);
                    streamObjects[1] = streamAccessor.CreateStream((ILiveStreamSkilled)videoStream, streamStyles[1]);
                }
                else if (streamStyles[0] != null && streamStyles[1] == null)
                {
                    streamObjects[0] = streamAccessor.GetStream((ILiveStreamSkilled)videoStream, streamStyles[0]);
                }
                else if (streamStyles[0] == null && streamStyles[1] != null)
                {
                    streamObjects[1] = streamAccessor.GetStream((ILiveStreamSkilled)videoStream, streamStyles[1]);
                }
                EventRaiser.TryRaiseEvent(StreamAvailable, this, new StreamAvailableEventArgs(streamObjects[0], streamObjects[1], configuredStreamNumber));
            }
            else
            {
              // The device connected but has no video component for this input number.
              // streamsAvailable stays false, so a late NotAvailable subscriber gets the stored
              // reason field, which this branch does not update.
              EventRaiser.TryRaiseEvent(StreamNotAvailable, this, new StreamNotAvailableEventArgs(StreamNotAvailableReason.None));
            }
        }

        private void ConnectionFailed(object sender, ConnectionFailedEventArgs args)
        {
            finishedConnectionAttempt = true;

            if (disposed)
            {
                return;
            }

            // Only an unauthorized target gets its own reason; every other failure maps to None.
            if (args.Reason == ConnectionFailedReason.ConnectionTargetNotAuthorized)
            {
                streamNotAvailableReason = StreamNotAvailableReason.Unauthorized;
            }
            else
            {
                streamNotAvailableReason = StreamNotAvailableReason.None;
            }
            EventRaiser.TryRaiseEvent(StreamNotAvailable, this, new StreamNotAvailableEventArgs(streamNotAvailableReason));
        }

        private void healthManager_DeviceProxyReconnected(object sender, DeviceProxyEventArgs e)
        {
            // Events for other device proxies are ignored, as are all events before a proxy was
            // stored.
            if (deviceProxy == null || e.DeviceProxy != deviceProxy)
            {
                return;
            }

            // The flag depends on whether any stream object was built. The event below is raised
            // even when both are null, and it carries no configured stream number.
            streamsAvailable = streamObjects[0] != null || streamObjects[1] != null;
            if (StreamAvailable != null)
            {
                StreamAvailable(this, new StreamAvailableEventArgs(streamObjects[0], streamObjects[1]));
            }
        }

        private void healthManager_DeviceProxyConnectionLost(object sender, DeviceProxyEventArgs e)
        {
            if (deviceProxy == null || e.DeviceProxy != deviceProxy)
            {
                return;
            }

            // BadConnection is stored so that subscribers attaching later get it from the
            // NotAvailable replay.
            streamsAvailable = false;
            streamNotAvailableReason = StreamNotAvailableReason.BadConnection;
            if (StreamNotAvailable != null)
            {
                StreamNotAvailable(this, new StreamNotAvailableEventArgs(streamNotAvailableReason));
            }
        }

        event EventHandler<StreamAvailableEventArgs> IVideoCameoContentStream.Available
        {
            add
            {
                // The current state is told to this handler alone before it is added, so a
                // subscriber attaching after the attempt finished still learns the outcome. Before
                // that, it waits for the raised event.
                if (finishedConnectionAttempt && streamsAvailable)
                {
                    value(this, new StreamAvailableEventArgs(streamObjects[0], streamObjects[1], configuredStreamNumber));
                }
                StreamAvailable += value;
            }

            remove
            {
                StreamAvailable -= value;
            }
        }

        private event EventHandler<StreamAvailableEventArgs> StreamAvailable;
    
        event EventHandler<StreamNotAvailableEventArgs> IVideoCameoContentStream.NotAvailable
        {
            add
            {
                // Mirrors the Available accessor: replays the stored reason when the finished
                // attempt left no usable stream.
                if (finishedConnectionAttempt && !streamsAvailable)
                {
                    value(this, new StreamNotAvailableEventArgs(streamNotAvailableReason));
                }
                StreamNotAvailable += value;
            }

            remove
            {
                StreamNotAvailable -= value;
            }
        }

        private event EventHandler<StreamNotAvailableEventArgs> StreamNotAvailable;

        protected bool IsDisposed
        {
            get
            {
                return disposed;
            }

            private set
            {
                disposed = value;
            }
        }
        protected virtual void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing)
                {
                    // Subscribers are cleared first, so nothing reaches them from callbacks
                    // arriving during or after the rest of teardown.
                    StreamAvailable = null;
                    StreamNotAvailable = null;
                    connectionAttemptDisposer.Dispose();
                    healthManager.DeviceProxyConnectionLost -= healthManager_DeviceProxyConnectionLost;
                    healthManager.DeviceProxyReconnected -= healthManager_DeviceProxyReconnected;
                    // Dispose(false) skips this block, leaving the count, the health subscriptions
                    // and the attempt in place, and only marks the instance disposed.
                    nbInstances = Interlocked.Decrement(ref nbInstances);
                }
                IsDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
