/*
 * Holds the viewport's current center, zoom, rotation and cartesian width, as kept by the base
 * class, together with the control's render size. The constructor rejects a zoom level or
 * cartesian width that is not set and any render size that is not positive. Equality and hashing
 * extend the base comparison with RenderSize.
 */
using System;
using System.Windows;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl
{
    public class ViewportState : ViewportStateBase, IEquatable<ViewportState>
    {
        /// <summary>
        /// Parameter from MapControl - current map render size.
        /// Must be set and always must be greater then 0. 
        /// </summary>
        public Size RenderSize { get; }

        public ViewportState(
            GeoLocation center,
            double zoomLevel,
            double viewportRotation,
            double cartesianWidth,
            Size renderSize) : base(center, zoomLevel, viewportRotation, cartesianWidth)
        {
            // Unlike a target, a current state must carry both scale values, so neither may be
            // left unset.
            if (!IsValueSet(zoomLevel))
                throw new ArgumentException("zoomLevel must be set", nameof(zoomLevel));

            if (!IsValueSet(cartesianWidth))
                throw new ArgumentException("cartesianWidth must be set", nameof(cartesianWidth));

            // Width and height are checked separately so the exception names which one failed.
            if (renderSize.Width <= 0)
                throw new ArgumentException("RenderSize's Width must be greater then 0", nameof(renderSize));

            if (renderSize.Height <= 0)
                throw new ArgumentException("RenderSize's Height must be greater then 0", nameof(renderSize));

            RenderSize = renderSize;
        }

        public bool Equals(ViewportState other)
        {
            if (!base.Equals(other))
                return false;

            return RenderSize.Equals(other.RenderSize);
        }

        public override bool Equals(object obj)
        {
            if (!base.Equals(obj))
                return false;

            // The cast runs only after base.Equals(obj) has returned true.
            return Equals((ViewportState)obj);
        }

        /// <summary>
        /// Multiplication binds before XOR, so the base hash is scaled by 397 and then mixed with
        /// the RenderSize hash.
        /// </summary>
        public override int GetHashCode() => base.GetHashCode() * 397 ^ RenderSize.GetHashCode();
    }
}
