/*
 * Gives read-only access to the current detector size.
 */
namespace Ixdalin.Vms.Frontend.Shared.Maps.LocationMapScViewer
{
    public interface IDetectorSizeProvider
    {
        double CurrentDetectorSize { get; }
    }
}
