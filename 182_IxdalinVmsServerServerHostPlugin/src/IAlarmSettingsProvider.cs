namespace Ixdalin.Vms.Server.ServerHostPlugins.AlarmService.Impl
{
    /// <summary>
    /// Gives the alarm service the descriptions of the configured alarm settings (the WCF alarm
    /// service's cache is one).
    /// </summary>
    public interface IAlarmSettingsProvider
    {
    }
}
