namespace ObjectRepository.Packages.Nvr
{
    /// <summary>
    /// Formatting state
    /// </summary>
    public enum FormattingState
    {
        /// <summary>
        /// unknown
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// unformatted
        /// </summary>
        Unformatted = 1,
        /// <summary>
        /// formatted
        /// </summary>
        Formatted = 2,
        /// <summary>
        /// Formatting is in progress
        /// </summary>
        Formatting = 4
    }

    /// <summary>
    /// Live playback method.
    /// </summary>
    public enum LiveConnectModeEnum : int
    {
        /// <summary>
        /// Values are not contiguous: 3 is unused and Rtsp is 4.
        /// </summary>
        Line = 0,
        Profile = 1,
        Jpeg = 2,
        Rtsp = 4,
        /// <summary>The mode of an MJPEG camera behind the VSG, as the configuration client names it.</summary>
        Vsg = Jpeg,
        /// <summary>The modes as the recording settings page (120) names them: through the VRM (line), direct with ONVIF profiles.</summary>
        Vrm = Line,
        Direct = Profile,
        Onvif = Profile,
        /// <summary>A VCS encoder's audio and video through the gateway, as the scan wizard (045) names it (the unused 3).</summary>
        Audio_Video = 3
    }

    /// <summary>
    /// Compression format of live stream.
    /// </summary>
    public enum RtspCompressionFormat : int
    {
        None = 0,
        /// <summary>
        /// Rtsp is 4, the same value as LiveConnectModeEnum.Rtsp, and the codec-specific variants
        /// follow it from 5.
        /// </summary>
        Rtsp = 4,
        RtspH263 = 5,
        RtspH264 = 6,
        RtspJpeg = 7
    }
}
