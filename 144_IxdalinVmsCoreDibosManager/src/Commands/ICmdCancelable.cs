/*
 * Executor command that also exposes a timeout and a cancel returning a CancelState.
 */
using Ixdalin.Vms.Core.CommandExecutor;

namespace Ixdalin.Vms.Core.DibosManager.Commands
{
	internal interface ICmdCancelable : ICmd
	{
		int TimeoutMS { get; }
		CancelState Cancel();
	}
}
