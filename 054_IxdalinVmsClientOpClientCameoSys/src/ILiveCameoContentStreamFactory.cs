namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video
{
    using Ixdalin.Cctv.DeviceApi;
    using Ixdalin.Cctv.VideoApi.Device;

    using ObjectRepository.Packages.Vms;

    /// <summary>
    /// Provides stream to LiveVideoCameoContent
    /// </summary>
    public interface ILiveCameoContentStreamFactory
    {
        /// <summary>
        /// Creates a ICameoContentStream.
        /// </summary>
        /// <param name="connectionData">The connection data.</param>
        /// <param name="videoInputNr">The video input nr.</param>
        /// <param name="streamSelector">The stream to be used</param>
        /// <param name="configuredLiveStreamNumber">The configured_live_stream_number</param>
        ICameoContentStream Create(ConnectingData connectionData, int videoInputNr, StreamSelector streamSelector, int configuredLiveStreamNumber);

        /// <summary>
        /// Creates a ICameoContentStream.
        /// </summary>
        /// <param name="connectionData">The connection data.</param>
        /// <param name="videoInputNr">The video input nr.</param>
        /// <param name="profile">The profile</param>
        ICameoContentStream Create(ConnectingData connectionData, int videoInputNr, string profile);

        /// <summary>
        /// Creates a ICameoContentStream.
        /// </summary>
        /// <param name="connectionData">The connection data.</param>
        /// <param name="videoInputNr">The video input nr.</param>
        /// <param name="profile">The profile</param>
        /// <param name="isMulticast">If true the streams of the recorders are considered as multicast streams</param>
        ICameoContentStream Create(ConnectingData connectionData, int videoInputNr, string profile, bool isMulticast);
    }
}
