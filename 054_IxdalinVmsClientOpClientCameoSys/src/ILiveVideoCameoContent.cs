namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video
{
    using Ixdalin.Utilities;

    /// <summary>
    /// Exension for IVideoCameoContent for content showing LIVE video.
    /// </summary>
    public interface ILiveVideoCameoContent : IVideoCameoContent
    {
        /// <summary>
        /// Clears the content of the displayed image if the camera is disconnected.
        /// </summary>
        void ClearContentIfDisconnected();

        /// <summary>
        /// Clears the image if cameo content to be replace.
        /// </summary>
        /// <param name="newInstanceId">The new InstanceId.</param>
        void ClearImageIfCameoContentToBeReplaced(InstanceId newInstanceId);
    }
}
