using System;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Shared.LogbookWriter;

namespace Ixdalin.Vms.Client.OpClient.GeneralController
{
    /// <summary>
    /// This class taking care for general producing logbook entries 
    /// when cameras called and closed.
    /// </summary>
    public class CameraAccessLogController
    {
        private readonly ILogbookWriter logbookWriter;
        /// <summary>
        /// Initialized a new instance.
        /// </summary>
        public CameraAccessLogController(IGuiApplication application, ILogbookWriter logbookWriter)
        {
            application.FormsAdded += ApplicationFormsAdded;
            this.logbookWriter = logbookWriter;
        }

        /// <summary>
        /// Handles the forms added event of the application.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ApplicationFormsAdded(object? sender, EventArgs e)
        {
            // Runs on every FormsAdded event; the handlers are removed first so that each
            // camera change is logged only once.
            CameoService.CameoContentChanged -= CameoServiceCameoContentChanged;
            CameoService.CameoViewableChanged -= CameoServiceCameoViewableChanged;
            CameoService.CameoContentChanged += CameoServiceCameoContentChanged;
            CameoService.CameoViewableChanged += CameoServiceCameoViewableChanged;
        }

        /// <summary>
        /// Handles the CameoContentChanged event of the CameoService.
        /// </summary>
        /// <param name="cameo">The cameo.</param>
        /// <param name="oldContent">The content referring to the camera which is closed.</param>
        private void CameoServiceCameoContentChanged(ICameo cameo, ICameoContent? oldContent)
        {
            // Only a viewable cameo produces entries here; content changes in a hidden cameo are
            // logged later by the viewable-changed handler.
            if (cameo.Viewable)
            {
                if (cameo.Content is IVideoCameoContent content)
                {
                    var addCamera = new CameraItem(
                        content.CameoDisplayable.InstanceId.ServerId,
                        content.CameoDisplayable.InstanceId.ObjectId,
                        content.DisplayName);
                    // The new camera's call-up is written before the replaced camera's close
                    // entry.
                    logbookWriter.CallupCamera(addCamera);
                }
                // Old content that is not video, or is null, writes no close entry.
                if (oldContent is IVideoCameoContent oldVideoContent)
                {
                    var oldCamera = new CameraItem(
                        oldVideoContent.CameoDisplayable.InstanceId.ServerId,
                        oldVideoContent.CameoDisplayable.InstanceId.ObjectId,
                        oldVideoContent.DisplayName);
                    logbookWriter.CloseCamera(oldCamera);
                }
            }
        }

        /// <summary>
        /// Handles the CameoViewableChanged event of the CameoService.
        /// </summary>
        /// <param name="cameo">The cameo.</param>
        private void CameoServiceCameoViewableChanged(ICameo cameo)
        {
            // Cameos without video content produce no logbook entry in either direction.
            if (!(cameo.Content is IVideoCameoContent content))
            {
                return;
            }
            var camera = new CameraItem(
                content.CameoDisplayable.InstanceId.ServerId,
                content.CameoDisplayable.InstanceId.ObjectId,
                content.DisplayName);
            // Viewable true logs a call-up and false logs a close, so the entries pair with the
            // content-changed handler above.
            if (cameo.Viewable)
            {
                logbookWriter.CallupCamera(camera);
            }
            else
            {
                logbookWriter.CloseCamera(camera);
            }
        }
    }
}
