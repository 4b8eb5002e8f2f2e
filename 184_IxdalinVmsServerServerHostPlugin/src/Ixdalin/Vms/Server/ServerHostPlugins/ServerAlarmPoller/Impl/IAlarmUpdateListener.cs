using Ixdalin.Vms.Shared.Alarms.AlarmInterfaces;

namespace Ixdalin.Vms.Server.ServerHostPlugins.ServerAlarmPoller.Impl
{
    /// <summary>
    /// Allows to receive alarm list updates
    /// </summary>
    public interface IAlarmUpdateListener
    {
        /// <summary>
        /// notification for new alarm
        /// </summary>
        /// <param name="alarm">new alarm object.</param>
        void AddAlarm(IAlarm alarm);
    }
}
