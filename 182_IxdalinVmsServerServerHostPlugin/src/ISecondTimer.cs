/*
 * Timer abstraction that exposes only a System.Timers Elapsed event.
 */
using System.Timers;

namespace Ixdalin.Vms.Server.ServerHostPlugins.AlarmService.Impl
{
    internal interface ISecondTimer
    {
        event ElapsedEventHandler Elapsed;
    }
}
