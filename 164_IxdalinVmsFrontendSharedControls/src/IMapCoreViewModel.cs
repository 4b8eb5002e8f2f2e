using System;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl
{
    /// <summary>
    /// Provides methods / properties to control the core map.
    /// </summary>
    public interface IMapCoreViewModel
    {
        /// <summary>
        /// Raised when ViewportState changes, for example after MoveTo.
        /// </summary>
        event EventHandler ViewportStateChanged;

        ViewportState ViewportState { get; }

        void MoveTo(ViewportStateTarget target);

        /// <summary>
        /// When the duration is null, how long the point stays active is left to the
        /// implementation.
        /// </summary>
        void ActivatePointOfInterest(GeoLocation location, TimeSpan? duration = null);
    }
}
