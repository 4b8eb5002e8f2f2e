// Stand-in for Ixdalin.VideoSDK.AxCameoLib.AxCameo, the ActiveX host of the video SDK's renderer. A plain Windows
// Forms control: it keeps its settings and the stream set into it, shows the background colour, and has a camera
// view (with a zoom window) while a stream is set. No video is decoded.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ixdalin.VideoSDK.CameoLib;
using Ixdalin.VideoSDK.Live;

namespace Ixdalin.VideoSDK.AxCameoLib
{
    public class AxCameo : Control, ISupportInitialize
    {
        private View view;

        public void BeginInit() { }
        public void EndInit() { }

        public VcaConfig VcaConfig { get; } = new VcaConfig();
        public object VideoStream { get; private set; }
        public Image ConnectionLossPicture { get; set; }
        public Image BackgroundPicture { get; set; }
        public RendererEnum PreferredRenderer { get; set; }
        public int BorderWidth { get; set; }
        public bool MouseEventsEnabled { get; set; }
        public bool EnableInWinPTZ { get; set; }
        public bool SnapVideoToWindow { get; set; }
        public OverlayModeEnum OverlayMode { get; set; }
        public bool KeepAspectRatio { get; set; }
        public ClickModeEnum ClickMode { get; set; }
        public ObjectTracker ObjectTracker { get; } = new ObjectTracker();

        /// <summary>The camera view while a stream is set, otherwise null.</summary>
        public View View { get { return view; } }

        public void SetVideoStream(object stream)
        {
            VideoStream = stream;
            view = stream == null ? null : new View(ViewEnum.Camera);
            Invalidate();
        }

        public void ClearDisplay()
        {
            Invalidate();
        }
    }
}
