/*
 * Creates a new PipeService from the given video analytics configuration and launch service on
 * each call, keeping no reference to it.
 */
using Ixdalin.Cctv.DeviceApi;

namespace Ixdalin.Vms.Client.OpClient.SubPrograms.Imp
{
    internal class PipeServiceProvider : IPipeServiceProvider
    {
        public IPipeService StartProgramAndPipe(IVideoAnalyticsConfiguration videoAnalyticsConfiguration,
            ISubProgramsLaunchService subProgramsLaunchService)
        {
            return new PipeService(videoAnalyticsConfiguration, subProgramsLaunchService);
        }
    }
}
