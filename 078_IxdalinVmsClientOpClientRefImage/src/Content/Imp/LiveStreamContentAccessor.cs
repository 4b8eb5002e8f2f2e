/*
 * Gets live video as the content for a displayable device. GetContentAsynchronously wraps the
 * device in a cameo displayable and asks the cameo factory for content. When that content is
 * video, it subscribes to the stream's availability events, and the result arrives later through
 * StreamAvailable or StreamNotAvailable. Each outcome path detaches and disposes the stream
 * provider before raising success or failure through the base class.
 */
using System;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.RefImage.Shared;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Content.Imp
{
    /// <summary>
    /// Content accessor implemented via video stream
    /// </summary>
    internal class LiveStreamContentAccessor : ViewContentAccessor
    {
        private readonly ICameoContentFactory cameoContentFactory;
        private readonly ICameoDisplayableProxyFactory cameoDisplayableProxyFactory;

        private IVideoCameoContentStream liveStreamProvider;
        /// <summary>
        /// Guards UnsubscribeStreamProviderEvents so that repeated calls detach and dispose the
        /// provider only once per subscription.
        /// </summary>
        private bool subscribed;

        internal LiveStreamContentAccessor(ICameoContentFactory cameoContentFactory,
            ICameoDisplayableProxyFactory cameoDisplayableProxyFactory)
        {
            this.cameoContentFactory = cameoContentFactory;
            this.cameoDisplayableProxyFactory = cameoDisplayableProxyFactory;
        }

        protected override void GetContentAsynchronously(object context)
        {
            // A context that is not an IDisplayable becomes null here and is still passed on to
            // the proxy factory.
            var device = context as IDisplayable;

            try
            {
                var cameoContent = 
                    cameoContentFactory.CreateCameoContent(cameoDisplayableProxyFactory.CreateCameoDisplayable(device)) as IVideoCameoContent;

                // If the content is not video, no handler is attached and failure is raised.
                if (cameoContent != null)
                {
                    liveStreamProvider = cameoContent.Stream;
                    // Set before the handlers are attached, so an exception after this point still
                    // lets the catch block detach and dispose the provider.
                    subscribed = true;
                    liveStreamProvider.Available += StreamAvailable;
                    liveStreamProvider.NotAvailable += StreamNotAvailable;
                }
                else
                {
                    InvokeContentAccessFailed(new ErrorEventArgs(ClientData, Resources.LiveStreamAccessFailedMessage,
                        "Content for reference image is not video content"));
                }
            }
            catch (Exception ex)
            {
                UnsubscribeStreamProviderEvents();
                InvokeContentAccessFailed(new ErrorEventArgs(ClientData, Resources.LiveStreamAccessFailedMessage,
                    ex.Message));
            }
        }

        private void StreamAvailable(object sender, StreamAvailableEventArgs e)
        {
            // Detaches and disposes the provider before the outcome is reported, so this accessor
            // reacts to at most one availability event.
            UnsubscribeStreamProviderEvents();
            
            // Both stream slots are read below, so fewer than two entries is reported as a
            // failure.
            if (e.Streams.Length < 2)
            {
                InvokeContentAccessFailed(new ErrorEventArgs(ClientData, Resources.LiveStreamAccessFailedMessage,
                    "Streams array size incorrect. Expected size is minimum 2"));
                return;
            }
            
            // If either slot is null or no live stream number is configured, the first non-null
            // slot wins. Otherwise a configured number of 1 or 2 picks the slot at number minus
            // one, and any other number falls back to slot 0, then slot 1. Example: with both
            // slots set, number 2 gives Streams[1] and number 3 gives Streams[0].
            var stream = e.Streams[0] == null || e.Streams[1] == null || !e.ConfiguredLiveStreamNumber.HasValue
                             ? e.Streams[0] ?? e.Streams[1]
                             : (e.ConfiguredLiveStreamNumber.Value == 1 || e.ConfiguredLiveStreamNumber.Value == 2 ?
                             e.Streams[e.ConfiguredLiveStreamNumber.Value - 1] : null) ?? e.Streams[0] ?? e.Streams[1];

            if (stream != null)
            {
                InvokeContentAccessSucceeded(new ContentAccessEventArgs(stream, ClientData));
            }
            else
            {
                UnsubscribeStreamProviderEvents();
                InvokeContentAccessFailed(new ErrorEventArgs(ClientData, Resources.LiveStreamAccessFailedMessage,
                    "Retrieved live stream for reference image is null"));
            }
        }

        private void StreamNotAvailable(object sender, StreamNotAvailableEventArgs e)
        {
            UnsubscribeStreamProviderEvents();

            InvokeContentAccessFailed(new ErrorEventArgs(ClientData,
                Resources.LiveStreamAccessFailedMessage, e.Reason));
        }

        private void UnsubscribeStreamProviderEvents()
        {
            if (subscribed)
            {
                liveStreamProvider.Available -= StreamAvailable;
                liveStreamProvider.NotAvailable -= StreamNotAvailable;
                liveStreamProvider.Dispose();
                subscribed = false;
            }
        }
    }
}
