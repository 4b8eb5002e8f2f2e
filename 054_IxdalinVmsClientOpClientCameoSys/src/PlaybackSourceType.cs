namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video
{
    /// <summary>
    /// Defines the playback source types
    /// </summary>
    public enum PlaybackSourceType
    {
        /// <summary>
        /// Bvip primary recorder.
        /// </summary>
        BvipPrimaryRecorder,

        /// <summary>
        /// Bvip primary recorder with another's failover as source.
        /// </summary>
        BvipPrimaryOnlyRecorder,

        /// <summary>
        /// Bvip secondary recorder.
        /// </summary>
        BvipSecondaryRecorder,

        /// <summary>
        /// Bvip primary encoder.
        /// </summary>
        BvipPrimaryEncoder,

        /// <summary>
        /// Bvip secondary encoder.
        /// </summary>
        BvipSecondaryEncoder,

        /// <summary>
        /// Bvip backup recorder.
        /// </summary>
        BvipBackup,

        /// <summary>
        /// Bvip primary failover.
        /// </summary>
        BvipPrimaryFailover,

        /// <summary>
        /// Bvip secondary failover.
        /// </summary>
        BvipSecondaryFailover,

        /// <summary>
        /// Bvip ANR.
        /// </summary>
        BvipAnr,

        /// <summary>
        /// DiBOS.
        /// </summary>
        DiBos,

        /// <summary>
        /// NVR.
        /// </summary>
        Nvr,

        /// <summary>
        /// DiVAR.
        /// </summary>
        Divar,

        /// <summary>
        /// Export.
        /// </summary>
        Export,

        /// <summary>
        /// Unknown source type.
        /// </summary>
        Unknown,

        /// <summary>
        /// Played from the recorder the workstation reaches itself (062's DiBos playback).
        /// </summary>
        PlaybackLocal,

        /// <summary>
        /// The source a playback stream has before one is set.
        /// </summary>
        DefaultSource
    }
}
