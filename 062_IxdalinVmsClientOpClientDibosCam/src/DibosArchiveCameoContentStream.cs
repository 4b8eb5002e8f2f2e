/*
 * Wraps a camera's recorded archive as a content stream and tracks whether an ArchiveItem for it
 * is available. In one path, the internal constructor asks DibosServerManager for a server proxy
 * using the camera's server credentials, and the two proxy callbacks later fetch or drop the
 * archive item. In the VRM path, the stream starts Unknown and outside code pushes the state in
 * through SetVrmArchiveAvailable and SetVrmArchiveNotAvailable. The remaining constructors start
 * Available with a ready archive. Every change reaches subscribers through ArchiveItemAvailable,
 * and Dispose marks the stream Disposed under SyncRoot so that later callbacks return early.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.VideoApi;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
using Ixdalin.Vms.Client.OpClient.Dibos.IArchiveContainer;
using Ixdalin.Vms.Core.DibosManager;
using interop.dbserver;
using log4net;
using System;

namespace Ixdalin.Vms.Client.OpClient.Dibos.CameoContent
{
    public class DibosArchiveCameoContentStream : AbstractDibosCameoContentStream
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(DibosArchiveCameoContentStream));

        /// <summary>
        /// Current archive, or null when none is known; the proxy callbacks and Dispose replace or
        /// dispose it under SyncRoot.
        /// </summary>
        private ArchiveItem archiveItem;
        /// <summary>
        /// Set only by the proxy-request constructor; when it is null, both proxy callbacks return
        /// at once and Dispose skips releasing a proxy.
        /// </summary>
        private readonly DibosDescriptor descriptor;
        private readonly ICamera camera;
        /// <summary>
        /// Backing event; outside code subscribes through ArchiveItemAvailable, which replays the
        /// current state to each new handler.
        /// </summary>
        private event ArchiveItemAvailableHandler ArchiveItemAvailableImp;
        /// <summary>
        /// The archive item argument is null when the archive is not available.
        /// </summary>
        internal delegate void ArchiveItemAvailableHandler(ArchiveItem archiveItem, DibosArchiveCameoContentStream stream, PlaybackSourceType playbackSourceType);

        protected PlaybackSourceType playbackSourceType = PlaybackSourceType.DefaultSource;

        #region Constructor (CameraName,IDRange)

        /// <summary>
        /// The archive item stays null until DibosServerProxyAvailable runs with a proxy and looks
        /// up the camera by its DibosId.
        /// </summary>
        internal DibosArchiveCameoContentStream(IDibosCamera camera, string displayName, PlaybackSourceType playbackSourceType)
            : base(displayName)
        {
            this.camera = camera;
            this.playbackSourceType = playbackSourceType;

            descriptor = new DibosDescriptor(
                    camera.DiBosServer.NetworkAddress,
                    camera.DiBosServer.UserName,
                    camera.DiBosServer.UserPassword);

            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("Try camera playback access with network address {0}", camera.DiBosServer.NetworkAddress);
            }

            // The ticket stored here lets the available callback ignore answers that belong to
            // other requests.
            DibosServerManager.RequestDibosServerProxy(
                descriptor,
                out dibosServerProxyTicketID,
                DibosServerManager_DibosServerProxyAvailable,
                DibosServerManager_DibosServerProxyNotAvailable);
        }
        #endregion

        /// <summary>
        /// Display name comes from the archive info; no proxy is requested, so descriptor stays
        /// null and the stream is Available at once.
        /// </summary>
        protected DibosArchiveCameoContentStream(ICamera camera, IArchive ctrlArchive, IArchiveInfo ctrlArchiveInfo, PlaybackSourceType playbackSourceType) :
                        base(ctrlArchiveInfo.Name)
        {
            this.camera = camera;
            archiveItem = new ArchiveItem(ctrlArchive, ctrlArchiveInfo);
            this.playbackSourceType = playbackSourceType;
            Availability = DibosStreamAvailability.Available;
        }

        //for VRM playback new design.
        protected DibosArchiveCameoContentStream(ICamera camera, string cameraName, PlaybackSourceType playbackSourceType)
            : base(cameraName)
        {
            // No archive and no descriptor, so the state stays Unknown until a SetVrmArchive call
            // supplies it.
            this.playbackSourceType = playbackSourceType;
            this.camera = camera;
            archiveItem = null;
            descriptor = null;
            Availability = DibosStreamAvailability.Unknown;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DibosArchiveCameoContentStream"/> class.
        /// </summary>
        /// <param name="camera">Camera assigned to the Stream. Used for LogString.</param>
        /// <param name="archiveItem"> instance of ArchiveItem. Contains a valid IArchive and IArchiveInfo.</param>
        /// <param name="playbackSourceType">source type of the playback</param>
        public DibosArchiveCameoContentStream(ICamera camera,
            ArchiveItem archiveItem, PlaybackSourceType playbackSourceType)
            : base(archiveItem.CameraName)
        {
            // The base call reads archiveItem.CameraName, so a null archiveItem throws before this
            // body runs.
            this.camera = camera;
            this.archiveItem = archiveItem;
            this.playbackSourceType = playbackSourceType;
            Availability = DibosStreamAvailability.Available;
        }

        public void SetVrmArchiveAvailable(IArchive archive, IArchiveInfo archiveInfo, PlaybackSourceType sourceType)
        {
            // Both arguments are checked before any field changes, so a rejected call leaves the
            // previous archive and state in place.
            if (archive == null)
            {
                throw new ArgumentNullException("archive");
            }

            if (archiveInfo == null)
            {
                throw new ArgumentNullException("archiveInfo");
            }

            archiveItem = new ArchiveItem(archive, archiveInfo);
            Availability = DibosStreamAvailability.Available;
            playbackSourceType = sourceType;

            // Raised after all three fields are set, so handlers receive the new item and source
            // type.
            RaiseAvalability();
        }

        public void SetVrmArchiveNotAvailable()
        {
            // Subscribers are then notified with a null archive item.
            archiveItem = null;
            Availability = DibosStreamAvailability.NotAvailable;

            RaiseAvalability();
        }

        private void RaiseAvalability()
        {
            // With no subscribers, this is a no-op.
            if (ArchiveItemAvailableImp != null)
            {
                ArchiveItemAvailableImp(archiveItem, this, playbackSourceType);
            }
        }

        #region protected

        protected override void Dispose(bool disposing)
        {
            try
            {
                // Availability is checked once outside the lock and again inside it, so concurrent
                // Dispose calls release the proxy and the archive only once.
                if (!IsDisposed && disposing)
                {
                    if (Availability == DibosStreamAvailability.Disposed)
                    {
                        return;
                    }

                    // Get the Lock on all other Functions
                    lock (SyncRoot)
                    {
                        if (Availability == DibosStreamAvailability.Disposed)
                        {
                            return;
                        }

                        // Set first, so proxy callbacks that check state afterwards return without
                        // touching archiveItem.
                        Availability = DibosStreamAvailability.Disposed;

                        if (descriptor != null)
                        {
                            // Uses the same descriptor and callbacks passed to
                            // RequestDibosServerProxy.
                            DibosServerManager.ReleaseDibosServerProxy(
                                descriptor,
                                DibosServerManager_DibosServerProxyAvailable,
                                DibosServerManager_DibosServerProxyNotAvailable);
                        }

                        // Dispose...
                        if (archiveItem != null)
                        {
                            archiveItem.Dispose();
                            archiveItem = null;
                        }
                    }
                }
            }
            finally
            {
                // Runs even when an early return or an exception leaves the block above.
                base.Dispose(disposing);
            }
        }
        #endregion

        #region Properties
        public IArchiveContainer.IArchiveContainer IArchiveAdaptor
        {
            get
            {
                // A new adaptor is built on each read from the current archive and its info; the
                // result is null when no archive is held.
                return null != archiveItem ? new DibosArchiveContainerAdaptor(camera, archiveItem.IArchive, archiveItem.IArchiveInfo) : null;
            }
        }

        public ICamera Camera
        {
            get
            {
                return camera;
            }
        }
        #endregion

        #region Event-Delegates
        private void DibosServerManager_DibosServerProxyAvailable(DibosDescriptor desc, int ticketID, DibosServerProxyBase proxy)
        {
            // Check Valitity of the Event
            if (descriptor == null) return;
            if (Availability == DibosStreamAvailability.Disposed) return;
            if (Availability == DibosStreamAvailability.Available) return;
            // A zero ticket is accepted only while the state is not yet NotAvailable: with state
            // Unknown and ticket 0 the call proceeds, but with state NotAvailable and ticket 0 it
            // is ignored; a nonzero ticket must equal dibosServerProxyTicketID.
            if ((ticketID == 0) && (Availability == DibosStreamAvailability.NotAvailable)) return;
            if ((ticketID != 0) && (ticketID != dibosServerProxyTicketID)) return;

            var dibosCamera = Camera as IDibosCamera;
            if (dibosCamera == null) return;

            // The proxy must belong to this camera's own server address.
            if (desc.NetworkAddress != dibosCamera.DiBosServer.NetworkAddress) return;

            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("Try dibos camera playback access with network address {0}", desc.NetworkAddress);
            }

            // The lookup runs outside the lock; a null result means the camera has no archive on
            // that server.
            ArchiveItem newArchiveItem = proxy.GetArchiveItemByDibosId(dibosCamera.DibosId);

            // Access Members
            lock (SyncRoot)
            {
                // release the old archive item, when available
                if (archiveItem != null)
                {
                    archiveItem.Dispose();
                    archiveItem = null;
                }

                // Dispose may have run during the lookup; the new item is then disposed and no
                // event is raised.
                if (Availability == DibosStreamAvailability.Disposed)
                {
                    if (newArchiveItem != null)
                        newArchiveItem.Dispose();
                    return;
                }

                if (newArchiveItem == null)
                {
                    // Upate State...
                    Availability = DibosStreamAvailability.NotAvailable;
                }
                else
                {
                    Availability = DibosStreamAvailability.Available;
                }

                // Update Archive
                if (Availability != DibosStreamAvailability.Disposed)
                {
                    // Stores the new item, which is null when the state was just set to
                    // NotAvailable.
                    archiveItem = newArchiveItem;
                }
                else if (newArchiveItem != null)
                {
                    newArchiveItem.Dispose();
                }
            }

            // Fire Availablity Event
            if (ArchiveItemAvailableImp != null)
            {
                // Raised outside the lock with whatever archiveItem holds at this point.
                ArchiveItemAvailableImp(archiveItem, this, playbackSourceType);
            }
        }

        /// <summary>
        /// Called when the proxy for a server is lost; only events for this stream's own address
        /// count.
        /// </summary>
        private void DibosServerManager_DibosServerProxyNotAvailable(DibosDescriptor desc)
        {
            // Check Valitity of the Event
            if (descriptor == null) return;
            if (desc.NetworkAddress != descriptor.NetworkAddress) return;
            if (Availability == DibosStreamAvailability.Disposed) return;
            // Skipping when already NotAvailable means repeated notices fire the event only once.
            if (Availability == DibosStreamAvailability.NotAvailable) return;

            // Fire Availablity Event
            if (ArchiveItemAvailableImp != null)
            {
                // Subscribers get null before the old archive item is disposed below.
                ArchiveItemAvailableImp(null, this, playbackSourceType);
            }

            // Access Members
            lock (SyncRoot)
            {
                // Checked again because Dispose may have run between the early check and taking
                // the lock.
                if (Availability == DibosStreamAvailability.Disposed) return;

                // Update State
                Availability = DibosStreamAvailability.NotAvailable;

                // Update Archive
                if (archiveItem != null)
                {
                    archiveItem.Dispose();
                    archiveItem = null;
                }
            }
        }

        /// <summary>
        /// A new handler is first called with the current state: with an archive it gets the item
        /// at once, with NotAvailable it gets null, and with Unknown it gets no immediate call and
        /// waits for the next change.
        /// </summary>
        internal event ArchiveItemAvailableHandler ArchiveItemAvailable
        {
            add
            {
                // If the Archive is available, trigger the call when the new event Handler is set
                if (archiveItem != null)
                {
                    value(archiveItem, this, playbackSourceType);
                }
                // If the Archive is already known to be unavailable, trigger the call when the new event Handler is set
                else if (Availability == DibosStreamAvailability.NotAvailable)
                {
                    value(null, this, playbackSourceType);
                }

                ArchiveItemAvailableImp += value;
            }

            remove
            {
                ArchiveItemAvailableImp -= value;
            }
        }
        #endregion
    } // End class Definition <DibosArchiveCameoContentStream>
} // End namespace Definition
