/*
 * Exposes one IAlarmService instance through a read-only property.
 */
using Ixdalin.Vms.Client.Services.AlarmService;

namespace Ixdalin.Vms.Client.Services.AlarmServiceImp
{
    interface IAlarmServiceProvider
    {
        IAlarmService AlarmService { get; }
    }
}
