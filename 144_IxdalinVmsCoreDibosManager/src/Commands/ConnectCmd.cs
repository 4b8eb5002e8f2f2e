/*
 * Command that runs the server manager's Connect for one descriptor and ticket, with a timeout
 * read from the DiBosConnectTimeoutMS setting (default 0).
 */
using Ixdalin.Vms.Core.DibosManager.Threading;

namespace Ixdalin.Vms.Core.DibosManager.Commands
{
	internal class ConnectCmd : DibosCmdBase
	{
		int ticketID;

		public ConnectCmd( DibosServerManagerImpl dibosServerManager, DibosDescriptor desc, int ticketID )
			:base( dibosServerManager, desc )
		{
			this.ticketID = ticketID;
		}

		public override void Execute()
		{
			// The scope fills cancellationId, which the inherited Cancel passes to
			// ComCancellation.CancelCall.
			using( new ComCancellation( out cancellationId ) ) {
				dibosServerManager.Connect( desc, ticketID );
			}
		}

		public override int TimeoutMS { get { return UpdatedAppSettings.AppSettings.GetInt( "DiBosConnectTimeoutMS", 0 ); } }
	}
}
