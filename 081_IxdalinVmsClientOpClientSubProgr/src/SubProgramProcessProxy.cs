using System;

namespace Ixdalin.Vms.Client.OpClient.SubPrograms.Imp
{
    /// <summary>
    /// The proxy SubProgramsLaunchService hands out for a launched process: it reports the main window's embedding
    /// and the exit to the service, and closes the process when disposed.
    /// </summary>
    internal sealed class SubProgramProcessProxy : ISubProgramProcessProxy
    {
        private readonly SubProgramsLaunchService service;

        public SubProgramProcessProxy(SubProgramsLaunchService service, string configDataDisplayName, long localProcessId, int processId)
        {
            this.service = service;
            ConfigDataDisplayName = configDataDisplayName;
            LocalProcessId = localProcessId;
            ProcessId = processId;
        }

        public string ConfigDataDisplayName { get; }

        public long LocalProcessId { get; }

        public int ProcessId { get; }

        public void NotfiySubProgramProcessHasExited()
        {
            service.NotfiySubProgramProcessHasExited(this);
        }

        public void NotifyMainWindowIsEmbedded(IntPtr mainWindowHandle, IMainWindowStateMemento mainWindowStateMemento)
        {
            service.NotifyMainWindowIsEmbedded(this, mainWindowHandle, mainWindowStateMemento);
        }

        public void NotifyMainWindowIsReleased(IntPtr mainWindowHandle)
        {
            service.NotifyMainWindowIsReleased(this, mainWindowHandle);
        }

        public void Dispose()
        {
            service.CloseLaunchedProcess(this);
        }
    }

    /// <summary>The pipe service of a video analytics configuration; it keeps what it was started for.</summary>
    internal sealed class PipeService : IPipeService
    {
        public PipeService(Ixdalin.Cctv.DeviceApi.IVideoAnalyticsConfiguration videoAnalyticsConfiguration, ISubProgramsLaunchService subProgramsLaunchService)
        {
            VideoAnalyticsConfiguration = videoAnalyticsConfiguration;
            SubProgramsLaunchService = subProgramsLaunchService;
        }

        public Ixdalin.Cctv.DeviceApi.IVideoAnalyticsConfiguration VideoAnalyticsConfiguration { get; }

        public ISubProgramsLaunchService SubProgramsLaunchService { get; }
    }
}
