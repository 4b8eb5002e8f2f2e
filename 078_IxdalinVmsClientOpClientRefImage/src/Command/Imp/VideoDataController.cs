/*
 * Fetches a camera's image content asynchronously through a view content accessor, shows it
 * through a presenter, then tells the listener it is done. Each request resets the handled flag,
 * attaches to the accessor's success and failure events, and passes the controller itself as
 * client data. Either outcome detaches the handlers first. Success shows the content with its
 * client data and sets the handled flag, while failure calls the presenter with nulls. Cleanup
 * removes the handlers if they are still attached.
 */
using Ixdalin.Vms.Client.OpClient.RefImage.Content;
using Ixdalin.Vms.Client.OpClient.RefImage.View;
using Ixdalin.Vms.Client.OpClient.RefImage.Shared;

using Ixdalin.Cctv.DeviceApi;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Command.Imp
{
    /// <summary>
    /// Manages remote source image downloading. 
    /// </summary>
    internal class VideoDataController : DeinitializableController
    {
        #region Fields

        private readonly ICamera content;
        private readonly IViewContentAccessor accessor;
        private readonly IViewContentPresenter contentPresenter;

        /// <summary>
        /// True while this controller's handlers are on the accessor, so that the event handlers
        /// and Cleanup never remove them twice.
        /// </summary>
        private bool accessSubscribed;
        private bool isContentSuccessfullyHandled;

        #endregion

        #region Constructor

        /// <summary>
        /// Ctor does not take into account existence of remote image data at current moment.
        /// </summary>
        internal VideoDataController(ICamera content, 
                                     IViewContentAccessor accessor, 
                                     IBasicView basicView, 
                                     IViewContentPresenter contentPresenter, 
                                     IControllerListener listener)
            : base(basicView, listener)
        {
            this.content = content;
            this.accessor = accessor;
            this.contentPresenter = contentPresenter;
        }

        #endregion

        #region Properties

        public ICamera Content
        {
            get { return content; }
        }

        #endregion

        #region Overrides of ControllerImpl

        protected override void AsyncHandleContent()
        {
            isContentSuccessfullyHandled = false;
            SubscribeVideoDataAccessEvents();
            // The controller itself is given as client data. On success, the event's client data
            // is handed to the presenter unchanged.
            accessor.GetContentAsynchronously(content, this);
            
        }

        protected override bool IsContentSuccessfullyHandled
        {
            get { return isContentSuccessfullyHandled; }
        }

        protected override void Cleanup()
        {
            UnsubscribeVideoDataAccessEvents();
        }

        #endregion

        #region Protected properties

        protected IViewContentPresenter ContentPresenter
        {
            get { return contentPresenter; }
        }

        #endregion

        #region Event handlers

        private void ContentAccessFailed(object sender, ErrorEventArgs e)
        {
            UnsubscribeVideoDataAccessEvents();
            isContentSuccessfullyHandled = false;
            // The presenter is still called on failure, with null content and null client data.
            contentPresenter.Show(null, null);
            NotifyListener();
        }

        private void ContentAccessSucceeded(object sender, ContentAccessEventArgs e)
        {
            UnsubscribeVideoDataAccessEvents();
            // The content is shown before the flag is set and the listener is notified. So when
            // the listener runs, the image is already presented and IsContentSuccessfullyHandled
            // is true.
            contentPresenter.Show(e.Content, e.ClientData);
            isContentSuccessfullyHandled = true;
            NotifyListener();
        }

        #endregion

        #region Private methods

        private void SubscribeVideoDataAccessEvents()
        {
            // Handlers are attached before AsyncHandleContent sends the request, so a reply raised
            // during that call is still caught.
            accessor.ContentAccessSucceeded += ContentAccessSucceeded;
            accessor.ContentAccessFailed += ContentAccessFailed;
            accessSubscribed = true;
        }

        private void UnsubscribeVideoDataAccessEvents()
        {
            if (accessSubscribed)
            {
                accessor.ContentAccessSucceeded -= ContentAccessSucceeded;
                accessor.ContentAccessFailed -= ContentAccessFailed;
                accessSubscribed = false;
            }
        }

        #endregion
    }
}
