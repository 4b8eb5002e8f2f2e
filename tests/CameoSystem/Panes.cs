/*
 * Test panels that stand in for the client's panes and monitor spaces. Space lays Pane controls
 * out in a grid and answers point and index queries from its Controls collection; Pane holds a
 * displayable, builds its content with its Factory and reports each change to
 * CameoService.OnCameoContentChanged. Tool is a tool whose state and visibility can be set freely,
 * and Shown exposes a camera as a displayable. The cameo service tests rely on the panes' bounds
 * and Visible flag for neighbour search and on the reported content changes for selection events.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.Shared.StreamVisualization.Panoramic;

namespace Ixdalin.Tests.CameoSystem
{
    /// <summary>
    /// A pane as a cameo space holds it: assigning a displayable makes its content (with the given factory) and
    /// reports the change to the cameo service.
    /// </summary>
    internal class Pane : Panel, ICameo
    {
        private ICameoDisplayable displayable;
        /// <summary>
        /// Must be set before a non-null displayable is assigned, since the setter calls it; it is
        /// a public field so tests can swap factories between assignments.
        /// </summary>
        public Func<ICameoDisplayable, ICameoContent> Factory;
        public Guid ID { get; } = Guid.NewGuid();
        public ICameoContent Content { get; private set; }

        public ICameoDisplayable Displayable
        {
            get => displayable;
            set
            {
                // The steps run in this order: keep the new displayable, capture the old content,
                // build the new one (null clears it), then report. Because Content already holds
                // the new value, handlers that call FindCameo with it find this pane. Every
                // assignment reports, including null on an empty pane.
                displayable = value;
                ICameoContent old = Content;
                Content = value == null ? null : Factory(value);
                CameoService.OnCameoContentChanged(this, old);
            }
        }

        public CameoViewState ViewState { get; set; }
        public PanoramicCameraViewState PanoramicCameraViewState { get; set; }
        public Bitmap StatusImage { get; set; }
        public string InfoText { get; set; }
        public bool Maximized { get; set; }
        /// <summary>
        /// Follows Visible, so hiding a pane takes it out of the neighbour search.
        /// </summary>
        public bool Viewable => Visible;
        public ICameoTool CloseTool { get; } = new Tool();
        public ICameoTool MaximizeTool { get; } = new Tool();
        public ICameoTool PlaybackTool { get; } = new Tool();
        public ICameoTool AudioTool { get; } = new Tool();
        public ICameoTool RecordingTool { get; } = new Tool();
        public ICameoTool SequenceTool { get; } = new Tool();
        public ICameoTool AdditionalDataTool { get; } = new Tool();
        public Point GetPointToClient(Point point) => PointToClient(point);
        /// <summary>
        /// Closing goes through the Displayable setter, so it is reported as a content change like
        /// any other.
        /// </summary>
        public void Close() => Displayable = null;
    }

    internal class Tool : ICameoTool
    {
        /// <summary>
        /// Tools start Stopped and visible; tests change State to alter what a pane's menu offers.
        /// </summary>
        public CameoToolState State { get; set; } = CameoToolState.Stopped;
        public bool IsVisible { get; set; } = true;
        public event CameoToolClickHandler Click;
        /// <summary>
        /// Raises Click with a null argument.
        /// </summary>
        public void OnClick() => Click?.Invoke(null);
    }

    /// <summary>A live space of columns x rows panes of 100 x 100.</summary>
    internal class Space : Panel, ILiveCameoSpace
    {
        public Space(int columns, int rows, Func<ICameoDisplayable, ICameoContent> factory)
        {
            // Panes are added row by row, so a pane's index is row * columns + column; in a 2 x 2
            // space index 3 is the pane at (100, 100).
            for (int row = 0; row < rows; row++)
            {
                for (int column = 0; column < columns; column++)
                {
                    Controls.Add(new Pane { Bounds = new Rectangle(column * 100, row * 100, 100, 100), Factory = factory });
                }
            }
        }

        public IEnumerable<ICameo> Cameos => Controls.OfType<ICameo>();
        public Pane this[int index] => (Pane)Controls[index];
        /// <summary>
        /// Returns the first pane whose bounds contain the point in space coordinates, or null.
        /// Rectangle bounds exclude their right and bottom edge, so (100, 0) falls in pane 1, not
        /// pane 0.
        /// </summary>
        public ICameo GetCameoAtPoint(Point point) => Controls.OfType<Pane>().FirstOrDefault(p => p.Bounds.Contains(point));
        public bool ShowBars { get; set; }
        /// <summary>
        /// Gives -1 for a pane of another space; a cameo that is not a Control fails the cast.
        /// </summary>
        public int GetIndex(ICameo cameo) => Controls.IndexOf((Control)cameo);
        /// <summary>
        /// Subscriptions are ignored, so the event is never raised.
        /// </summary>
        public event EventHandler IndexChanged { add { } remove { } }
    }

    /// <summary>A camera shown in a pane.</summary>
    internal class Shown : ICameoDisplayable
    {
        private readonly ICamera camera;
        public Shown(ICamera camera) { this.camera = camera; }
        public InstanceId InstanceId => camera.InstanceId;
        public string DisplayName => camera.DisplayName;
        /// <summary>
        /// Returns null when the camera does not implement T.
        /// </summary>
        public T Extract<T>() where T : class => camera as T;
        public bool TranscodedEnabled { get; set; }
        public StreamSelector LiveStreamNumber { get; set; }
        public StreamingProtocol StreamingProtocol { get; set; }
        public bool VcaOverlaysVisible { get; set; }
        public bool DisplayIvaRulesOverlaysVisible { get; set; }
    }
}
