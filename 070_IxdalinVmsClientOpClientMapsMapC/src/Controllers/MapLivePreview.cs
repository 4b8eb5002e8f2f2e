/*
 * Shows a small borderless live-video preview window for a camera near a point on a parent
 * control, and keeps at most one such window open at a time. Show first checks live permission and
 * closes any preview of a different camera. It then builds cameo content through the factories,
 * switches it to key-frame-only and cylindrical 360 display where the content supports them, and
 * places its view under a name label in a PreviewForm kept inside the screen's working area. The
 * open form, its content and its view control live in fields. UpdateCameoContent swaps the
 * content, while Close and the form's Closed handler clear the fields, and the handler does the
 * content teardown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.UnifiedCameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.UserOptions;
using Ixdalin.Vms.Client.Shared.StreamVisualization.Panoramic;
using Ixdalin.Vms.Shared.UserService;
using DeviceData = Ixdalin.Cctv.DeviceApi.DeviceData;

namespace Ixdalin.Vms.Client.OpClient.Maps.MapControllers.Controllers
{
    /// <summary>
    /// Holds state for one preview at a time. The form and its view control are set when a preview
    /// opens and cleared when it closes.
    /// </summary>
    public class MapLivePreview
    {
        #region Fields
        /// <summary>
        /// Height in pixels of the camera-name strip above the video. The video control starts at y
        /// = 16, which is one pixel of border plus this height.
        /// </summary>
        private const int LabelHeight = 15;
        private readonly ICameoContentFactory _liveCameoContentFactory;
        private readonly ICameoDisplayableProxyFactory _cameoDisplayableProxyFactory;
        private readonly IUserPermissions _userPermissions;
        private readonly IAspectRatioUserOption _aspectRatioUserOption;

        /// <summary>
        /// Camera of the open preview. Show compares against it to decide whether the existing
        /// window can stay or must be closed.
        /// </summary>
        private ICamera _currentCamera;
        private ICameoContent _previewCameoContent;
        private PreviewForm _form;
        private Control MyControl;

        /// <summary>
        /// Video height in pixels. CalculateWidth derives the width from it, for example 256 for
        /// 16:9 and 192 otherwise.
        /// </summary>
        private const int DefaultPreviewHeight = 144;
        #endregion

        #region Ctor
        public MapLivePreview(ICameoContentFactory liveCameoContentFactory, ICameoDisplayableProxyFactory cameoDisplayableProxyFactory,
            IUserPermissions userPermissions, IAspectRatioUserOption aspectRatioUserOption)
        {
            _liveCameoContentFactory = liveCameoContentFactory;
            _cameoDisplayableProxyFactory = cameoDisplayableProxyFactory;
            _userPermissions = userPermissions;
            _aspectRatioUserOption = aspectRatioUserOption;
        }

        #endregion

        /// <summary>
        /// Returns false without showing anything when the user lacks live permission for the
        /// camera, and true otherwise. It also returns true when showTooltip is false or
        /// parentControl is null, even though nothing is shown. Calling it again for the same
        /// camera while its preview is open leaves the existing window untouched.
        /// </summary>
        public bool Show(ICamera camera, Control parentControl, Point position, bool showTooltip, ICameoContent cameoContent)
        {
            bool liveViewable = true;

            if (!_userPermissions.Live(DeviceData.CameraDeviceData.FromCamera(camera)))
            {
                liveViewable = false;
                return liveViewable;
            }

            if (showTooltip)
            {
                // A preview for another camera is closed first so the block below can create the
                // new one. That block relies on Close setting _form to null.
                if (_form != null && !_currentCamera.Equals(camera))
                    Close();

                if (_form == null && parentControl != null)
                {
                    _currentCamera = camera;
                    // Looks up the cameo that holds the passed content. Its monitor number, or 1
                    // if no cameo is found, selects which aspect-ratio user setting sizes the
                    // preview.
                    var cameo = CameoService.FindCameo(cameoContent);

                    // use device monitor nr if possible
                    var monitorNumber = 1;
                    if (cameo != null)
                    {
                        monitorNumber = CameoService.GetMonitorNr(cameo);
                    }

                    int width = CalculateWidth(_aspectRatioUserOption.GetCameoAspectRatio(monitorNumber), DefaultPreviewHeight);
                    var cameoDisplayable = _cameoDisplayableProxyFactory.CreateCameoDisplayable(camera);

                    _previewCameoContent = _liveCameoContentFactory.CreateCameoContent(cameoDisplayable);
                    // Optional capabilities are applied only when the created content implements
                    // them: key-frame-only mode, and a cylindrical 360 view for panoramic cameras.
                    var keyFrameModeSwitchable = _previewCameoContent as IKeyFrameModeSwitchable;
                    if (keyFrameModeSwitchable != null)
                        keyFrameModeSwitchable.SetKeyFrameOnly(true);
                    var panoramicViewStateProvider = _previewCameoContent as IPanoramicCameraViewStateProvider;
                    if (panoramicViewStateProvider != null)
                        panoramicViewStateProvider.SetDisplayMode(PanoramicCameraViewMode.Cylindrical360);
                    // ReplaceView(null) yields the control that renders the content. SetUp is
                    // called only after ShowPreviewForm has placed and sized that control inside
                    // the shown form.
                    MyControl = _previewCameoContent.ReplaceView(null);
                    ShowPreviewForm(MyControl, width, DefaultPreviewHeight, parentControl, camera.ToString(), position);
                    _previewCameoContent.SetUp(MyControl);
                }
            }
            return liveViewable;
        }

        /// <summary>
        /// Replaces the content of an open preview with newCameoContent, and does nothing when no
        /// preview is open. The old content is torn down first. The new view takes the old
        /// control's location and size, is added before the old one is removed, and is set up only
        /// once it sits in the form.
        /// </summary>
        internal void UpdateCameoContent(ICameoContent newCameoContent)
        {
            if (MyControl != null)
            {
                _previewCameoContent.TearDown(null);
                _previewCameoContent = newCameoContent;
                Control newControl = _previewCameoContent.ReplaceView(null);
                newControl.Location = new Point(MyControl.Location.X, MyControl.Location.Y);
                _form.Controls.Add(newControl);
                _form.Controls.Remove(MyControl);
                newControl.Size = new Size(MyControl.Size.Width, MyControl.Height);
                _previewCameoContent.SetUp(newControl);
                MyControl = newControl;
            }
        }
        /// <summary>
        /// Closing the form raises its Closed event, whose handler tears down the preview content
        /// and clears the fields. Setting _form to null here as well leaves the field cleared once
        /// the call returns.
        /// </summary>
        public void Close()
        {
            if (_form != null)
            {
                MyControl = null;
                _form.Close();
                _form = null;
            }
        }

        /// <summary>
        /// Builds the borderless, fixed-size form: one pixel of background colour around a name
        /// label at (1, 1) and the video control at (1, 16). With a 256 by 144 video the form is
        /// 258 by 161 pixels. The form is shown, owned by parentControl, before the video control
        /// is added and sized.
        /// </summary>
        private void ShowPreviewForm(Control control, int width, int height, Control parentControl, string cameraName, Point position)
        {
            var appearance = GuiHost.Application.Appearance;

            var backGround = appearance["MapPreviewBackground"];
            var foreGround = appearance["MapPreviewForeground"];

            var size = new Size(width + 2, height + LabelHeight + 2);
            // The form's top-left corner is the given point moved down by the cursor height minus
            // 9 pixels, converted to screen coordinates and then clamped by CheckPosition. With a
            // 32-pixel cursor that places it 23 pixels below the point.
            _form = new PreviewForm
            {
                CausesValidation = false,
                BackColor = backGround,
                Padding = Padding.Empty,
                Margin = Padding.Empty,
                ShowInTaskbar = false,
                FormBorderStyle = FormBorderStyle.None,
                MinimumSize = size,
                MaximumSize = size,
                Size = size,
                StartPosition = FormStartPosition.Manual,
                Location = CheckPosition(parentControl.PointToScreen(new Point(position.X, position.Y + parentControl.Cursor.Size.Height - 9)), size)
            };

            var label = new Label
            {
                Width = width,
                Height = LabelHeight,
                Font = new Font(FontFamily.GenericSansSerif, 8.25f),
                BackColor = backGround,
                ForeColor = foreGround,
                Location = new Point(1, 1),
                Text = cameraName
            };

            _form.Controls.Add(label);
            // Both Close and any other closing of the form go through OnPreviewFormClosed, so the
            // content is always torn down on close.
            _form.Closed += OnPreviewFormClosed;
            _form.Show(parentControl);

            control.CausesValidation = false;
            control.Location = new Point(1, 16);
            _form.Controls.Add(control);
            control.Size = new Size(width, height);
        }

        /// <summary>
        /// Tears down the current preview content and clears the form and control fields, so the
        /// next Show builds a fresh preview.
        /// </summary>
        private void OnPreviewFormClosed(object sender, EventArgs e)
        {
            _previewCameoContent.TearDown(null);
            _form = null;
            MyControl = null;
        }

        /// <summary>
        /// Calculates the width of the control for a desired height with a given aspect ratio
        /// </summary>
        /// <param name="aspectRation">The aspect ratio</param>
        /// <param name="height">The desired height</param>
        /// <returns>The width for the given aspect ratio</returns>
        private static int CalculateWidth(CameoAspectRatioEnum aspectRation, int height)
        {
            // Any value other than SixteenByNine is treated as 4:3. Results are truncated to whole
            // pixels: a height of 144 gives 256 for 16:9 and 192 for 4:3.
            if (aspectRation == CameoAspectRatioEnum.SixteenByNine)
            {
                return (int) ((height/9.0)*16.0);
            }
            else
            {
                return (int) ((height/3.0)*4.0);
            }
        }
        /// <summary>
        /// Moves the form's top-left corner so the whole form lies within the working area of the
        /// screen containing the point. The right edge is checked before the left, and the bottom
        /// before the top, so a form larger than the working area ends up aligned to the left or
        /// top edge. Example: with a working area at x 0 and width 1920, a point at x 1800 and a
        /// form width of 258 give 1800 + 258 &gt; 1920, so x becomes 1662.
        /// </summary>
        private static Point CheckPosition(Point position, Size toolTipSize)
        {
            int posX = position.X;
            int posY = position.Y;

            var screen = Screen.FromPoint(position);

            // is the card partially off the screen
            // just check the right and then the left
            if (posX + toolTipSize.Width > screen.WorkingArea.Location.X + screen.WorkingArea.Size.Width)
            {
                posX = screen.WorkingArea.Location.X + screen.WorkingArea.Size.Width - toolTipSize.Width;
            }

            if (posX < screen.WorkingArea.Location.X)
            {
                posX = screen.WorkingArea.Location.X;
            }

            // is the card partially off the screen
            // just check the bottom and then the top
            if (posY + toolTipSize.Height > screen.WorkingArea.Location.Y + screen.WorkingArea.Size.Height)
            {
                posY = screen.WorkingArea.Location.Y + screen.WorkingArea.Size.Height - toolTipSize.Height;
            }

            if (posY < screen.WorkingArea.Location.Y)
            {
                posY = screen.WorkingArea.Location.Y;
            }

            return new Point(posX, posY);
        }
    }
}
