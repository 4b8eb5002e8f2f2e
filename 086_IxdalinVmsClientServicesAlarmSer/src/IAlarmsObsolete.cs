/*
 * Exposes the AlarmsObsolete event, whose handlers receive a server Guid.
 */
namespace Ixdalin.Vms.Client.Services.AlarmServiceImp
{
    internal interface IAlarmsObsolete
    {
        event AlarmsObsoleteHandler AlarmsObsolete;
    }
}
