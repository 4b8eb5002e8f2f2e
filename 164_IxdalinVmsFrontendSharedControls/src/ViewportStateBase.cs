/*
 * Immutable base for viewport descriptions, with value equality. NaN marks a zoom level or
 * cartesian width that is not set, and derived types test for it with IsValueSet.
 */
using System;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl
{
    /// <summary>
    /// What a map view shows: its centre, zoom level (or NaN), rotation in degrees and cartesian width (or NaN).
    /// </summary>
    public abstract class ViewportStateBase
    {
        protected ViewportStateBase(GeoLocation center, double zoomLevel, double viewportRotation, double cartesianWidth)
        {
            // A centre is required and null throws at construction, so Equals and GetHashCode use
            // Center without a null check.
            Center = center ?? throw new ArgumentNullException(nameof(center));
            ZoomLevel = zoomLevel;
            ViewportRotation = viewportRotation;
            CartesianWidth = cartesianWidth;
        }

        public GeoLocation Center { get; }

        public double ZoomLevel { get; }

        public double ViewportRotation { get; }

        public double CartesianWidth { get; }

        protected static bool IsValueSet(double value) => !double.IsNaN(value);

        public override bool Equals(object obj)
        {
            // Only instances of the same runtime type can be equal, so two derived types with the
            // same four values compare unequal. Double.Equals, unlike ==, treats NaN as equal to
            // NaN, so two states that both have an unset zoom level still match.
            if (obj == null || obj.GetType() != GetType())
            {
                return false;
            }

            var other = (ViewportStateBase)obj;
            return Center.Equals(other.Center) && ZoomLevel.Equals(other.ZoomLevel) &&
                   ViewportRotation.Equals(other.ViewportRotation) && CartesianWidth.Equals(other.CartesianWidth);
        }

        public override int GetHashCode()
        {
            var hash = Center.GetHashCode();
            hash = hash * 397 ^ ZoomLevel.GetHashCode();
            hash = hash * 397 ^ ViewportRotation.GetHashCode();
            return hash * 397 ^ CartesianWidth.GetHashCode();
        }
    }
}
