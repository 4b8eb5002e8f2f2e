// Stand-in for the native image decoder and renderer of Ixdalin.Vms.Client.OpClient.VideoComp (a mixed-mode
// C++/CLI assembly that is in no part). Only the types the callers name: the DiBos image decoder a playback pane
// owns, and the camera position a pane's view is stored or sent as (preset data, PTZ command).
namespace Ixdalin.Vms.Client.OpClient.VideoComp
{
    /// <summary>Stand-in for the native DiBos image decoder of a playback pane; it decodes nothing. Its recordings are
    /// those of the archive it has open (none, unless put in).</summary>
    public class ImageDecoderWrapper : Interface.IImagePlaybackControl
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
