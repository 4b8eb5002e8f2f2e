/*
 * Acquires a live item for one DIBOS camera through a shared server proxy. The constructor
 * requests the proxy asynchronously. The proxy-available callback filters out replies meant for
 * other tickets or servers, fetches the live item together with preset positions and aux commands,
 * sets Availability and notifies LiveItemAvailable subscribers. The not-available callback
 * notifies subscribers with null and drops the item. Availability and liveItem are guarded by
 * SyncRoot, and Disposed is terminal: callbacks that find it either return or dispose the item
 * they fetched.
 */
using Ixdalin.Vms.Core.DibosManager;
using log4net;
using Ixdalin.Cctv.DeviceApi;

namespace Ixdalin.Vms.Client.OpClient.Dibos.CameoContent
{
    internal class DibosLiveCameoContentStream : AbstractDibosCameoContentStream
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(DibosLiveCameoContentStream));

        internal delegate void LiveItemAvailableHandler(LiveItem item, AbstractDibosCameoContentStream stream);

        private DibosDescriptor descriptor;
        private IDibosCamera camera;
        private LiveItem liveItem;

        /// <summary>
        /// The ticket ID written by RequestDibosServerProxy is the value that
        /// DibosServerManager_DibosServerProxyAvailable compares incoming non-zero tickets against.
        /// </summary>
        public DibosLiveCameoContentStream(IDibosCamera camera, string displayName)
            : base(displayName)
        {
            this.camera = camera;

            descriptor = new DibosDescriptor(camera.DiBosServer.NetworkAddress, camera.DiBosServer.UserName, camera.DiBosServer.UserPassword);

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("Try dibos camera live access with network address {0}", camera.DiBosServer.NetworkAddress);
            }
            DibosServerManager.RequestDibosServerProxy(descriptor, out dibosServerProxyTicketID,
                DibosServerManager_DibosServerProxyAvailable, DibosServerManager_DibosServerProxyNotAvailable);
        }

        /// <summary>
        /// Availability is checked once without the lock and again inside it, so repeated or
        /// concurrent Dispose calls release the proxy and the live item only once. Setting Disposed
        /// first makes in-flight callbacks discard their results. The early returns still reach
        /// base.Dispose through the finally block.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (!IsDisposed)
                {
                    if (disposing)
                    {
                        if (Availability == DibosStreamAvailability.Disposed)
                        {
                            return;
                        }

                        lock (SyncRoot)
                        {
                            if (Availability == DibosStreamAvailability.Disposed)
                            {
                                return;
                            }

                            Availability = DibosStreamAvailability.Disposed;

                            if (descriptor != null)
                                DibosServerManager.ReleaseDibosServerProxy(descriptor, DibosServerManager_DibosServerProxyAvailable, DibosServerManager_DibosServerProxyNotAvailable);

                            if (liveItem != null)
                            {
                                liveItem.Dispose();
                                liveItem = null;
                            }
                        }
                    }
                }

            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        private event LiveItemAvailableHandler LiveItemAvailableImp;
        /// <summary>
        /// A subscriber added after the outcome is known is called at once with the current item,
        /// or with null if the stream is not available, and then also receives later notifications.
        /// While the request is still pending, the subscriber only waits.
        /// </summary>
        internal event LiveItemAvailableHandler LiveItemAvailable
        {
            add
            {
                if (Availability == DibosStreamAvailability.Available)
                {
                    value(liveItem, this);
                }
                else if (Availability == DibosStreamAvailability.NotAvailable)
                {
                    value(null, this);
                }
                LiveItemAvailableImp += value;
            }
            remove
            {
                LiveItemAvailableImp -= value;
            }
        }

        internal IDibosCamera Camera
        {
            get
            {
                return camera;
            }
        }

        /// <summary>
        /// This handler may run for proxies requested by other streams, so each reply is filtered
        /// before any work is done.
        /// </summary>
        private void DibosServerManager_DibosServerProxyAvailable(DibosDescriptor desc, int ticketID, DibosServerProxyBase proxy)
        {
            if (Availability == DibosStreamAvailability.Disposed)
            {
                return;
            }
            if (Availability == DibosStreamAvailability.Available)
            {
                return;
            }
            // A ticket of 0 is accepted only while the stream is still pending. A non-zero ticket
            // must equal the one from this stream's own request, and the server address must match
            // the camera's.
            if ((ticketID == 0) && (Availability == DibosStreamAvailability.NotAvailable))
            {
                // This stream is deprecated. Issue is: Scenario [Change View -> Dibos Live], fast [Change View -> NVR Live]]
                return;
            }
            if (ticketID != 0 && ticketID != dibosServerProxyTicketID)
            {
                //This is not our ticketId
                return;
            }
            if (desc.NetworkAddress != Camera.DiBosServer.NetworkAddress)
            {
                return;
            }

            logger.DebugFormat("retrieving liveItem. objID={0}; myTicketId={1}; ticketId={2}; Availability: {3}",
                objID, dibosServerProxyTicketID, ticketID, Availability.ToString());

            // These proxy calls run outside SyncRoot, so Dispose can happen in the meantime; the
            // state is checked again under the lock before the new item is kept.
            LiveItem newLiveItem = ((DibosServerProxyLiveAndArchive)proxy).GetLiveItemByDibosId(Camera.DibosId);
            Camera.PredefinedPositionsDictionary = ((DibosServerProxyLiveAndArchive)proxy).GetPredefinedPositions(Camera.DibosId);
            Camera.AuxCommandsDictionary = ((DibosServerProxyLiveAndArchive)proxy).GetAuxCommands(Camera.DibosId);

            // A null item from the proxy marks the stream NotAvailable and a non-null one marks it
            // Available. If Dispose ran meanwhile, the fetched item is disposed instead.
            lock (SyncRoot)
            {
                if (liveItem != null)
                {
                    logger.ErrorFormat("Overwriting existing liveItem; dibosID={0}; objID={1}", Camera.DibosId, objID);
                    liveItem.Dispose();
                    liveItem = null;
                }
                if (Availability == DibosStreamAvailability.Disposed)
                {
                    logger.DebugFormat("Dispose() called while retrieving liveItem; dibosID={0}; objID={1}; LiveItemAvailableImp={2}",
                        Camera.DibosId, objID, LiveItemAvailableImp != null);

                    if (newLiveItem != null)
                    {
                        newLiveItem.Dispose();
                        newLiveItem = null;
                    }
                    return;
                }

                if (newLiveItem == null)
                {
                    logger.DebugFormat("'liveItem==null' after call to GetLiveItemByDibosId({0}); objID={1}; LiveItemAvailableImp={2}",
                        Camera.DibosId, objID, LiveItemAvailableImp != null);

                    Availability = DibosStreamAvailability.NotAvailable;
                }
                else
                {
                    Availability = DibosStreamAvailability.Available;
                }
            }
            // Subscribers are called outside the lock with the new item before it is stored in
            // liveItem.
            if (LiveItemAvailableImp != null)
            {
                LiveItemAvailableImp(newLiveItem, this);
            }

            // If Dispose ran during the notification, the item is never stored and is disposed
            // here instead of being kept.
            lock (SyncRoot)
            {
                if (Availability != DibosStreamAvailability.Disposed)
                {
                    liveItem = newLiveItem;
                    return;
                }

                logger.ErrorFormat("wasDisposing=true after call to LiveItemAvailableImp(). objID={0}", objID);

                // don't leak resources
                newLiveItem.Dispose();
            }
        }

        /// <summary>
        /// Subscribers receive null first; only then does the lock set NotAvailable and dispose the
        /// current item, so they are told before the item goes away.
        /// </summary>
        private void DibosServerManager_DibosServerProxyNotAvailable(DibosDescriptor desc)
        {
            if (desc.NetworkAddress != Camera.DiBosServer.NetworkAddress)
            {
                return;
            }

            // Repeated or late notices are ignored: a stream that is already NotAvailable or
            // Disposed does not notify again.
            if (Availability == DibosStreamAvailability.NotAvailable)
            {
                return;
            }
            if (Availability == DibosStreamAvailability.Disposed)
            {
                return;
            }

            if (LiveItemAvailableImp != null)
            {
                LiveItemAvailableImp(null, this);
            }

            lock (SyncRoot)
            {
                if (Availability == DibosStreamAvailability.Disposed)
                {
                    return;
                }
                Availability = DibosStreamAvailability.NotAvailable;
                if (liveItem != null)
                {
                    liveItem.Dispose();
                    liveItem = null;
                }
            }

        }

    }

}
