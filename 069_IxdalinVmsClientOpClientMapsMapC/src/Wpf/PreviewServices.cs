using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.UserOptions;
using Ixdalin.Vms.Shared.UserService;

namespace Ixdalin.Vms.Client.OpClient.Maps.MapCameoContent.Wpf
{
    /// <summary>
    /// What a map needs for the live preview of a camera: the live content, the displayable of the camera, the user's
    /// live permission and the aspect ratio of the monitor's panes.
    /// </summary>
    public class PreviewServices
    {
        public PreviewServices(ICameoContentFactory liveCameoContentFactory, ICameoDisplayableProxyFactory cameoDisplayableProxyFactory,
            IUserPermissions userPermissions, IAspectRatioUserOption aspectRatioUserOption)
        {
            LiveCameoContentFactory = liveCameoContentFactory;
            CameoDisplayableProxyFactory = cameoDisplayableProxyFactory;
            UserPermissions = userPermissions;
            AspectRatioUserOption = aspectRatioUserOption;
        }

        public ICameoContentFactory LiveCameoContentFactory { get; }

        public ICameoDisplayableProxyFactory CameoDisplayableProxyFactory { get; }

        public IUserPermissions UserPermissions { get; }

        public IAspectRatioUserOption AspectRatioUserOption { get; }
    }
}
