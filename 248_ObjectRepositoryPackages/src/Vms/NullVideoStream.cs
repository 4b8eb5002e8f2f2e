/*
 * Empty IVideoStream implementation. Resolution returns a default HdResolution, Profile and
 * CodecType are None, and every auto-property keeps its type's default of zero or false. Each Try
 * method reports false with a neutral out value (false or VcsAvcGopStructure.None), so callers see
 * every optional codec setting as unavailable.
 */
using Ixdalin.Cctv.VideoApi;
using ObjectRepository.Packages.Video;

namespace ObjectRepository.Packages.Vms
{
    public class NullVideoStream : IVideoStream
    {
        public HdResolution Resolution()
        {
            return new HdResolution();
        }

        public VcsVideoCodecProfileNew Profile => VcsVideoCodecProfileNew.None;

        public uint Coder { get; }

        public int Height { get; }

        public int Width { get; }

        public int ActualHeight { get; }

        public int ActualWidth { get; }

        public int Skip { get; }

        public VideoCodecType CodecType => VideoCodecType.None;

        public bool IsSingleDefinition { get; }

        public bool IsCopy { get; }

        public bool IsRoi { get; }

        public bool IsCropped { get; }

        public bool Flag { get; }

        public VideoOperationModeOptions VideoOperationMode { get; }

        public VideoOperationModeOptions SupportedVideoOperationModeOptions { get; }

        public bool TryGetCabac(out bool cabac)
        {
            cabac = false;
            return false;
        }

        public bool TryGetDeblocking(out bool deblocking)
        {
            deblocking = false;
            return false;
        }

        public bool TryGetGopStructure(out VcsAvcGopStructure gop)
        {
            gop = VcsAvcGopStructure.None;
            return false;
        }
    }
}
