namespace Ixdalin.Vms.Client.Shared.StreamVisualization
{
    using System.Linq;

    using Ixdalin.Cctv.DeviceApi;
    using Ixdalin.Vms.Shared.UserService;

    using ObjectRepository.Packages.Nvr;

    /// <summary>Finds the camera a client connects to for a camera's video.</summary>
    public static class CameraHelper
    {
        /// <summary>
        /// A camera attached to a streaming gateway is reached through the gateway's proxy camera when the client
        /// is connected to its site through SSH, or when the local workstation may use that gateway for live video
        /// (its list of gateways names it, or is empty: then all may be used); otherwise the camera itself.
        /// </summary>
        public static ICamera GetCamera(ICamera camera, IWorkstationProfileProvider workstationProfileProvider, bool connectedViaSsh)
        {
            IProxyAttachedCamera proxyAttached = camera?.ProxyAttachedCamera;
            if (proxyAttached == null)
            {
                return camera;
            }

            if (connectedViaSsh)
            {
                return proxyAttached.ProxyCamera;
            }

            var workstation = workstationProfileProvider?.LocalWorkstation;
            if (workstation == null)
            {
                return camera;
            }

            var gateways = workstation.StreamingGatewaysUsedForLiveVideo;
            var channel = proxyAttached as StreamingGatewayChannelDataObject;
            bool usable = gateways.Count == 0 || (channel != null && gateways.Contains(channel.Gateway));
            return usable ? proxyAttached.ProxyCamera : camera;
        }
    }
}
