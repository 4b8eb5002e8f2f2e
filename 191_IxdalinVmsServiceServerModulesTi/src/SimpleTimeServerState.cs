/*
 * Lifecycle states of a time server, each with an explicit integer value.
 */
namespace Ixdalin.Vms.Service.Server.Modules.TimeService
{
    enum SimpleTimeServerState
    {
        Stopped = 0,
        Running = 1,
        Stopping = 2
    }
}
