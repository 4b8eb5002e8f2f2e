/*
 * Base for commands that act on an existing server proxy; the descriptor given to the base class
 * is taken from that proxy.
 */
namespace Ixdalin.Vms.Core.DibosManager.Commands
{
	internal abstract class DibosConnectionMaintenanceCmdBase : DibosCmdBase
	{
		protected DibosServerProxyBase dibosProxy;

		public DibosConnectionMaintenanceCmdBase( DibosServerManagerImpl dibosServerManager, DibosServerProxyBase dibosProxy )
			: base( dibosServerManager, dibosProxy.Descriptor )
		{
			this.dibosProxy = dibosProxy;
		}
	}
}
