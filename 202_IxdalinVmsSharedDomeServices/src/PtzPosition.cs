/*
 * An immutable dome position whose Equals and GetHashCode both use all three doubles, so it can
 * serve as a dictionary key. The == operator still compares references, because none is defined.
 */
namespace Ixdalin.Vms.Shared.Dome.Services;

/// <summary>
/// A pan/tilt/zoom position of a dome; compares by value.
/// </summary>
public sealed class PtzPosition
{
    public PtzPosition(double panDegrees, double tiltDegrees, double zoom)
    {
        PanDegrees = panDegrees;
        TiltDegrees = tiltDegrees;
        Zoom = zoom;
    }

    public double PanDegrees { get; }

    public double TiltDegrees { get; }

    public double Zoom { get; }

    /// <summary>
    /// double.Equals treats NaN as equal to NaN, unlike ==.
    /// </summary>
    public override bool Equals(object obj)
        => obj is PtzPosition other
           && PanDegrees.Equals(other.PanDegrees)
           && TiltDegrees.Equals(other.TiltDegrees)
           && Zoom.Equals(other.Zoom);

    public override int GetHashCode()
        => (PanDegrees.GetHashCode() * 397 ^ TiltDegrees.GetHashCode()) * 397 ^ Zoom.GetHashCode();
}
