/*
 * Wraps an AxCameo control, passed in as a plain object, in a new digital zoom implementation
 * after an argument check on its null state and type.
 */
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.VideoSDK.AxCameoLib;
using Ixdalin.Vms.Client.OpClient.Ptz.DigitalZoomService;

namespace Ixdalin.Vms.Client.OpClient.VideoApi.DigitalZoom
{
    internal class VideoApiDigitalZoomFactory : IDigitalZoomFactory
    {
        IDigitalZoom IDigitalZoomFactory.Create(object targetControl)
        {
            ArgumentGuard.VerifyNullAndType(targetControl, "target control", typeof(AxCameo));
            return new VideoApiDigitalZoomImpl((AxCameo) targetControl);
        }
    }
}
