namespace Ixdalin.Cctv.DeviceApi
{
    using System;

    using Ixdalin.Utilities;

    /// <summary>
    /// Represents a marker for the time bar, that can be referenced by the start and end time and tagged by a serverId.
    /// </summary>
    public sealed class TimePeriodMarker
    {
        /// <summary>
        /// Start time of the <see cref="TimePeriodMarker"/> in UTC.
        /// </summary>
        private readonly DateTime startTimeUtc;

        /// <summary>
        /// End time of the <see cref="TimePeriodMarker"/> in UTC.
        /// </summary>
        private readonly DateTime endTimeUtc;

        /// <summary>
        /// ServerId of the recorder where the time period marker is coming from
        /// </summary>
        private readonly InstanceId instanceId;

        /// <summary>
        /// The playback mode of the time period marker
        /// </summary>
        private readonly BvipPlaybackMode playbackMode;

        /// <summary>
        /// Initializes a new instance of the <see cref="TimePeriodMarker"/> class.
        /// </summary>
        /// <param name="startTimeUtc">Start time in UTC.</param>
        /// <param name="endTimeUtc">End time in UTC.</param>
        /// <param name="instanceId">The instance ID for the time marker.</param>
        /// <param name="playbackMode">The playback mode for the time marker.</param>
        public TimePeriodMarker(DateTime startTimeUtc, DateTime endTimeUtc, InstanceId instanceId, BvipPlaybackMode playbackMode)
        {
            // The class is sealed and every field is readonly, so a marker never changes after
            // construction. Values are stored as given: nothing checks that start precedes end or
            // that both DateTime values have UTC kind, so callers convert first. Obsolete playback
            // modes are accepted as well.
            this.instanceId = instanceId;
            this.playbackMode = playbackMode;
            this.startTimeUtc = startTimeUtc;
            this.endTimeUtc = endTimeUtc;
        }

        /// <summary>
        /// Gets the start time of the <see cref="TimePeriodMarker"/> in UTC.
        /// </summary>
        public DateTime StartTimeUtc
        {
            // Returned unchanged, with no time zone conversion.
            get
            {
                return this.startTimeUtc;
            }
        }

        /// <summary>
        /// Gets the end time of the <see cref="TimePeriodMarker"/> in UTC.
        /// </summary>
        public DateTime EndTimeUtc
        {
            get
            {
                return this.endTimeUtc;
            }
        }

        /// <summary>
        /// Gets the instance id of the recorder where the time period marker is coming from.
        /// </summary>
        public InstanceId InstanceId
        {
            get
            {
                return this.instanceId;
            }
        }

        /// <summary>
        /// Gets the playback mode of the time period marker
        /// </summary>
        public BvipPlaybackMode PlaybackMode
        {
            get
            {
                return this.playbackMode;
            }
        }
    }
}
