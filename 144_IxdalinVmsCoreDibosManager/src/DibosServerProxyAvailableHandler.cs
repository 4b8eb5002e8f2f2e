namespace Ixdalin.Vms.Core.DibosManager
{
	/// <summary>
	/// Type of the event being raised when a handle is available.
	/// </summary>
	public delegate void DibosServerProxyAvailableHandler( DibosDescriptor desc, int ticketID, DibosServerProxyBase proxy );
}
