using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Shared.UserService;
using ObjectRepository;
using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Client.OpClient.UserOptions.Imp
{
    /// <summary>
    /// The aspect ratio of a monitor's image panes, as the monitor setup of the logged-on user's group (on the main
    /// server) holds it for monitors 1 to 4 (the user group pages of the configuration client set it). A monitor the
    /// setup has no ratio for (0: a pane on no monitor) gets the 16:9 a monitor setup starts with.
    /// </summary>
    public class AspectRatioUserOption : IAspectRatioUserOption, ICameoRatioProvider
    {
        private readonly IUserPermissions userPermissions;
        private readonly ICentralServerManager centralServerManager;

        public AspectRatioUserOption(IUserPermissions userPermissions, ICentralServerManager centralServerManager)
        {
            this.userPermissions = userPermissions;
            this.centralServerManager = centralServerManager;
        }

        public CameoAspectRatioEnum GetCameoAspectRatio(int monitorNumber) => GetRatio(monitorNumber);

        public CameoAspectRatioEnum GetRatio(int monitorNr)
        {
            var monitorSetup = (MonitorSetupDataObject)centralServerManager.MainServer.GetClient<IObjectBroker>().GetObjectById(
                userPermissions.MonitorSetupId, centralServerManager.MainServerId);
            switch (monitorNr)
            {
                case 1:
                    return ToCameoAspectRatio(monitorSetup.Monitor1AspectRatio);
                case 2:
                    return ToCameoAspectRatio(monitorSetup.Monitor2AspectRatio);
                case 3:
                    return ToCameoAspectRatio(monitorSetup.Monitor3AspectRatio);
                case 4:
                    return ToCameoAspectRatio(monitorSetup.Monitor4AspectRatio);
                default:
                    return CameoAspectRatioEnum.SixteenByNine;
            }
        }

        private static CameoAspectRatioEnum ToCameoAspectRatio(ImagePaneAspectRatioEnum aspectRatio)
        {
            return aspectRatio == ImagePaneAspectRatioEnum.FourByThree ? CameoAspectRatioEnum.FourByThree : CameoAspectRatioEnum.SixteenByNine;
        }
    }
}
