using System;
using System.Linq;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Client.Shared.StreamVisualization;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Models.Maps;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Accessor;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;

namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// Manages visual content.
    /// </summary>
    class VisualContentProvider : IVisualContentProvider
    {
        // The visual content controller.
        private readonly VisualContentController visualContentController;

        // Recording data accessor.
        private RecordingDataAccessor dataAccessor;

        // Indicates whether the content is setup or not.
        private bool isContentSetup;

        /// <summary>
        /// Initializes a new instance of the <see cref="VisualContentProvider"/> class.
        /// </summary>
        /// <param name="visualContentController">The visual content controller.</param>
        public VisualContentProvider(VisualContentController visualContentController)
        {
            this.visualContentController = visualContentController;
        }

        /// <summary>
        /// Checks if the specified camera is supported.
        /// </summary>
        /// <param name="cameraId">The camera identifier.</param>
        /// <returns>True if the specified camera is supported, false otherwise.</returns>
        public bool IsCameraSupported(Guid cameraId)
        {
            var data = GetCameraData(cameraId);

            // A camera is supported only if it is found in the unfiltered AllCameras data and the
            // controller accepts it.
            return data != null && this.visualContentController.IsCameraSupported(data);
        }

        /// <summary>
        /// Creates the visual control.
        /// </summary>
        /// <returns>The visual control.</returns>
        public object CreateControl()
        {
            return new StreamVisualizationControl();
        }

        /// <summary>
        /// Setup the visual control at the specified index.
        /// </summary>
        /// <param name="cameraId">Guid that identifies the primary camera that is displayed by this control.</param>
        /// <param name="control">The visual control instance created by <see cref="IVisualContentProvider.CreateControl"/>.</param>
        public void SetupControl(Guid cameraId, object control)
        {
            var streamVisualizationControl = (StreamVisualizationControl)control;
            var data = GetCameraData(cameraId);

            if (data != null && this.visualContentController.IsCameraSupported(data))
            {
                this.visualContentController.SetUpContent(streamVisualizationControl, data, PanoramicCameraViewMode.SinglePanoramic);
                // The flag records that content was set up, so ReleaseControl releases controller
                // content only once.
                this.isContentSetup = true;
            }
        }

        /// <summary>
        /// Releases the specified control.
        /// </summary>
        /// <param name="control">The visual control instance created by <see cref="IVisualContentProvider.CreateControl"/>.</param>
        public void ReleaseControl(object control)
        {
            if (this.isContentSetup)
            {
                // Controller content is released before the control is disposed.
                this.visualContentController.ReleaseContent();
                this.isContentSetup = false;
            }

            // Controls of another type, or ones already disposed, are left untouched, so releasing
            // twice does not dispose twice.
            if (control is StreamVisualizationControl visualizationControl && !visualizationControl.IsDisposed)
            {
                visualizationControl.Dispose();
            }
        }

        /// <summary>
        /// Set the  recording data accessor. 
        /// </summary>
        /// <param name="dataAccessor">Recording data accessor.</param>
        internal void SetDataAccessor(RecordingDataAccessor dataAccessor)
        {
            this.dataAccessor = dataAccessor;
        }

        /// <summary>
        /// Gets camera data.
        /// </summary>
        /// <param name="cameraId">The object identifier.</param>
        /// <returns>The camera data.</returns>
        private CameraData GetCameraData(Guid cameraId)
        {
            // SetDataAccessor must be called first, because a null accessor throws here. The
            // unfiltered list is searched so that cameras hidden by a filter are still found.
            return this.dataAccessor.GetModel().GetCameraData(CameraPageSelection.AllCameras, false).FirstOrDefault(s => s.DataObjectId == cameraId);
        }
    }
}
