/*
 * Four states a connection can be in: connected, lost, pending or disconnected.
 */
namespace Ixdalin.Vms.Core.DibosManager
{
	internal enum ConnectionState
	{
		Connected,
		ConnectionLoss,
		Pending,
		Disconnected
	}
}
