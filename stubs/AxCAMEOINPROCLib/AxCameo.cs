// Stand-in for AxCAMEOINPROCLib, the ActiveX host of the in-process renderer. A plain Windows Forms control: it
// keeps its click mode, the stream set into it and its object tracker. No video is decoded.
using System.ComponentModel;
using System.Windows.Forms;
using Ixdalin.VideoSDK.CameoLib;

namespace AxCAMEOINPROCLib
{
    public class AxCameo : Control, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }

        public ClickModeEnum ClickMode { get; set; }
        public ObjectTracker ObjectTracker { get; } = new ObjectTracker();
        public object VideoStream { get; private set; }

        public void SetVideoStream(object stream)
        {
            VideoStream = stream;
            Invalidate();
        }
    }
}
