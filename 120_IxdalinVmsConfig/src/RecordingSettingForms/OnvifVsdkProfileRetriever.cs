/*
 * Start turns the camera data into a connect request. Each outcome then ends in one
 * ProfileTokenDataAvailable event, raised through Report. Listeners tell the outcomes apart by
 * Error: it is null on success and the no-connection text otherwise. With a connector, the event
 * comes from the connector's callbacks, so it may arrive after Start returns.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Accessor;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;

namespace Ixdalin.Vms.Config.Controls
{
    /// <summary>
    /// Reads an ONVIF camera's profiles: connects to it through the Video API connector and reports the profiles, or the
    /// failed connection. No part reads ONVIF media profiles from a connected device, so a connected camera reports none.
    /// </summary>
    internal class OnvifVsdkProfileRetriever : IOnvifProfileRetriever
    {
        private readonly RecordingDataAccessor dataAccessor;
        private readonly IAsyncDeviceProxyConnector connector;
        private readonly IDeviceProxyHealthManager healthManager;

        public OnvifVsdkProfileRetriever(RecordingDataAccessor dataAccessor, IAsyncDeviceProxyConnector connector, IDeviceProxyHealthManager healthManager)
        {
            this.dataAccessor = dataAccessor;
            this.connector = connector;
            this.healthManager = healthManager;
        }

        public event EventHandler<OnvifProfileEventArg> ProfileTokenDataAvailable;

        public void Start(CameraData cameraData)
        {
            if (connector == null)
            {
                // Without a connector, the failure is reported synchronously inside Start, with
                // the same text as a failed connection.
                Report(cameraData, null, Resource.DomeSettingsDialogErrorMessageNoConnection);
                return;
            }

            var connectingData = new ConnectingData(cameraData.NetworkAddress, cameraData.Protocol, cameraData.Credentials, cameraData.DeviceTypeName, cameraData.ProgId, cameraData.StreamingProtocol);
            // The first callback reports an empty, non-null list and no error. The second reports
            // null profiles and the error text.
            connector.GetConnected(connectingData, new ConnectionFeedback(
                (s, e) => Report(cameraData, new List<OnvifProfileData>(), null),
                (s, e) => Report(cameraData, null, Resource.DomeSettingsDialogErrorMessageNoConnection)));
        }

        private void Report(CameraData camera, List<OnvifProfileData> profiles, string error)
        {
            // When nobody is subscribed, the report is dropped.
            ProfileTokenDataAvailable?.Invoke(this, new OnvifProfileEventArg(camera, profiles, error));
        }
    }
}
