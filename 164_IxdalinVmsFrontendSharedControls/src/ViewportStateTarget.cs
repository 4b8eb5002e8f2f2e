/*
 * Describes where the viewport should animate to. Static factories fix the scale either by zoom
 * level or by cartesian width and pass NaN for the other, optionally add a rotation center, and
 * default the duration to DefaultDuration. The private constructor forces callers through these
 * factories, so every instance has exactly one of the two scale values set by construction.
 * Equality and hashing extend the base comparison with AnimationDuration only.
 */
using System;
using System.Windows;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl
{
    public class ViewportStateTarget : ViewportStateBase, IEquatable<ViewportStateTarget>
    {
        /// <summary>
        /// Used by every factory overload that takes no duration: 0.3 seconds.
        /// </summary>
        public static readonly TimeSpan DefaultDuration = TimeSpan.FromSeconds(0.3);

        /// <summary>
        /// Settable after construction, and it takes part in Equals and GetHashCode, so changing it
        /// changes both.
        /// </summary>
        public TimeSpan AnimationDuration { get; set; }

        public GeoLocation RotationCenter { get; }

        /// <summary>
        /// Zoom level is given and cartesian width is NaN; RotationCenter stays null.
        /// </summary>
        public static ViewportStateTarget CreateWithZoomLevel(GeoLocation center, double zoomLevel, double heading) =>
            new ViewportStateTarget(center, null, zoomLevel, heading, double.NaN, DefaultDuration);

        public static ViewportStateTarget CreateWithZoomLevel(GeoLocation center, double zoomLevel, double heading,
            TimeSpan animationDuration) =>
            new ViewportStateTarget(center, null, zoomLevel, heading, double.NaN, animationDuration);

        /// <summary>
        /// Cartesian width is given and zoom level is NaN; RotationCenter stays null.
        /// </summary>
        public static ViewportStateTarget CreateWithCartesianWidth(GeoLocation center, double cartesianWidth,
            double heading) =>
            new ViewportStateTarget(center, null, double.NaN, heading, cartesianWidth, DefaultDuration);

        public static ViewportStateTarget CreateWithCartesianWidth(GeoLocation center, double cartesianWidth,
            double heading, TimeSpan animationDuration) =>
            new ViewportStateTarget(center, null, double.NaN, heading, cartesianWidth, animationDuration);

        /// <summary>
        /// Same as CreateWithZoomLevel but also stores a rotation center, which can differ from the
        /// view center.
        /// </summary>
        public static ViewportStateTarget CreateWithZoomLevelAndCenter(
            GeoLocation center,
            GeoLocation rotationCenter,
            double zoomLevel,
            double heading) =>
            new ViewportStateTarget(center, rotationCenter, zoomLevel, heading, double.NaN, DefaultDuration);

        public static ViewportStateTarget CreateWithZoomLevelAndCenter(
            GeoLocation center,
            GeoLocation rotationCenter,
            double zoomLevel,
            double heading,
            TimeSpan animationDuration) =>
            new ViewportStateTarget(center, rotationCenter, zoomLevel, heading, double.NaN, animationDuration);

        /// <summary>
        /// Cartesian-width variant that also stores a rotation center.
        /// </summary>
        public static ViewportStateTarget CreateWithCartesianWidthAndCenter(
            GeoLocation center,
            GeoLocation rotationCenter,
            double cartesianWidth,
            double heading) =>
            new ViewportStateTarget(center, rotationCenter, double.NaN, heading, cartesianWidth, DefaultDuration);


        public static ViewportStateTarget CreateWithCartesianWidthAndCenter(
            GeoLocation center,
            GeoLocation rotationCenter,
            double cartesianWidth,
            double heading,
            TimeSpan animationDuration) =>
            new ViewportStateTarget(center, rotationCenter, double.NaN, heading, cartesianWidth, animationDuration);

        /// <summary>
        /// Forwards the heading as the base's viewport rotation; RotationCenter may be null.
        /// </summary>
        private ViewportStateTarget(GeoLocation center,
            GeoLocation rotationCenter,
            double zoomLevel,
            double viewportRotation,
            double cartesianWidth,
            TimeSpan animationDuration) : base(center, zoomLevel, viewportRotation, cartesianWidth)
        {
            AnimationDuration = animationDuration;
            RotationCenter = rotationCenter;
        }

        /// <summary>
        /// Only AnimationDuration is compared beyond the base, so two targets that differ only in
        /// RotationCenter compare equal.
        /// </summary>
        public bool Equals(ViewportStateTarget other)
        {
            if (!base.Equals(other))
                return false;

            return AnimationDuration.Equals(other.AnimationDuration);
        }

        public override bool Equals(object obj)
        {
            if (!base.Equals(obj))
                return false;
            return Equals((ViewportStateTarget) obj);
        }

        /// <summary>
        /// Multiplication binds before XOR, so the base hash times 397 is XOR-ed with the
        /// duration's hash; RotationCenter is left out, which matches Equals.
        /// </summary>
        public override int GetHashCode() => base.GetHashCode() * 397 ^ AnimationDuration.GetHashCode();
    }
}
