/*
 * Shows an analog monitor group inside a cameo by hosting a WPF MGView in a Windows Forms control.
 * ReplaceView installs an empty UserControl. SetUpContent then fills it with a
 * MonitorGroupViewModel built from the server and object ids of the displayable's monitor group,
 * wires drag-and-drop swapping of cameos, and embeds the view. TearDownContent raises the closing
 * message and, unless the next content is a message cameo, disposes the control and tears down the
 * view model created during setup.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ixdalin.Frontend.Framework.Support.Wpf;
using Ixdalin.Frontend.Framework.Wpf;
using Ixdalin.Frontend.Framework.Wpf.Controls;
using Ixdalin.HostApplication.Api.Application;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Support;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoSpace;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoSpace.DragAndDrop;
using Ixdalin.Vms.Client.OpClient.Infrastructure.ContextMenu;
using Ixdalin.Vms.Client.OpClient.UserOptions;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Frontend.Shared.BvipSnapshotProvider.CameraImageProvider;
using Ixdalin.Vms.Shared.AnalogMonitor.Services;
using ObjectRepository.Packages.Core;
using UserControl = System.Windows.Forms.UserControl;

namespace Ixdalin.Vms.OpClient.Amg
{
    public class AmgCameoContent : CameoContentBase, IAmgCameoContent
    {
        private readonly IMultisiteStatusProvider multisiteStatusProvider;

        private readonly ICentralServerManager centralServerManager;
        private readonly IContextMenuDisplayer contextMenuDisplayer;

        /// <summary>
        /// Created in SetUpContent and torn down in TearDownContent, so both methods share this
        /// instance.
        /// </summary>
        private MonitorGroupViewModel mgViewModel;
        private readonly IUserOptions userOptions;
        private readonly IMonitorGroupCameraProvider monitorGroupCameraProvider;
        private readonly ICameraImageProvider cameraImageProvider;

        public AmgCameoContent(string displayName,
            Image defaultStatusImage,
            ICameoDisplayable cameoDisplayable,
            DragDropDataContainer dragDropDataContainer,
            IContextMenuDisplayer contextMenuDisplayer,
            ICentralServerManager centralServerManager,
            IMultisiteStatusProvider multisiteStatusProvider,
            IUserOptions userOptions,
            IMonitorGroupCameraProvider monitorGroupCameraProvider,
            ICameraImageProvider cameraImageProvider) : base(displayName, defaultStatusImage, cameoDisplayable)
        {
            this.contextMenuDisplayer = contextMenuDisplayer;
            this.centralServerManager = centralServerManager;
            this.multisiteStatusProvider = multisiteStatusProvider;
            this.userOptions = userOptions;
            this.monitorGroupCameraProvider = monitorGroupCameraProvider;
            this.cameraImageProvider = cameraImageProvider;
        }

        /// <summary>
        /// Replaces Control with a fresh, empty UserControl and returns it; SetUpContent adds the
        /// view only when Control is such a UserControl.
        /// </summary>
        public override Control ReplaceView(ICameoContent oldContent) => Control = new UserControl();

        protected override void SetUpContent(Control oldContent)
        {
            if (Control is UserControl myControl)
            {
                AnalogMonitorGroupDataObject monitorGroup = CameoDisplayable.Extract<AnalogMonitorGroupDataObject>();
                mgViewModel = new MonitorGroupViewModel(monitorGroup.ServerId, monitorGroup.DataObjectId, centralServerManager, userOptions,
                    monitorGroupCameraProvider, multisiteStatusProvider, cameraImageProvider);

                // The cameo id is captured once, so at drop time the drop command looks up the
                // target cameo by id instead of holding the cameo object.
                Guid cameoId = CameoService.FindCameo(this).ID;

                // A drop only acts when it carries a cameo drag format, both cameos can still be
                // found and their ids differ; then the two swap places and the dragged cameo
                // becomes selected. Other formats, null parameters and drops onto the same cameo
                // do nothing.
                mgViewModel.DropCameo = new DelegateCommand<DropItemCommandParameter>(d =>
                {
                    if (d?.Item is CameoDragAndDropFormat cameoDragAndDropFormat)
                    {
                        ICameo sourceCameo = CameoService.FindCameo(cameoDragAndDropFormat.CameoID);
                        ICameo targetCameo = CameoService.FindCameo(cameoId);

                        if (sourceCameo != null && targetCameo != null && sourceCameo.ID != targetCameo.ID)
                        {
                            CameoSpacePanel.SwapCameos(targetCameo, sourceCameo);
                            CameoService.SelectedCameo = sourceCameo;
                        }
                    }
                });

                // The WPF view binds to the view model and sits in an element host that fills the
                // whole control.
                MGView mgView = new() { DataContext = mgViewModel };
                StyleableElementHost fpElementHost = new() { Child = mgView, Dock = DockStyle.Fill };
                myControl.Controls.Add(fpElementHost);
            }

            // Runs even when Control was not a UserControl and no view was embedded.
            SetAvailable();
        }

        protected override void TearDownContent(ICameoContent newContent)
        {
            // The closing message goes out before anything is disposed.
            RaiseContentMessage(ContentMessageType.CameoClosing);

            // When the next content is a message cameo, the control and view model are left
            // untouched; for any other content both are released.
            if (!(newContent is MessageCameoContent))
            {
                Control.Dispose();

                mgViewModel.TearDown();
            }
        }

        /// <summary>
        /// Every point asks for a click, so the whole cameo surface takes mouse input.
        /// </summary>
        public override bool NeedsClick(Point p) => true;
    }
}
