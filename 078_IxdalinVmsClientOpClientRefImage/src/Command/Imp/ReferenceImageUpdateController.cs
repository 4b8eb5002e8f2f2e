/*
 * Drives the reference image update on a camera when the main view requests it. A request disables
 * the view's actions, shows feedback, attaches to the setter's events and sends a true flag to the
 * camera. The logbook message is sent even if starting the request fails. On failure the listener
 * is notified, actions are re-enabled and a warning is shown. On success a one-shot timer waits
 * the configured seconds, then marks the content handled and notifies the listener.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Client.OpClient.RefImage.Shared;
using Ixdalin.Vms.Client.OpClient.RefImage.View;
using System;
using System.Threading;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Command.Imp
{
    internal class ReferenceImageUpdateController : DeinitializableController
    {
        #region Private fields

        private readonly ICamera content;
        private readonly IDeviceDataSetter imageSetter;
        /// <summary>
        /// Seconds to wait after a successful set before reporting success. For example, 3 makes
        /// the timer fire once about three seconds later.
        /// </summary>
        private readonly int loadingWaitTime;

        private bool successfullyHandled;
        /// <summary>
        /// Lets the success, failure and Cleanup paths each call the unsubscribe step without
        /// removing handlers that are not attached.
        /// </summary>
        private bool imageSetterEventsSubscribed;

        private readonly Timer loadReferenceImageTimer;
        private readonly ICameraActionCallupMessagingService callupMessagingService;

        #endregion

        #region Constructors

        public ReferenceImageUpdateController(ICamera content,
                                              IBasicView basicView,
                                              IDeviceDataSetter imageSetter,
                                              IControllerListener listener,
                                              ICameraActionCallupMessagingService callupMessagingService,
                                              int loadingWaitTime)
            : base(basicView, listener)
        {
            this.content = content;
            this.imageSetter = imageSetter;
            this.callupMessagingService = callupMessagingService;
            this.loadingWaitTime = loadingWaitTime;
            // This Timer constructor creates a timer that does not start yet and passes the timer
            // itself as the callback state. The callback relies on this when it casts state to
            // Timer.
            loadReferenceImageTimer = new Timer(WaitingForReferenceImageLoadCompleted);

            // Updates start only when the main view raises this event; the subscription lasts
            // until Cleanup.
            MainView.ReferenceImageUpdateRequested += ImageUpdateRequested;
        }

        #endregion

        #region Properties

        private IMainView MainView
        {
            // Requires the view given to the base to be an IMainView; any other view fails this
            // cast.
            get { return (IMainView) BasicView; }
        }

        #endregion

        #region Overrides of ControllerImpl

        protected override void AsyncHandleContent()
        {
            successfullyHandled = false;
            imageSetterEventsSubscribed = false;

            MainView.ActivateFeedback(Resources.UpdatingReferenceImageOnEncoderStatusText);
            SubscribeImageSetterEvents();
            // Handlers are attached before the request is sent, so a fast reply is not missed. The
            // true flag is the value written to the camera, and no client data is passed.
            imageSetter.SetDataAsynchronously(CameraConnectingData.DoMake(content), true, null);
        }

        protected override bool IsContentSuccessfullyHandled
        {
            get { return successfullyHandled; }
        }

        protected override void Cleanup()
        {
            UnsubscribeImageSetterEvents();
            MainView.ReferenceImageUpdateRequested -= ImageUpdateRequested;
            loadReferenceImageTimer.Dispose();
        }

        #endregion

        #region Private methods

        private void ImageUpdateRequested(object sender, EventArgs e)
        {
            try
            {
                MainView.ActionsEnabled = false;
                AsyncHandleContent();
            }
            finally
            {
                // Placed in finally so the logbook message is sent even if disabling actions or
                // starting the request throws.
                callupMessagingService.SendRefImageModifiedMessage(content, Resources.LogbookMessageTextUpdateReferenceImageRequested);
            }
        }

        private void SetImageSucceeded(object sender, AsyncOpEventArgs e)
        {
            UnsubscribeImageSetterEvents();
            // An infinite period makes the timer fire only once. For example, a loadingWaitTime of
            // 5 gives a single callback after five seconds.
            loadReferenceImageTimer.Change(TimeSpan.FromSeconds(loadingWaitTime), TimeSpan.FromMilliseconds(Timeout.Infinite));
        }

        private void SetImageFailed(object sender, ErrorEventArgs e)
        {
            UnsubscribeImageSetterEvents();
            NotifyListener();
            MainView.ActionsEnabled = true;
            MainView.DisplayWarning(Resources.ReferenceImageIsNotSet);
        }

        private void SubscribeImageSetterEvents()
        {
            if (!imageSetterEventsSubscribed)
            {
                imageSetter.SetDataFailed += SetImageFailed;
                imageSetter.SetDataSucceeded += SetImageSucceeded;
                imageSetterEventsSubscribed = true;
            }
        }

        private void UnsubscribeImageSetterEvents()
        {
            if (imageSetterEventsSubscribed)
            {
                imageSetter.SetDataFailed -= SetImageFailed;
                imageSetter.SetDataSucceeded -= SetImageSucceeded;
                imageSetterEventsSubscribed = false;
            }
        }

        private void WaitingForReferenceImageLoadCompleted(object state)
        {
            ((Timer)state).Change(Timeout.Infinite, Timeout.Infinite);
            successfullyHandled = true;
            NotifyListener();
        }

        #endregion
    }
}
