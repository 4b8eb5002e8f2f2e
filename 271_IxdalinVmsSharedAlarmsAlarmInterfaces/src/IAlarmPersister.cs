using Ixdalin.Vms.Server.ServerHostPlugins.AlarmService;

namespace Ixdalin.Vms.Shared.Alarms.AlarmInterfaces
{
    /// <summary>
    /// Keeps the open alarms in a file across server restarts.
    /// </summary>
    public interface IAlarmPersister
    {
        /// <summary>
        /// Starts watching the provider's alarms; reloaded alarms go into the list.
        /// </summary>
        void Init(IAlarmProvider provider, IAlarmList alarmList);

        /// <summary>
        /// Reads the saved alarms back into the alarm list.
        /// </summary>
        void Load();

        /// <summary>
        /// Writes the open alarms; false if writing failed.
        /// </summary>
        bool Save();
    }
}
