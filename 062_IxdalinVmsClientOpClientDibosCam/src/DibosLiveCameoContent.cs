/*
 * Shows live video from a camera stream inside a cameo and reports to the cameo system whether
 * video is available. SetUp subscribes to the live stream's LiveItemAvailable event. The handler
 * moves itself onto the UI thread, then either restores the cameo position and signals content
 * available, or saves the position and signals not available. TearDownCore unsubscribes. It
 * disposes the image decoder control unless the next content is also live content, so that
 * ReplaceViewCore on that content can take the control over.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
using Ixdalin.Vms.Client.OpClient.ImageService;
using Ixdalin.Vms.Client.OpClient.VideoComp;
using Ixdalin.Vms.Core.DibosManager;
using log4net;

namespace Ixdalin.Vms.Client.OpClient.Dibos.CameoContent
{
    class DibosLiveCameoContent : DibosCameoContent, ILiveVideoCameoContent
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(DibosLiveCameoContent));

        public DibosLiveCameoContent(ICameoContentImageProviderFactory cameoContentImageProviderFactory, ICameoDisplayable cameoDisplayable)
            : base(cameoContentImageProviderFactory, cameoDisplayable)
        { }

        /// <summary>
        /// Hard cast: throws InvalidCastException if the base stream is a different stream type,
        /// while a null stream stays null.
        /// </summary>
        private DibosLiveCameoContentStream DibosLiveStream => (DibosLiveCameoContentStream)DibosStream;

        protected override Control ReplaceViewCore(ICameoContent oldContent)
        {
            DibosLiveCameoContent cameoContent = oldContent as DibosLiveCameoContent;
            // Takes over the decoder control of the previous live content instead of creating a
            // new one; any other previous content gets a fresh control. The assigned control is
            // also the return value.
            return ImgCtrl = (cameoContent != null) ? cameoContent.ImgCtrl : new ImageDecoderControl();
        }

        public override string DisplayName => DibosLiveStream.DisplayName;

        public ICamera Camera => DibosLiveStream.Camera;

        protected override string CalculateCameraDisplayName(AbstractDibosCameoContentStream abstractDibosCameoContentStream)
        {
            if (abstractDibosCameoContentStream == null)
            {
                return string.Empty;
            }
            // A live stream is named after its camera; for example, a live stream with no camera
            // yields null rather than an empty string. Other stream types use their own
            // DisplayName.
            DibosLiveCameoContentStream dibosLiveCameoContentStream = abstractDibosCameoContentStream as DibosLiveCameoContentStream;
            if (dibosLiveCameoContentStream != null)
            {
                return dibosLiveCameoContentStream.Camera?.DisplayName;
            }
            return abstractDibosCameoContentStream.DisplayName;
        }

        public override void SetUp(Control control)
        {
            base.SetUp(control);
            // Must be undone in TearDownCore, or the stream keeps calling back into torn-down
            // content.
            DibosLiveStream.LiveItemAvailable += StreamLiveItemAvailable;
        }

        private void StreamLiveItemAvailable(LiveItem liveItem, AbstractDibosCameoContentStream stream)
        {
            ImageDecoderControl ax = ImgCtrl;
            Logger.DebugFormat("stream.Availability={0}; stream.objID={1}, ActiveX={2}; ActiveX.InvokeRequired={3}",
                                stream != null ? stream.Availability.ToString() : "---",
                                stream != null ? stream.objID : 0, ax != null, (ax != null ? ax.InvokeRequired : false));
            // Returns early after teardown has cleared the control.
            if (ax == null)
                return;
            // The event can arrive on a non-UI thread. Invoke on the parent blocks until the
            // handler has run again on the UI thread, where InvokeRequired is false.
            if (ax.InvokeRequired)
            {
                Control parent = ax.Parent;
                // Synchronous. Same behavior as Control.Invoke
                parent.Invoke(new DibosLiveCameoContentStream.LiveItemAvailableHandler(StreamLiveItemAvailable), liveItem, stream);
                Logger.DebugFormat("Invoke Required done. stream.Availability={0}; stream.objID={1}", stream.Availability, stream.objID);
                return;
            }
            if (stream.Availability == DibosStreamAvailability.Disposed)
            {
                return;
            }

            // Needs both a live item and the Available state; for example, Available with a null
            // item goes to the not-available branch.
            if ((liveItem != null) && (stream.Availability == DibosStreamAvailability.Available))
            {
                try
                {
                    RestoreCameoPosition();
                    OnContentAvailable(this);
                }
                catch (COMException comEx)
                {
                    ILog logger = LogManager.GetLogger(GetType());
                    logger.Error("Exception occured while init'ing ActiveX : ", comEx);
                    OnContentNotAvailable(this, ContentNotAvailableReason.NoVideoAvailable);
                }
            }

            else
            {
                try
                {
                    // Failures here are swallowed so that the not-available signal below is still
                    // raised.
                    SaveCameoPosition();
                }
                catch
                {
                }

                OnContentNotAvailable(this, ContentNotAvailableReason.NoVideoAvailable);
            }
            Logger.DebugFormat("done. stream.Availability={0}; stream.objID={1}", stream.Availability, stream.objID);
        }

        protected override void TearDownCore(ICameoContent newContent)
        {
            if (DibosLiveStream != null)
            {
                Logger.DebugFormat("stream.Availability={0}; stream.objID={1}; ", DibosLiveStream.Availability, DibosLiveStream.objID);
            }
            else
            {
                Logger.DebugFormat(@"Stream==null");
            }

            if (DibosLiveStream != null)
            {
                DibosLiveStream.LiveItemAvailable -= StreamLiveItemAvailable;
            }

            // When live content replaces live content, the control is left for the new content's
            // ReplaceViewCore to reuse, so it is not disposed here.
            if (!(newContent is DibosLiveCameoContent))
            {
                ImgCtrl.Dispose();
            }

            // Clearing the field makes any later LiveItemAvailable call return at the null check.
            ImgCtrl = null;
        }

        public DateTime GetVideoTimeStamp()
        {
            return GetImageTimeStamp();
        }

        IVideoCameoContentStream IVideoCameoContent.Stream { get => throw new NotSupportedException("Not yet implemented!"); set => throw new NotSupportedException("Not yet implemented!"); }

        public void ClearContentIfDisconnected()
        {
            if (false == IsAvailable)
            {
                ClearContent();
            }
        }

        public void ClearImageIfCameoContentToBeReplaced(InstanceId newInstanceId)
        {
            // Nothing is cleared when the incoming instance is this same camera.
            if (newInstanceId == Camera.InstanceId)
            {
                return;
            }

            ClearContent();
        }

        private void ClearContent()
        {
            try
            {
                var displayName = DisplayName;
            }
            catch { }
        }
    }
}
