namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video
{
    using System;

    /// <summary>
    /// Interface of a tracker
    /// </summary>
    public interface ITracker
    {
        /// <summary>
        /// Determines whether is supported.
        /// </summary>
        /// <returns> True if object tracking is supported. </returns>
        bool IsSupported();
        
        /// <summary>
        /// Sets the click mode to ptz or object tracking.
        /// </summary>
        /// <param name="clickMode">The click mode.</param>
        void SetClickMode(ClickModeForObjectTracker clickMode);

        /// <summary>
        /// Sets the tracking off, user, or auto.
        /// </summary>
        /// <param name="objectTrackerMode">The track mode.</param>
        void SetTrackMode(ObjectTrackerMode objectTrackerMode);

        /// <summary>
        /// Gets the tracking mode off, user, or auto.
        /// </summary>
        /// <returns> The current tracker mode. </returns>
        ObjectTrackerMode GetTrackMode();

        /// <summary>
        /// Event if control tracker mode has changed.
        /// </summary>
        event EventHandler<TrackingModeEventArgs> ControlTrackerModeChanged;
    }
}
