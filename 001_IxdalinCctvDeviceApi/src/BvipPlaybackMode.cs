using System;

namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Defines the encoder playback modes in IP network.
    /// </summary>
    public enum BvipPlaybackMode
    {
        /// <summary>
        /// Connect directly to recorder that is referenced by camera
        /// </summary>
        PrimaryRecorder,

        /// <summary>
        /// Connect to recorder without reference to camera
        /// </summary>
        SecondaryRecorder,

        /// <summary>
        /// Direct connection to encoder. Deprecated. Use EncoderSecondary instead.
        /// </summary>
        [Obsolete("This value is deprecated. Please use EncoderSecondary instead.")]
        Encoder,

        /// <summary>
        /// Direct connection to encoder. Legacy name: <see cref="Encoder"/>.
        /// </summary>
        EncoderSecondary,

        /// <summary>
        /// Connect to backup recorder. Deprecated. Use Failover instead.
        /// </summary>
        [Obsolete("This value is deprecated. Please use Failover instead.")]
        Backup,

        /// <summary>
        /// Connect to failover recorder. Legacy name: <see cref="Backup"/>.
        /// 1st failover (CFM).
        /// </summary>
        Failover,

        /// <summary>
        /// Connect to second failover recorder.
        /// 2nd failover (RRL).
        /// </summary>
        Failover2,

        /// <summary>
        /// Connect to ANR storage.
        /// </summary>
        Anr
    }
}
