namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Provides algorithms related to encoder stream configurations in CVideoSDK.
    /// </summary>
    public interface IEncoderStreamConfiguration
    {
        /// <summary>
        /// Gets the encoder number of the stream that should be used as pre-alarm stream.
        /// </summary>
        int PreAlarmEncoderNumber(ICamera camera);

        /// <summary>
        /// Returns the EncoderNumber for the Live stream for the Workstation.
        /// </summary>
        /// <returns>The encoder number of the stream that should be used as live stream.
        /// If the option to use "optimal" is selected, the returned instance provides information about its
        /// nature.</returns>
        StreamSelector WorkstationLiveEncoderNumber(ICamera camera);

        /// <summary>
        /// Gets the encoder number of the stream that should be used as live stream.
        /// </summary>
        /// <returns>The encoder number of the stream that should be used as live stream.
        /// The number is 0-based to match the logical stream number.</returns>
        int LiveEncoderNumber(ICamera camera);

        /// <summary>
        /// Gets the server profile ID for <see cref="Ixdalin.Cctv.SystemConstants.BdpServerProfileId.Live"/>.
        /// </summary>
        /// <param name="camera">The camera</param>
        /// <returns>The server profile id. Can be empty.</returns>
        string LiveProfile(ICamera camera);

        /// <summary>
        /// Determines whether the live stream shall run in MultiCast mode.
        /// </summary>
        bool IsMulticast(ICamera camera);

        /// <summary>
        /// Determines whether the server profile ID for <see cref="SystemConstants.BdpServerProfileId.Live"/>. Is assigned.
        /// </summary>
        bool HasLiveProfile(ICamera camera);

        /// <summary>
        /// Gets the encoder number of the stream that should be used as normal stream.
        /// </summary>
        int NormalEncoderNumber(ICamera camera);

        /// <summary>
        /// Gets the encoder number of the stream that should be used as motion stream.
        /// </summary>
        int MotionEncoderNumber(ICamera camera);

        /// <summary>
        /// Gets the encoder number of the stream that should be used as alarm stream.
        /// </summary>
        int AlarmEncoderNumber(ICamera camera);

        /// <summary>
        /// Gets the encoder number of the stream that should be used as privacy protected stream.
        /// </summary>
        int? GetPrivacyProtectedStream(ICamera camera);

        /// <summary>
        /// Determines whether this instance is transcoded configured.
        /// </summary>
        bool IsTranscodedConfigured();
    }
}
