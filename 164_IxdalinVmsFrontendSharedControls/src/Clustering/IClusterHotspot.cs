/*
 * Declares a settable flag on a hotspot that turns its clustering off.
 */
namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Clustering
{
    public interface IClusterHotspot
    {
        bool IsClusteringDisabled { get; set; }
    }
}
