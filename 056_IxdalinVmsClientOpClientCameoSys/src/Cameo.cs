using System;
using System.Drawing;
using System.Windows.Forms;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.Shared.StreamVisualization.Panoramic;

namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoSpace
{
    /// <summary>
    /// One image pane of a <see cref="CameoSpacePanel"/>: a bar (the content's name and the pane's info text) above the
    /// view of its content, framed in the selection colour while it is the selected pane. A displayable put into it is
    /// shown by the content the space's live content factory makes for it (the empty content for the empty displayable
    /// or where no content service works with it): the new content takes over the view, the old one is torn down and
    /// its stream closed, and the cameo service is told. A click selects the pane; its close tool empties it, its
    /// maximize tool toggles <see cref="Maximized"/>.
    /// </summary>
    internal class Cameo : Panel, ICameo
    {
        private static readonly Color SelectedColor = Color.Orange;
        private static readonly Color UnselectedColor = Color.FromArgb(64, 64, 64);

        private readonly Label bar = new Label { Dock = DockStyle.Top, Height = 18, ForeColor = Color.White, BackColor = Color.FromArgb(40, 40, 40), AutoEllipsis = true };
        private ICameoDisplayable displayable;
        private ICameoContent content;
        private Control view;
        private string infoText = string.Empty;
        private bool maximized;

        public Cameo(CameoSpacePanel space)
        {
            Space = space;
            Padding = new Padding(2);
            BackColor = UnselectedColor;
            Controls.Add(bar);
            bar.MouseDown += OnPartMouseDown;
            CloseTool = new CameoTool(this);
            MaximizeTool = new CameoTool(this);
            PlaybackTool = new CameoTool(this);
            AudioTool = new CameoTool(this);
            RecordingTool = new CameoTool(this);
            SequenceTool = new CameoTool(this);
            AdditionalDataTool = new CameoTool(this);
            CloseTool.Click += c => Close();
            MaximizeTool.Click += c => Maximized = !Maximized;
            CameoService.CameoService.SelectedCameoChanged += OnSelectedCameoChanged;
            displayable = space.EmptyDisplayable;
            Show(new DefaultCameoContent(displayable));
        }

        public Guid ID { get; } = Guid.NewGuid();

        public ICameoContent Content => content;

        public ICameoDisplayable Displayable
        {
            get => displayable;
            set
            {
                ICameoContent oldContent = content;
                ICameoContent newContent = value.Extract<NullDisplayable>() == null ? Space.LiveCameoContentFactory.CreateCameoContent(value) : null;
                displayable = value;
                Show(newContent ?? new DefaultCameoContent(value));
                CameoService.CameoService.OnCameoContentChanged(this, oldContent);
            }
        }

        public CameoViewState ViewState { get; set; }

        public PanoramicCameraViewState PanoramicCameraViewState { get; set; }

        public Bitmap StatusImage { get; set; }

        public string InfoText
        {
            get => infoText;
            set
            {
                infoText = value ?? string.Empty;
                ShowName();
            }
        }

        public bool Maximized
        {
            get => maximized;
            set
            {
                maximized = value;
                Space.OnMaximizedChanged(this);
            }
        }

        public bool Viewable => Visible;

        public ICameoTool CloseTool { get; }

        public ICameoTool MaximizeTool { get; }

        public ICameoTool PlaybackTool { get; }

        public ICameoTool AudioTool { get; }

        public ICameoTool RecordingTool { get; }

        public ICameoTool SequenceTool { get; }

        public ICameoTool AdditionalDataTool { get; }

        internal CameoSpacePanel Space { get; set; }

        internal bool ShowBar
        {
            set => bar.Visible = value;
        }

        public Point GetPointToClient(Point point) => PointToClient(point);

        public void Close()
        {
            Displayable = Space.EmptyDisplayable;
        }

        /// <summary>Ends the maximization without laying the space out anew (another pane is maximized).</summary>
        internal void Restore()
        {
            maximized = false;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            CameoService.CameoService.SelectedCameo = this;
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            CameoService.CameoService.OnCameoViewableChanged(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                CameoService.CameoService.SelectedCameoChanged -= OnSelectedCameoChanged;
                if (ReferenceEquals(CameoService.CameoService.SelectedCameo, this))
                {
                    CameoService.CameoService.SelectedCameo = null;
                }

                content.TearDown(null);
                (content as IVideoCameoContent)?.Stream?.Dispose();
                // The torn-down content keeps or disposes its view (a map's host goes back to its pool).
                Controls.Remove(view);
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Shows a content: it takes over the view (a content of the same kind keeps the old content's), then the old
        /// content is torn down and its stream closed, and the new one is set up in the view.
        /// </summary>
        private void Show(ICameoContent newContent)
        {
            ICameoContent oldContent = content;
            Control oldView = view;
            content = newContent;
            view = newContent.ReplaceView(oldContent);
            if (oldContent != null)
            {
                oldContent.TearDown(newContent);
                (oldContent as IVideoCameoContent)?.Stream?.Dispose();
            }

            if (!ReferenceEquals(oldView, view))
            {
                if (oldView != null)
                {
                    oldView.MouseDown -= OnPartMouseDown;
                    Controls.Remove(oldView);
                }

                view.Dock = DockStyle.Fill;
                view.MouseDown += OnPartMouseDown;
                Controls.Add(view);
                // The filling view docks last, below the bar.
                view.BringToFront();
            }

            newContent.SetUp(view);
            ShowName();
        }

        private void ShowName()
        {
            bar.Text = string.IsNullOrEmpty(infoText) ? content.DisplayName : content.DisplayName + " - " + infoText;
        }

        private void OnPartMouseDown(object sender, MouseEventArgs e)
        {
            CameoService.CameoService.SelectedCameo = this;
        }

        private void OnSelectedCameoChanged(ICameo selected, ICameo deselected)
        {
            if (ReferenceEquals(selected, this) || ReferenceEquals(deselected, this))
            {
                BackColor = ReferenceEquals(selected, this) ? SelectedColor : UnselectedColor;
            }
        }
    }
}
