/*
 * Queries a live stream's resolution by stream number, whether a stream copies stream 1, and which
 * numbers hold low and high resolution.
 */
using ObjectRepository.Packages.Vms;

namespace ObjectRepository.Packages.Nvr
{
    public interface ILiveStreamResolutionProperties
    {
        HdResolution GetStreamResolution(int streamNumber);
        bool IsStreamCopyOfStream1(int streamNumber);
        int LowResolutionStreamNumber { get; }
        int HighResolutionStreamNumber { get; }
        bool AllResolutionsKnown();
    }
}
