/*
 * Decides whether a cameo displayable is an analog monitor group and builds the matching content
 * for it. WorksWith and CreateContent both test for an AnalogMonitorGroupDataObject in the
 * displayable. CreateContent then checks the connection state of that object's server and whether
 * a decoder management client is available there. A full AmgCameoContent is built only for a
 * Connected or OfflineMode server with an available client, and it receives every dependency held
 * here; in other cases a message cameo shows a text instead. Streams carry no data: CreateStream
 * returns an empty stream, and ConnectStream does nothing.
 */
using System;
using Ixdalin.HostApplication.Api.Application;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Support;
using Ixdalin.Vms.Client.OpClient.Infrastructure.ContextMenu;
using Ixdalin.Vms.Client.OpClient.UserOptions;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Frontend.OpClient.Wcf;
using Ixdalin.Vms.Frontend.OpClient.Wcf.DecoderManagement;
using Ixdalin.Vms.Frontend.Shared.BvipSnapshotProvider.CameraImageProvider;
using Ixdalin.Vms.Shared.AnalogMonitor.Services;
using ObjectRepository.Packages.Core;
using static Ixdalin.Vms.Frontend.OpClient.Communication.ServerConnectionState;

using AmgStrings = Ixdalin.Vms.Frontend.OpClient.UiStrings.Amg;

namespace Ixdalin.Vms.OpClient.Amg
{
    public class AmgCameoContentService : CameoContentServiceBase
    {
        private readonly DragDropDataContainer dragDropDataContainer;
        private readonly IContextMenuDisplayer contextMenuDisplayer;

        private readonly ICentralServerManager centralServerManager;
        private readonly IMultisiteStatusProvider multisiteStatusProvider;
        private readonly IUserOptions userOptions;
        private readonly IMonitorGroupCameraProvider monitorGroupCameraProvider;
        private readonly ICameraImageProvider cameraImageProvider;

        public AmgCameoContentService(DragDropDataContainer dragDropDataContainer,
            IContextMenuDisplayer contextMenuDisplayer,
            ICentralServerManager centralServerManager, 
            IMultisiteStatusProvider multisiteStatusProvider,
            IUserOptions userOptions,
            IMonitorGroupCameraProvider monitorGroupCameraProvider,
            ICameraImageProvider cameraImageProvider)
        {
            this.dragDropDataContainer = dragDropDataContainer;
            this.contextMenuDisplayer = contextMenuDisplayer;

            this.multisiteStatusProvider = multisiteStatusProvider;
            this.centralServerManager = centralServerManager;
            this.userOptions = userOptions;
            this.monitorGroupCameraProvider = monitorGroupCameraProvider;
            this.cameraImageProvider = cameraImageProvider;
        }

        /// <summary>
        /// A displayable qualifies exactly when it yields a monitor group object; CreateContent and
        /// CreateStream throw for any displayable that fails this test.
        /// </summary>
        public override bool WorksWith(ICameoDisplayable displayable) =>
            displayable.Extract<AnalogMonitorGroupDataObject>() != null;

        public override ICameoContent CreateContent(ICameoDisplayable displayable)
        {
            // Throws ArgumentException when the displayable holds no monitor group, which is the
            // case WorksWith rejects.
            AnalogMonitorGroupDataObject cameo =
                displayable.Extract<AnalogMonitorGroupDataObject>() ?? throw new ArgumentException(
                    $"{nameof(displayable)} must be of type {nameof(AnalogMonitorGroupDataObject)}",
                    nameof(displayable));

            Guid serverId = cameo.ServerId;

            // Connected and OfflineMode share one branch; any other state returns a message cameo
            // with the not-available-while-offline text.
            switch (centralServerManager.GetServerConnectionState(serverId))
            {
                case Connected:
                case OfflineMode:
                    // When the server has no available decoder management client, a
                    // compatibility-mode message takes the place of the monitor group view.
                    return centralServerManager.TryGetSingleClient<IDecoderManagementClient>(serverId).IsAvailable
                        ? new AmgCameoContent(cameo.DisplayName, Resources.CB_MonitorGroup, displayable,
                            dragDropDataContainer, contextMenuDisplayer, centralServerManager, multisiteStatusProvider, userOptions, monitorGroupCameraProvider, cameraImageProvider)
                        : new MessageCameoContent(AmgStrings.MgNotAvailableCompatibilityMode, displayable);

                default:
                    return new MessageCameoContent(AmgStrings.AmgNotAvailableWhileOfflineMode, displayable);
            }
        }

        public override ICameoContentStream CreateStream(ICameoDisplayable displayable)
        {
            // Checks the displayable in the same way as CreateContent but discards the extracted
            // object.
            _ = displayable.Extract<AnalogMonitorGroupDataObject>() ?? throw new ArgumentException(
                $"{nameof(displayable)} must be of type {nameof(AnalogMonitorGroupDataObject)}",
                nameof(displayable));

            return new AmgCameoContentStream();
        }

        /// <summary>
        /// Left empty because the stream type holds no state to connect.
        /// </summary>
        public override void ConnectStream(ICameoContent content, ICameoContentStream stream)
        {
        }

        /// <summary>
        /// Empty stream type returned by CreateStream.
        /// </summary>
        private class AmgCameoContentStream : ICameoContentStream
        {
        }
    }
}
