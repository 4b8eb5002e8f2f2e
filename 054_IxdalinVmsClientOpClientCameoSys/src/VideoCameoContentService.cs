namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video
{
    using System;

    using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
    using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Support;

    /// <summary>
    /// Base class for all video cameo content services.
    /// </summary>
    public abstract class VideoCameoContentService : CameoContentServiceBase
    {
        private readonly ICameoContentFactory cameoContentFactory;

        /// <summary>
        /// The factory is checked immediately, so a missing factory fails on construction rather
        /// than on the first call to CreateContent.
        /// </summary>
        protected VideoCameoContentService(ICameoContentFactory cameoContentFactory)
        {
            if (cameoContentFactory == null)
            {
                throw new ArgumentNullException("cameoContentFactory");
            }

            this.cameoContentFactory = cameoContentFactory;
        }

        /// <summary>
        /// Creates the cameo content.
        /// </summary>
        /// <param name="displayable">The content logical object.</param>
        /// <returns>The new cameo content.</returns>
        public override ICameoContent CreateContent(ICameoDisplayable displayable)
        {
            return cameoContentFactory.CreateCameoContent(displayable);
        }

        /// <summary>
        /// Connects the video stream.
        /// </summary>
        /// <param name="content">The content.</param>
        /// <param name="stream">The stream.</param>
        public override void ConnectStream(ICameoContent content, ICameoContentStream stream)
        {
            ((IVideoCameoContent)content).Stream = (IVideoCameoContentStream)stream;
        }
    }
}
