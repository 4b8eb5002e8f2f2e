/*
 * Declares the callback type for the AlarmsObsolete event, carrying only a server Guid.
 */
using System;

namespace Ixdalin.Vms.Client.Services.AlarmServiceImp
{
    internal delegate void AlarmsObsoleteHandler(Guid serverId);
}
