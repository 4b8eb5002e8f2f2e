/*
 * Defines one operation that runs a single simulated Event task.
 */
using Ixdalin.Vms.Shared.WebServices.Contracts.EventSimulator;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.EventSimulatorService.Executor
{
    public interface IEventExecutor
    {
        void Execute(Event eventTask);
    }
}
