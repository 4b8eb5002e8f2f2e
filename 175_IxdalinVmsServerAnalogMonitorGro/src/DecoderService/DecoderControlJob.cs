namespace Ixdalin.Vms.Server.AnalogMonitorGroup.DecoderService
{
    /// <summary>
    /// Describes one update for a decoder: a layout, a fixed number of panes with one optional
    /// video source each, an optional audio source and a volume.
    /// </summary>
    public class DecoderControlJob
    {
        /// <summary>
        /// Marks that no volume has been set for the job. IsVolumeValid compares against this
        /// value.
        /// </summary>
        public const int UnknownAudioVolume = -1;

        private readonly DecoderVideoSource[] videoSources;

        /// <summary>
        /// Initializes a new instance of the <see cref="DecoderControlJob"/> class.
        /// </summary>
        /// <param name="layout">The layout.</param>
        /// <param name="panesCount">The panes count.</param>
        public DecoderControlJob(int layout, int panesCount)
        {
            Layout = layout;
            PanesCount = panesCount;
            // A new job starts with no volume, so callers must set Volume before IsVolumeValid
            // returns true.
            Volume = UnknownAudioVolume;

            // The array length is fixed at panesCount, and every slot starts as null. A negative
            // count throws here.
            videoSources = new DecoderVideoSource[panesCount];
        }

        /// <summary>
        /// Gets the Layout.
        /// </summary>
        /// <value>
        /// The layout.
        /// </value>
        public int Layout { get; }

        /// <summary>
        /// Gets the panes count.
        /// </summary>
        /// <value>
        /// The panes count.
        /// </value>
        public int PanesCount { get; }

        public int Volume { get; set; }

        public DecoderAudioSource AudioSource { get; set; }

        /// <summary>
        /// Adds the video source.
        /// </summary>
        /// <param name="panePosition">The pane number.</param>
        /// <param name="source">The source.</param>
        public void AddVideoSource(int panePosition, DecoderVideoSource source)
        {
            // Valid positions are 0 to PanesCount - 1, and anything else throws
            // IndexOutOfRangeException. Adding to the same position again replaces the earlier
            // source.
            videoSources[panePosition] = source;
        }

        /// <summary>
        /// Gets the video source.
        /// </summary>
        /// <param name="panePosition">The Pane Position.</param>
        /// <returns>video source. Null if there is no source.</returns>
        public DecoderVideoSource GetVideoSource(int panePosition)
        {
            return videoSources[panePosition];
        }

        /// <summary>
        /// Only the exact sentinel -1 is rejected. Other negative or very large values count as
        /// valid.
        /// </summary>
        public static bool IsVolumeValid(int volume)
        {
            return volume != UnknownAudioVolume;
        }
    }
}
