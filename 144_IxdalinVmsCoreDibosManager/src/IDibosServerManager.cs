/*
 * Manager contract: request a server proxy, getting a ticket ID and registering both callbacks;
 * release it with the same callbacks; dispose a video control proxy.
 */
namespace Ixdalin.Vms.Core.DibosManager
{
	internal interface IDibosServerManager
	{
		void RequestDibosServerProxy( DibosDescriptor desc, out int ticketID, DibosServerProxyAvailableHandler availableHandler, DibosServerProxyNotAvailableHandler notAvailableHandler );
		void ReleaseDibosServerProxy( DibosDescriptor desc, DibosServerProxyAvailableHandler availableHandler, DibosServerProxyNotAvailableHandler notAvailableHandler );
		void DisposeVideoCtrlProxy( DibosDescriptor desc, VideoCtrlProxy videoCtrl, bool diBosConnectionAvailable );
	}
}
