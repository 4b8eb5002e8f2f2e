namespace Ixdalin.Vms.Client.Services.AlarmServiceImp
{
    using Ixdalin.IoCServiceProvider;
    using Ixdalin.Vms.Client.Services.AlarmService;

    /// <summary>
    /// Default implementation of alarm service provider.
    /// </summary>
    internal class AlarmServiceProvider : IAlarmServiceProvider
    {
        IAlarmService alarmService;

        /// <summary>
        /// Resolves the service lazily on first read and caches it; a null result is retried on the
        /// next read.
        /// </summary>
        IAlarmService IAlarmServiceProvider.AlarmService
        {
            get
            {
                if (this.alarmService == null)
                    this.alarmService = ServiceProvider.GetObject<IAlarmService>();
                return this.alarmService;
            }
        }
    }
}
