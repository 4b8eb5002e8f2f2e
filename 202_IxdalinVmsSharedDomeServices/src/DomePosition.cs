/*
 * Holds a PTZ position together with its horizontal field of view, with value equality over both
 * parts and a pan angle shifted by an azimuth correction.
 */
namespace Ixdalin.Vms.Shared.Dome.Services;

public class DomePosition
{
    public DomePosition(PtzPosition ptzPosition, double horizontalFieldOfView)
    {
        PtzPosition = ptzPosition;
        HorizontalFieldOfView = horizontalFieldOfView;
    }

    public PtzPosition PtzPosition { get; }

    /// <summary>
    /// Adds the correction to the raw pan without wrapping, so pan 350 with correction 20 gives
    /// 370.
    /// </summary>
    public double GetCorrectedPanAngle(double domeZeroAzimuthCorrection)
        => PtzPosition.PanDegrees + domeZeroAzimuthCorrection;

    public double HorizontalFieldOfView { get; }

    private bool Equals(DomePosition other)
        => PtzPosition.Equals(other.PtzPosition)
           && HorizontalFieldOfView.Equals(other.HorizontalFieldOfView);

    public override bool Equals(object? obj)
    {
        if (obj is null)
            return false;
        if (ReferenceEquals(this, obj))
            return true;

        return obj.GetType() == GetType() && Equals((DomePosition)obj);
    }

    public override int GetHashCode() =>
        PtzPosition.GetHashCode() * 397 ^ HorizontalFieldOfView.GetHashCode();
}
