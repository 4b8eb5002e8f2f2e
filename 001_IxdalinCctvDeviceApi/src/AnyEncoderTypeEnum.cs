namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Contains the possible encoder types, i.e. coding format and/or streaming media protocol.
    /// 
    /// Encoders for VideoSDK can have various types. This enumeration defines a subset that can be
    /// used as VideoType parameter in CVideoSDK.VideoConnect. VSG reflects the different
    /// types exposes by the VSG.
    /// </summary>
    public enum AnyEncoderTypeEnum
    {
        /// <summary>
        /// MPEG2 encoder, available to Analog encoders.
        /// </summary>
        Mpeg2 = 0,
#pragma warning disable CS0419 // Ungültige XML-Kommentarreferenz in cref-Attribut: 'CVideoSDK.VideoConnect'
        /// <summary>
        /// VSG-MJPEG encoder. Only compatible with <see cref="CVideoSDK.VideoConnect" />
        /// </summary>
        VsgJpeg = 1,
        /// <summary>
        /// VSG-RTSP encoder. Only compatible with <see cref="CVideoSDK.VideoConnect" />
        /// </summary>
        VsgRtsp = 2,
        /// <summary>The encoder as the VCS package names it: any (MPEG2) encoder.</summary>
        Any = Mpeg2,
        /// <summary>The encoder as the VCS package names it: an MJPEG camera behind the VSG.</summary>
        Mjpeg = VsgJpeg,
        /// <summary>The encoder as the VCS package names it: an RTSP camera behind the VSG.</summary>
        Rtsp = VsgRtsp,
        /// <summary>The encoder as the live-only extension names it: an MJPEG camera behind the VSG.</summary>
        AnyVsgJpeg = VsgJpeg,
        /// <summary>The encoder as the live-only extension names it: an RTSP camera behind the VSG.</summary>
        AnyVsgRtsp = VsgRtsp,
        /// <summary>The encoder as the device configuration exporter names it: the plain (MPEG2) encoder.</summary>
        Default = Mpeg2
#pragma warning restore CS0419 // Ungültige XML-Kommentarreferenz in cref-Attribut: 'CVideoSDK.VideoConnect'
    }
}
