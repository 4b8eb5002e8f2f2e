using ObjectRepository.Packages.EventsAndAlarms;

namespace Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Events
{
    /// <summary>
    /// What the server does when a configured event happens (an event actor performs it).
    /// </summary>
    public interface IEventAction
    {
    }

    /// <summary>
    /// The action of an event setting that raises an alarm of the alarm setting AlarmSetting.
    /// </summary>
    public class AlarmAction : IEventAction
    {
        public AlarmAction(AlarmSettingItem alarmSetting)
        {
            AlarmSetting = alarmSetting;
        }

        public AlarmSettingItem AlarmSetting { get; }
    }
}
