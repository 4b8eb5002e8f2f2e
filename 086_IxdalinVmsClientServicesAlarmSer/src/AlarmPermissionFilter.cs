using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;

namespace Ixdalin.Vms.Client.Services.AlarmServiceImp
{
    /// <summary>
    /// Defines a filter for alarm received from the server, with regards to the user permissions
    /// </summary>
    internal class AlarmPermissionFilter : IAlarmFilter
    {
        private readonly IOperatorClientPermissions operatorClientPermissions;

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmPermissionFilter"/> class.
        /// </summary>
        /// <param name="operatorClientPermissions">will be asked for permissions about cameras and recordings 
        /// in order to determine if an alarm shall be forwarded</param>
        internal AlarmPermissionFilter(IOperatorClientPermissions operatorClientPermissions)
        {
            this.operatorClientPermissions = operatorClientPermissions;
        }

        /// <summary>
        /// Decide, if an alarm passes the user permission rules
        /// </summary>
        bool IAlarmFilter.Keep(IAlarmItem alarm)
        {
            // An alarm is kept only if the user may access its triggering device on the server
            // that owns the alarm; the device id alone is not enough.
            return operatorClientPermissions.IsAllowed(alarm.Descriptor.TriggeringDeviceId, alarm.Id.ServerId);
        }
    }
}
