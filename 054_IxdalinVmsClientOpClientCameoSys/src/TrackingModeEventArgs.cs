namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video
{
    using System;

    /// <summary>
    /// Event for the tracking mode
    /// </summary>
    public class TrackingModeEventArgs : EventArgs
    {
        /// <summary>
        /// The Tracking mode
        /// </summary>
        private readonly ObjectTrackerMode trackerMode;

        /// <summary>
        /// Initializes a new instance of the <see cref="TrackingModeEventArgs"/> class.
        /// </summary>
        /// <param name="trackerMode">The current tracking mode.</param>
        public TrackingModeEventArgs(ObjectTrackerMode trackerMode)
        {
            // The mode is fixed at construction, so every handler of one event sees the same
            // value.
            this.trackerMode = trackerMode;
        }

        /// <summary>
        /// Gets the tracker mode.
        /// </summary>
        /// <value>
        /// The tracker mode.
        /// </value>
        public ObjectTrackerMode TrackerMode
        {
            get
            {
                return this.trackerMode;
            }
        }
    }
}
