/*
 * Builds the right-click menu for a cameo in a camera pane and carries out the chosen commands on
 * it. Menu first decides whether a menu applies at all and remembers the cameo in LastCameo. It
 * then adds window items (minimize, close), playback metadata-area items and stream and
 * transcoding items from MenuStreamingOptionsHelper, and finally merges in a device-type menu for
 * the camera. The item handlers receive no cameo, so they act on LastCameo and refer to the cameo
 * of the most recent Menu call. In WinForms, lower MergeOrder values sort earlier when menus are
 * merged, so the window items (-3) come ahead of the metadata items (-2).
 */
using System;
using System.Windows.Forms;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.DeviceTypeContextMenuMgr;
using Ixdalin.Vms.Client.OpClient.Infrastructure.ContextMenu;
using Ixdalin.Vms.Client.OpClient.UserOptions;
using Ixdalin.Vms.Client.Shared.StreamVisualization;
using Ixdalin.Vms.Client.Shared.StreamVisualization.Panoramic;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Shared.UserService;
using OpClient = Ixdalin.Vms.Client.OpClient;

namespace Ixdalin.Vms.Client.OpClient.CameoSystem.Controllers
{
    /// <summary>
    /// Provides the context menu on cameos in the camera panes.
    /// </summary>
    internal class CameoContextMenuProvider : IContextMenuProvider
    {
        private readonly IDeviceTypeMenuProviderMgr deviceTypeMenuProviderMgr;
        private readonly IUserPermissions userPermissions;
        /// <summary>
        /// Built once from the camera options and device configuration; the class keeps no other
        /// reference to those two services.
        /// </summary>
        private readonly MenuStreamingOptionsHelper menuStreamingOptionsHelper;
        private readonly IWorkstationProfileProvider workstationProfileProvider;
        private readonly IRoutedAccessInfoProvider routedAccessInfoProvider;

        public CameoContextMenuProvider(IUserPermissions userPermissions, ICameraOptions cameraOptions, IDeviceConfigurationService deviceConfigurationService, IWorkstationProfileProvider workstationProfileProvider, IRoutedAccessInfoProvider routedAccessInfoProvider, IDeviceTypeMenuProviderMgr deviceTypeMenuProviderMgr)
        {
            this.userPermissions = userPermissions;
            menuStreamingOptionsHelper = new MenuStreamingOptionsHelper(cameraOptions, deviceConfigurationService);
            this.workstationProfileProvider = workstationProfileProvider;
            this.routedAccessInfoProvider = routedAccessInfoProvider;
            this.deviceTypeMenuProviderMgr = deviceTypeMenuProviderMgr;
        }

        /// <summary>
        /// The cameo the latest menu was built for. It is set only in Menu, once a menu will be
        /// returned, and cleared only by minimize; most handlers return early when it is null.
        /// </summary>
        private ICameo LastCameo { get; set; }

        /// <summary>
        /// Returns null (no menu) when the context or its control is not a cameo, when the cameo
        /// shows default content, or when the clicked point, converted to cameo client coordinates,
        /// falls on an object inside the content.
        /// </summary>
        public Menu Menu(IContext context)
        {
            var cameo = context?.Control as ICameo;
            if (cameo == null || cameo.Content is IDefaultCameoContent)
            {
                return null;
            }

            if (cameo.Content is ICameoContentContainingObjects objectsContainer)
            {
                InstanceId objectAtPosition;
                if (objectsContainer.TryGetObjectAtPosition(cameo.GetPointToClient(context.Point), out objectAtPosition))
                {
                    return null;
                }
            }

            // Stored before the items are created so that every handler bound below acts on this
            // cameo.
            LastCameo = cameo;

            var menu = new ContextMenu();

            if (LastCameo.Maximized)
            {
                var action = new MenuItem(Resources.IDS_MINIMIZE_CAMEO_CONTEXTMENU, OnMenuMinimizeCameo);
                action.MergeOrder = -3;
                menu.MenuItems.Add(action);
            }

            // Close is offered only when the close tool is both visible and not disabled.
            if (LastCameo.CloseTool.IsVisible && LastCameo.CloseTool.State != CameoToolState.Disabled)
            {
                menu.MenuItems.Add(GetCloseMenuItem());
            }

            TryAddShowMetadataMenuItem(cameo, menu);

            // The camera lookup also receives whether the displayed object is reached over SSH.
            // When no camera comes back, the menu holds only the window and metadata items.
            var camera = CameraHelper.GetCamera(cameo.Content.CameoDisplayable.Extract<ICamera>(), workstationProfileProvider, routedAccessInfoProvider.IsConnectedViaSsh(cameo.Content.CameoDisplayable.InstanceId));
            if (camera != null)
            {
                var toggleStreamTranscodingMode = cameo.Displayable.TranscodedEnabled;

                // Playback content gets only the transcoding toggle. Live content gets stream
                // selection and enable-transcoding callbacks plus the currently selected live
                // stream number.
                if (LastCameo.Content is IPlaybackVideoCameoContent)
                {
                    menuStreamingOptionsHelper.FillMenuForPlayBack(camera, ref menu, ToggleStreamTranscodingMode, Resources.ShowStreamSubmenu, cameo.Displayable, toggleStreamTranscodingMode);
                }
                else
                {
                    menuStreamingOptionsHelper.FillMenuForLiveStream(camera, ref menu, SelectLiveStream, EnableStreamTranscoding, Resources.ShowStreamSubmenu, cameo.Displayable, toggleStreamTranscodingMode, cameo.Displayable.LiveStreamNumber);
                }

                // Device-type items are merged only when a current provider exists and returns at
                // least one item; otherwise the menu stays as built.
                var deviceTypeMenu = deviceTypeMenuProviderMgr.CurrentMenuProvider?.Menu(camera);
                if (deviceTypeMenu?.MenuItems.Count > 0)
                {
                    menu.MergeMenu(deviceTypeMenu);
                    CopyTags(menu, deviceTypeMenu);
                }
            }

            return menu;
        }

        /// <summary>
        /// Copies each top-level source item's Tag onto the first target item whose Text matches
        /// ordinally, which is case-sensitive. For example, source "A" and "B" against target "A",
        /// "A", "C" sets only the first "A" and leaves "B" unmatched. Submenus are not visited.
        /// </summary>
        private static void CopyTags(Menu targetMenu, Menu sourceMenu)
        {
            foreach (MenuItem sourceMenuItem in sourceMenu.MenuItems)
            {
                foreach (MenuItem targetMenuItem in targetMenu.MenuItems)
                {
                    if (string.CompareOrdinal(sourceMenuItem.Text, targetMenuItem.Text) == 0)
                    {
                        targetMenuItem.Tag = sourceMenuItem.Tag;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Forces transcoding on, then assigns Displayable to itself so the cameo's Displayable
        /// setter runs again with the changed object.
        /// </summary>
        private void EnableStreamTranscoding(ICamera camera)
        {
            if (LastCameo == null)
            {
                return;
            }

            LastCameo.Displayable.TranscodedEnabled = true;
            LastCameo.Displayable = LastCameo.Displayable;
        }

        /// <summary>
        /// Flips the flag (false becomes true, true becomes false), then reapplies Displayable the
        /// same way as EnableStreamTranscoding.
        /// </summary>
        private void ToggleStreamTranscodingMode(ICamera camera)
        {
            if (LastCameo == null)
            {
                return;
            }

            LastCameo.Displayable.TranscodedEnabled = !LastCameo.Displayable.TranscodedEnabled;
            LastCameo.Displayable = LastCameo.Displayable;
        }

        /// <summary>
        /// Choosing a stream turns transcoding off before the stream number is set.
        /// </summary>
        private void SelectLiveStream(ICamera camera, StreamSelector streamSelector)
        {
            if (LastCameo == null)
            {
                return;
            }

            LastCameo.Displayable.TranscodedEnabled = false;
            LastCameo.Displayable.LiveStreamNumber = streamSelector;

            // The view state and panoramic view state are cloned before Displayable is reassigned
            // and written back after it. The cameo therefore ends with the states it had before
            // the switch, whatever the setter does to them. A null state stays null.
            CameoViewState cameoViewState = null;

            if (LastCameo.ViewState != null)
            {
                cameoViewState = LastCameo.ViewState.Clone();
            }

            PanoramicCameraViewState panoramicCameraViewState = null;

            if (LastCameo.PanoramicCameraViewState != null)
            {
                panoramicCameraViewState = LastCameo.PanoramicCameraViewState.Clone();
            }

            LastCameo.Displayable = LastCameo.Displayable;
            LastCameo.ViewState = cameoViewState;
            LastCameo.PanoramicCameraViewState = panoramicCameraViewState;
        }

        /// <summary>
        /// Adds a pair of metadata-area items only for playback content whose additional-data tool
        /// is visible and whose camera grants the user metadata permission. Any other cameo gets
        /// neither item.
        /// </summary>
        private void TryAddShowMetadataMenuItem(ICameo cameo, Menu menu)
        {
            var playbackVideoCameoContent = cameo.Content as IPlaybackVideoCameoContent;
            if (playbackVideoCameoContent == null || !cameo.AdditionalDataTool.IsVisible || !userPermissions.MetaData(playbackVideoCameoContent.GetDisplayable().ExtractCameraData()))
            {
                return;
            }

            MenuItem rightSideShow;
            MenuItem belowShow;
            // Each state offers the areas not currently shown. With none shown, both "show" items
            // appear. With one area shown, the first item hides it and the second moves it to the
            // other side. Any other value throws.
            switch (playbackVideoCameoContent.AdditionalDataAreaVisibility)
            {
                case AreaVisibility.None:
                    rightSideShow = new MenuItem(Resources.ShowAdditionalDataRight, OnShowMetadataRightSide);
                    belowShow = new MenuItem(Resources.ShowAdditionalDataBottom, OnShowMetadataBottom);
                    break;
                case AreaVisibility.RightSide:
                    rightSideShow = new MenuItem(Resources.HideAdditionalData, OnHideMetadata);
                    belowShow = new MenuItem(Resources.ShowAdditionalDataBottom, OnShowMetadataBottom);
                    break;
                case AreaVisibility.Below:
                    rightSideShow = new MenuItem(Resources.HideAdditionalData, OnHideMetadata);
                    belowShow = new MenuItem(Resources.ShowAdditionalDataRight, OnShowMetadataRightSide);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(cameo), "The value of playbackVideoCameoContent.AdditionalDataAreaVisibility is not supported.");
            }

            menu.MenuItems.Add(rightSideShow);
            rightSideShow.MergeOrder = -2;
            menu.MenuItems.Add(belowShow);
            belowShow.MergeOrder = -2;
        }

        private void OnHideMetadata(object sender, EventArgs e)
        {
            ShowMetadata(AreaVisibility.None);
        }

        private void OnShowMetadataBottom(object sender, EventArgs e)
        {
            ShowMetadata(AreaVisibility.Below);
        }

        private void OnShowMetadataRightSide(object sender, EventArgs e)
        {
            ShowMetadata(AreaVisibility.RightSide);
        }

        /// <summary>
        /// Acts on LastCameo rather than the sender. If that cameo's content is no longer playback
        /// video, the choice is ignored.
        /// </summary>
        private void ShowMetadata(AreaVisibility visibility)
        {
            var playbackVideoCameoContent = LastCameo.Content as IPlaybackVideoCameoContent;
            if (playbackVideoCameoContent != null)
            {
                playbackVideoCameoContent.AdditionalDataAreaVisibility = visibility;
            }
        }

        private MenuItem GetCloseMenuItem()
        {
            var menuItemClose = new MenuItem(Resources.IDS_CLOSE_CAMEO_CONTEXTMENU, OnMenuCloseCameo);
            menuItemClose.MergeOrder = -3;
            return menuItemClose;
        }

        private void OnMenuMinimizeCameo(object sender, EventArgs e)
        {
            if (LastCameo == null)
            {
                return;
            }

            // LastCameo is cleared after minimizing, so the null-checking handlers do nothing
            // until Menu runs again; closing keeps it set.
            LastCameo.Maximized = false;
            LastCameo = null;
        }

        private void OnMenuCloseCameo(object sender, EventArgs e)
        {
            if (LastCameo == null)
            {
                return;
            }

            LastCameo.Close();
        }
    }
}
