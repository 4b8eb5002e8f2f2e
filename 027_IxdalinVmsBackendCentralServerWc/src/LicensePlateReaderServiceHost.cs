/*
 * Holds the camera controller in a static property at host construction, so that service instances
 * can fetch it later; a host must exist before any service instance is built.
 */
using Ixdalin.Vms.Backend.Shared.WebServiceFramework;
using Ixdalin.Vms.Server.Lpr.LprWrapper.Contracts.Services;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.LicensePlateReaderService
{
    internal class LicensePlateReaderServiceHost : StartAwareServiceHostMgr<LicensePlateReaderServiceImpl>
    {
        /// <summary>
        /// Static and shared by all service instances; a later host replaces the controller they
        /// see.
        /// </summary>
        public static ITattileCameraController TattileCameraController
        {
            get;
            private set;
        }

        public LicensePlateReaderServiceHost( ITattileCameraController tattileCameraController )
        {
            TattileCameraController = tattileCameraController;
        }
    }
}
