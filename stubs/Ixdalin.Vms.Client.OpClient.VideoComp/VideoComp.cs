// Stand-in for the native image decoder and renderer of Ixdalin.Vms.Client.OpClient.VideoComp (a mixed-mode
// C++/CLI assembly that is in no part). Only the types the callers name: the DiBos image decoder a playback pane
// owns, and the camera position a pane's view is stored or sent as (preset data, PTZ command).
namespace Ixdalin.Vms.Client.OpClient.VideoComp
{
    /// <summary>Stand-in for the native DiBos image decoder of a playback pane; it decodes nothing. Its recordings are
    /// those of the archive it has open (none, unless put in).</summary>
    public partial class ImageDecoderWrapper : Interface.IImagePlaybackControl
    {
        public System.Collections.Generic.IList<Interface.ArchiveEntry> Recordings { get; } = new System.Collections.Generic.List<Interface.ArchiveEntry>();

        /// <summary>The archive (a DiBos IArchive) the decoder has open; null when closed.</summary>
        public object Archive { get; private set; }

        public object ArchiveInfo { get; private set; }

        public void InitArchive(object archive, object archiveInfo)
        {
            Archive = archive;
            ArchiveInfo = archiveInfo;
        }
    }
}

namespace Ixdalin.Vms.Client.OpClient.VideoComp.Interface
{
    /// <summary>Which coordinates a camera position's three values are given in.</summary>
    public enum enumCoordinateTypes
    {
        ctCDCoordinates,
        ctOriginalOSD,
    }

    /// <summary>How the renderer shows the picture: digital zoom, or one of the panoramic (dewarped) views.</summary>
    public enum enumDisplayMode
    {
        dmZoom,
        dmUnaltered,
        dmRoi,
        dmOnePP,
        dmTwoPPlusOne,
        dmCeiling,
        dmWall,
        dmSinglePanoramic,
        dmDoublePanoramic360,
        dmCylindrical360,
        dmVideoSearch,
    }

    /// <summary>A view position of a pane: the coordinate kind, the display mode and three values.</summary>
    public struct CameraPosition
    {
        public enumCoordinateTypes useCoordinates;
        public enumDisplayMode displayMode;
        public float value1;
        public float value2;
        public float value3;
    }
}

namespace Ixdalin.Vms.Client.OpClient.VideoComp
{
    /// <summary>Stand-in for the native decoder's mouse-up event data (its field names as the decoder gives them).</summary>
    public class MouseUpEventArg : System.EventArgs
    {
        public int x;
        public int y;
        public int button;
    }

    /// <summary>Stand-in for the native decoder's notice that a panoramic (dewarping) mode can be chosen.</summary>
    public class PanoramaModeAvailableEventArg : System.EventArgs
    {
    }

    public delegate void MouseUpEventHandler(object sender, MouseUpEventArg e);

    /// <summary>The live decoding half of the stand-in decoder: it takes the live stream and shows nothing.</summary>
    public partial class ImageDecoderWrapper
    {
        public event MouseUpEventHandler MouseUpEvent;

        public event System.EventHandler<PanoramaModeAvailableEventArg> PanoramaModeAvailable;

        /// <summary>The live stream the decoder was given (the stand-in decodes nothing).</summary>
        public object LiveStream { get; private set; }

        public void InitAsVsdkLiveDecCtl(string cameraName, object stream, bool isFixAspectRatioQvga, bool isPanoramic, Interface.CameraPosition lastPresetPosition)
        {
            LiveStream = stream;
        }

        internal void RaiseMouseUp(MouseUpEventArg e) => MouseUpEvent?.Invoke(this, e);

        internal void RaisePanoramaModeAvailable() => PanoramaModeAvailable?.Invoke(this, new PanoramaModeAvailableEventArg());
    }
}
