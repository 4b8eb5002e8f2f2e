/*
 * Command that disposes a video control proxy asynchronously, passing on whether the DiBOS
 * connection is still available.
 */
using Ixdalin.Vms.Core.DibosManager.Threading;

namespace Ixdalin.Vms.Core.DibosManager.Commands
{
	internal class DisposeCmd : DibosCmdBase
	{
		VideoCtrlProxy videoCtrl;
		bool diBosConnectionAvailable;

		public DisposeCmd( DibosServerManagerImpl dibosServerManager, DibosDescriptor desc, VideoCtrlProxy videoCtrl, bool diBosConnectionAvailable )
			: base( dibosServerManager, desc )
		{
			this.videoCtrl = videoCtrl;
			this.diBosConnectionAvailable = diBosConnectionAvailable;
		}

		public override void Execute()
		{
			// With a live connection no cancellation scope is opened, so cancellationId stays
			// unset and TimeoutMS is 0; otherwise the call can be cancelled and its timeout comes
			// from DiBosDisposeTimeoutMS.
			if(diBosConnectionAvailable) {
				videoCtrl.DisposeAsynchronously( diBosConnectionAvailable );
			}
			else {
				using( new ComCancellation( out cancellationId ) ) {
					videoCtrl.DisposeAsynchronously( diBosConnectionAvailable );
				}
			}
		}

		public override int TimeoutMS { get { return diBosConnectionAvailable ? 0 : UpdatedAppSettings.AppSettings.GetInt( "DiBosDisposeTimeoutMS", 0 ); } }
	}
}
