/*
 * Works out how to connect to a camera that is served through a streaming gateway channel. The
 * constructor reads the channel's real and proxy cameras once and casts them to the connection
 * interfaces. ConnectionData then picks which source to use on every read.
 */
using Ixdalin.Cctv.DeviceApi;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Packages.VideoSDK;
using System;

namespace ObjectRepository.Packages.Nvr
{
    public class VsgCameraConnectionData
    {
        private readonly StreamingGatewayChannelDataObject channelDataObject;
        private readonly ICamera proxyCamera;
        private readonly CameraDataObject realCamera;
        private readonly IConnectionStringProvider connectionStringProvider;
        private readonly ISDKDevice parentSdkDevice;

        public VsgCameraConnectionData(StreamingGatewayChannelDataObject channelDataObject)
        {
            this.channelDataObject = channelDataObject;
            realCamera = this.channelDataObject.Camera;
            proxyCamera = this.channelDataObject.ProxyCamera;
            // The proxy camera must implement IConnectionStringProvider, and the real camera's
            // parent must be an ISDKDevice; otherwise construction throws.
            connectionStringProvider = (IConnectionStringProvider) proxyCamera;
            parentSdkDevice = (ISDKDevice) realCamera.Parent;
        }

        /// <summary>
        /// Cameras that are neither BVIP nor ONVIF get the proxy's connection string and ProgId
        /// with the gateway line number. Otherwise the result uses the parent SDK device's
        /// connection string and ProgId, cast to VideoSDKConnectable, with the real camera's input
        /// number. The tuple order is (connection string, ProgId, number).
        /// </summary>
        public ValueTuple<string, string, int> ConnectionData =>
            !channelDataObject.IsBvipCamera && !channelDataObject.IsOnvifCamera
                ? new ValueTuple<string, string, int>(connectionStringProvider.ConnectionString, proxyCamera.ProgId,
                    channelDataObject.GatewayLineNumber)
                : new ValueTuple<string, string, int>(((VideoSDKConnectable) parentSdkDevice).ConnectionString,
                    ((VideoSDKConnectable) parentSdkDevice).ProgId,
                    ((ICamera) realCamera).InputNumber);
    }
}
