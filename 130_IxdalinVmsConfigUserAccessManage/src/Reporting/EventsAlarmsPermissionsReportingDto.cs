/*
 * Holds one events-and-alarms row of the report: the device name, whether it is a redundant device
 * and whether it is authorized, all fixed by the constructor.
 */
namespace Ixdalin.Vms.Config.UserAccessManagement.Reporting
{
    public class EventsAlarmsPermissionsReportingDto
    {
        public string DeviceDisplayName { get; private set; }

        public bool IsRedundantDevice { get; private set; }

        public bool IsAuthorized { get; private set; }

        public EventsAlarmsPermissionsReportingDto(string deviceDisplayName, bool isRedundantDevice, bool isAuthorized)
        {
            DeviceDisplayName = deviceDisplayName;
            IsRedundantDevice = isRedundantDevice;
            IsAuthorized = isAuthorized;
        }
    }
}
