namespace Ixdalin.Vms.Server.ServerHostPlugins.AlarmService.Impl
{
    /// <summary>
    /// Where the alarm list is in its start/stop cycle; alarms are aggregated only when Finished.
    /// </summary>
    internal enum StartPhase
    {
        Initialized,
        Bootup,
        Finished,
        PreShutdown,
        ShutDown
    }
}
