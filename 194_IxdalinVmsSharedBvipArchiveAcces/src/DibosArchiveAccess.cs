/*
 * Requests a Dibos camera's archive without blocking the caller. BeginRequestArchiveInternal sets
 * the requestUnderway flag, then asks DibosServerManager for a server proxy under a ticket id. The
 * manager answers through OnDibosServerProxyAvailable or OnDibosServerProxyNotAvailable. The
 * available callback looks up the camera by its Dibos id, releases the proxy and clears the flag,
 * and only then fires the success or failure event. The flag is the state the begin call and both
 * callbacks share: until a callback clears it, every further request throws
 * InvalidOperationException.
 */
using System;
using System.Threading;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Core.DibosManager;
using Ixdalin.Vms.Shared.BvipArchiveAccess;
using Ixdalin.Vms.Shared.BvipArchiveAccess.Imp;
using Ixdalin.Utilities;
using ObjectRepository.Packages.Dibos;
using log4net;
using ArchiveItem = Ixdalin.Vms.Core.DibosManager.ArchiveItem;
using DibosDescriptor = Ixdalin.Vms.Core.DibosManager.DibosDescriptor;

namespace Ixdalin.Vms.Shared.BvipArchiveAccess.Imp
{
    /// <summary>
    /// Accepts only DiBosCameraDataObject cameras; their server and Dibos id are read once in the
    /// constructor and stay fixed.
    /// </summary>
    internal class DibosArchiveAccess : ArchiveAccessBase
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(DibosArchiveAccess));
        private readonly DiBosServerDeviceDataObject dibosServer;
        private readonly string cameraName;
        private readonly long dibosCameraId = -1;
        /// <summary>
        /// Set through the out parameter of RequestDibosServerProxy; the available callback ignores
        /// any proxy delivered with a different ticket id.
        /// </summary>
        private int dibosServerProxyTicketId = -1;
        /// <summary>
        /// A 0/1 flag changed only through Interlocked: 1 while a request waits for a proxy
        /// callback.
        /// </summary>
        private int requestUnderway;
        
        public DibosArchiveAccess(ICamera camera, IRecorder recorder, string cameraName)
            : base(camera, recorder)
        {
            this.cameraName = cameraName;
            // Any other camera type makes the constructor throw, so no instance exists without a
            // server and a Dibos id.
            if(Camera is DiBosCameraDataObject dibosCamera)
            {
                dibosServer = dibosCamera.DiBosServer;
                dibosCameraId = dibosCamera.DibosId;
            }
            else
            {
                throw new BvipArchiveAccessException($"Fatal: no Dibos camera object supplied! (\"{cameraName}\")");
            }
        }

        protected override void BeginRequestArchiveInternal(bool synchroneMode)
        {
            // CompareExchange writes 1 only if the old value was 0 and returns that old value, so
            // a non-zero result means another request still holds the flag.
            if (Interlocked.CompareExchange(ref requestUnderway, 1, 0) != 0)
                throw new InvalidOperationException($"Archive request is not allowed - already one request underway! (\"{cameraName}\")");

            try
            {
                SetOperationMode(synchroneMode);

                // The descriptor is built from the server's address, user name and password; these
                // callbacks are later handed back to ReleaseDibosServerProxy.
                DibosServerManager.RequestDibosServerProxy(
                    new DibosDescriptor(dibosServer.NetworkAddress, dibosServer.UserName, dibosServer.UserPassword),
                    out dibosServerProxyTicketId,
                    OnDibosServerProxyAvailable,
                    OnDibosServerProxyNotAvailable);
            }
            catch (Exception)
            {
                // If setup or the proxy request throws, no callback will clear the flag, so it is
                // cleared here to allow a retry; the bare throw keeps the stack trace.
                Interlocked.Exchange(ref requestUnderway, 0);
                throw;
            }
        }

        private void OnDibosServerProxyAvailable(DibosDescriptor desc, int ticketid, DibosServerProxyBase proxy)
        {
            // since the operations may take quite long
            // (the server must communicate with the dibos)
            // we must perform them outside the locked block
            Action act = null;

            // For a stale or foreign ticket, act stays null and the method does nothing.
            if (ticketid == dibosServerProxyTicketId)
            {
                try
                {
                    var possibleCameraItem = proxy.GetArchiveItemByDibosId(dibosCameraId);
                    // Two lookup outcomes give CameraNotFound: no item for the id, or an item
                    // whose IArchive is null.
                    if (possibleCameraItem == null)
                    {
                        string reasonDetails = $"No such camera (\"{cameraName}\", id {dibosCameraId}) found on {ServerName(desc)}";
                        logger.WarnFormat("Access to Dibos archive failed, {0}: {1}", AccessFailedReason.CameraNotFound, reasonDetails);
                        act = () => FireArchiveRequestFailed(this, new ArchiveRequestFailedEventArgs(AccessFailedReason.CameraNotFound, reasonDetails));
                    } 
                    else if (possibleCameraItem.IArchive == null)
                    {
                        string reasonDetails = $"Strange: ArchiveItem for camera (\"{cameraName}\", id: {dibosCameraId}) found on {ServerName(desc)}, but IArchive is <null>! (ArchiveItem.CameraName: \"{possibleCameraItem.CameraName ?? "<null>"}\")";
                        logger.WarnFormat("Access to Dibos archive failed, {0}: {1}", AccessFailedReason.CameraNotFound, reasonDetails);
                        act = () => FireArchiveRequestFailed(this, new ArchiveRequestFailedEventArgs(AccessFailedReason.CameraNotFound, reasonDetails));
                    }
                    else
                    {
                        // The archive is copied to a local so the deferred lambda fires with this
                        // exact object.
                        var arch = possibleCameraItem.IArchive;
                        act = () => FireArchiveRequestSucceeded(this, new ArchiveRequestSucceededEventArgs(arch));
                    }
                }
                catch (Exception e)
                {
                    // Critical exceptions propagate, but the finally block still releases the
                    // proxy and clears the flag.
                    if (e.IsCritical())
                        throw;

                    string reasonDetails = $"Received exception {e.GetType().Name} while attempting to retrieve camera (\"{cameraName}\", id: {dibosCameraId}) from server \"{ServerName(desc)}\": \"{e.Message}\"";
                    logger.WarnFormat("Access to Dibos archive failed, {0}: {1}", AccessFailedReason.ConversationFailed, reasonDetails);
                    act = () => FireArchiveRequestFailed(this, new ArchiveRequestFailedEventArgs(AccessFailedReason.ConversationFailed, reasonDetails) );
                }
                finally
                {
                    // The proxy is released before the flag is cleared, so a new request cannot
                    // start while this one still holds the proxy.
                    DibosServerManager.ReleaseDibosServerProxy(desc, OnDibosServerProxyAvailable, OnDibosServerProxyNotAvailable);
                    Interlocked.Exchange(ref requestUnderway, 0);
                }
            }

            // do the stuff outside so as to not block the
            // data structure meant to prevent concurrent archive requests
            act?.Invoke();
        }

        /// <summary>
        /// Releases the proxy and clears the flag. The finally block makes sure ServerNotAvailable
        /// is reported even if the release throws.
        /// </summary>
        private void OnDibosServerProxyNotAvailable(DibosDescriptor desc)
        {
            try
            {
                DibosServerManager.ReleaseDibosServerProxy(desc, OnDibosServerProxyAvailable, OnDibosServerProxyNotAvailable);
                Interlocked.Exchange(ref requestUnderway, 0);
            }
            finally
            {
                FireArchiveRequestFailed(this, new ArchiveRequestFailedEventArgs(AccessFailedReason.ServerNotAvailable, $"Dibos server \"{ServerName(desc)}\" not available!"));
            }
        }

        /// <summary>
        /// Never returns null; for example, a null descriptor gives "&lt;null&gt;
        /// (DibosDescriptor)".
        /// </summary>
        private static string ServerName(DibosDescriptor desc)
        {
            if (desc == null)
                return "<null> (DibosDescriptor)";

            return desc.NetworkAddress ?? "<null> (NetworkAddress)";
        }
    }
}
