using System;
using System.Windows.Forms;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.DeviceApi.DeviceData;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.OpClient.VideoComp;
using Ixdalin.Vms.Client.Shared.StreamVisualization.Panoramic;

namespace Ixdalin.Vms.Client.Shared.StreamVisualization
{
    /// <summary>
    /// The control a camera's live picture is shown in (the configuration client's dome settings and previews): the
    /// decoder it hands the stream to, the camera's name, and the panoramic view mode.
    /// </summary>
    public class StreamVisualizationControl : UserControl, IPanoramicCameraViewStateProvider
    {
        private readonly Label caption = new Label { Dock = DockStyle.Top };

        public StreamVisualizationControl()
        {
            Controls.Add(caption);
        }

        public ImageDecoderWrapper ImageDecoder { get; } = new ImageDecoderWrapper();

        public VisualDisplayable Displayable { get; private set; }

        public PanoramicCameraViewMode DisplayMode { get; private set; }

        public PanoramicCameraViewState PanoramicCameraViewState { get; set; }

        public void SetupControl(VisualDisplayable displayable, string cameraName)
        {
            Displayable = displayable;
            caption.Text = cameraName;
        }

        public void SetDisplayMode(PanoramicCameraViewMode mode)
        {
            DisplayMode = mode;
        }

        /// <summary>The decoder's button number (1 left, 2 right, 4 middle, as the native decoder reports them) as Windows Forms buttons.</summary>
        public static MouseButtons TransformDecoderMouseButtons(int button)
        {
            MouseButtons result = MouseButtons.None;
            if ((button & 2) != 0)
            {
                return MouseButtons.Right;
            }

            if ((button & 1) != 0)
            {
                result |= MouseButtons.Left;
            }

            if ((button & 4) != 0)
            {
                result |= MouseButtons.Middle;
            }

            return result;
        }
    }

    /// <summary>A camera shown by a visualization control.</summary>
    public class VisualDisplayable : IVisualDisplayable
    {
        public VisualDisplayable(ICameraDeviceData camera)
        {
            Camera = camera;
        }

        public ICameraDeviceData Camera { get; private set; }

        public InstanceId InstanceId => new InstanceId(Camera.ID, Camera.ServerId);
    }

    /// <summary>A displayable shown in its control.</summary>
    public class VisualContent : IDisposable
    {
        public VisualContent(VisualDisplayable displayable, StreamVisualizationControl control)
        {
            Displayable = displayable;
            Control = control;
        }

        public VisualDisplayable Displayable { get; private set; }

        public StreamVisualizationControl Control { get; private set; }

        public void Dispose()
        {
            Control = null;
        }
    }

    /// <summary>Holds the content that is shown (the PTZ controller follows it).</summary>
    public class VisualContainer : IDisposable
    {
        public VisualContainer(VisualContent visualContent)
        {
            VisualContent = visualContent;
        }

        public VisualContent VisualContent { get; private set; }

        public void Dispose()
        {
            VisualContent = null;
        }
    }

    /// <summary>Tells the visualization tools which container is shown now.</summary>
    public class VisualizationDataProvider
    {
        public VisualContainer Container { get; private set; }

        public void SetContainer(VisualContainer container)
        {
            Container = container;
        }
    }
}
