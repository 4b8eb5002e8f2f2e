// Stand-in for the native image decoder control of Ixdalin.Vms.Client.OpClient.VideoComp (the renderer a DiBos pane
// shows its video in; C++/CLI, in no part), written from the callers in 062. It decodes and draws nothing: live, it
// connects to the camera's video control on the DiBos station (through the connection manager, the stand-in's stations),
// takes the pictures it sends and keeps the last one's time; in playback it hands its
// decoder (ImageDecoderWrapper) the archive to open. The overlay mode and the view position are kept as set.
using System;
using System.Windows.Forms;
using interop.jobserver;

namespace Ixdalin.Vms.Client.OpClient.VideoComp
{
    /// <summary>Which overlays of the content analysis the decoder draws.</summary>
    [Flags]
    public enum enumVcaPluginDisplayMode
    {
        DISPLAY_NONE = 0x0,
        MD_DISPLAYED = 0x1,
        MD_MOTION_DETECTED = 0x2,
        DISPLAY_DID = 0x4,
        DISPLAY_IVA_RULES = 0x8,
    }

    /// <summary>A decoder whose content analysis overlays can be switched.</summary>
    public interface IImageDecoder
    {
        enumVcaPluginDisplayMode ShowMdInfo { get; set; }
    }

    public class ImageDecoderControl : Control, IImageDecoder, _IVideoCtrlPictureEvents
    {
        private IVideoCtrl videoCtrl;

        public enumVcaPluginDisplayMode ShowMdInfo { get; set; }

        /// <summary>The view position (digital zoom, panoramic view) the picture is shown at.</summary>
        public Interface.CameraPosition Position { get; set; }

        /// <summary>The decoder of the archive shown in playback.</summary>
        public ImageDecoderWrapper Decoder { get; } = new ImageDecoderWrapper();

        /// <summary>The time of the last picture shown; MinValue before the first.</summary>
        public DateTime ImageTimeStamp { get; private set; } = DateTime.MinValue;

        /// <summary>Shows the live video of a camera of a DiBos station.</summary>
        public void ShowLive(string station, string user, string password, int cameraId)
        {
            var liveImage = (ILiveImage2)Ixdalin.Vms.Dvs.Dibos.ConnectionMgr.GetInterface(typeof(ILiveImage2).GUID, station, user, password);
            if (liveImage == null)
            {
                throw new System.Runtime.InteropServices.COMException("The DiBos station " + station + " does not answer.");
            }
            liveImage.GetVideoCtrl(cameraId, out IVideoInfo _, out IVideoCtrl videoControl);
            ShowLive(videoControl);
        }

        /// <summary>Shows the live video of a station's video control (null stops it).</summary>
        public void ShowLive(IVideoCtrl videoControl)
        {
            videoCtrl?.UnregisterEventInterfaces(null, this);
            videoCtrl = videoControl;
            if (videoCtrl == null)
            {
                return;
            }
            videoCtrl.RegisterEventInterfaces(null, this);
            foreach (IPictureRecord picture in (Array)videoCtrl.RequestPicture())
            {
                OnPicture(picture);
            }
        }

        /// <summary>Opens an archive for playback (null, null closes it).</summary>
        public void ShowArchive(object archive, object archiveInfo)
        {
            Decoder.InitArchive(archive, archiveInfo);
        }

        public void OnPicture(IPictureRecord pIPictureRecord)
        {
            ImageTimeStamp = pIPictureRecord.Time;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ShowLive(null);
                ShowArchive(null, null);
            }
            base.Dispose(disposing);
        }
    }
}
