using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Shared.UserService;

namespace Ixdalin.Vms.Client.OpClient.VideoApi.Live
{
    /// <summary>
    /// Chooses the protocol a pane's live stream is fetched with: TCP through routed access or an SSH tunnel (which
    /// carry no UDP), else the protocol chosen for the pane, else the local workstation's camera default protocol.
    /// </summary>
    internal class StreamingProtocolProvider
    {
        private readonly IWorkstationProfileProvider workstationProfileProvider;

        internal StreamingProtocolProvider(IWorkstationProfileProvider workstationProfileProvider, IRoutedAccessInfoProvider routedAccessInfoProvider)
        {
            this.workstationProfileProvider = workstationProfileProvider;
        }

        internal StreamingProtocol GetStreamingProtocol(ICameoDisplayable displayable, bool isRoutedAccessOrSsh)
        {
            if (isRoutedAccessOrSsh)
            {
                return StreamingProtocol.Tcp;
            }
            if (displayable.StreamingProtocol != StreamingProtocol.Auto && displayable.StreamingProtocol != StreamingProtocol.NotSpecified)
            {
                return displayable.StreamingProtocol;
            }
            var workstation = workstationProfileProvider?.LocalWorkstation;
            return workstation != null ? workstation.CameraDefaultProtocol : StreamingProtocol.Auto;
        }
    }
}
