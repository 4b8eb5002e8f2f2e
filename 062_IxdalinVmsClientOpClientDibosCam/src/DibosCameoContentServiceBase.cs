using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Support;

namespace Ixdalin.Vms.Client.OpClient.Dibos.CameoContent
{
    /// <summary>
    /// Base of the DIBOS live and playback content services: they work with displayables that hold a DIBOS camera.
    /// </summary>
    internal abstract class DibosCameoContentServiceBase : CameoContentServiceBase
    {
        public override bool WorksWith(ICameoDisplayable displayable)
        {
            return displayable.Extract<IDibosCamera>() != null;
        }
    }
}
