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
        Unknown
    }
}
