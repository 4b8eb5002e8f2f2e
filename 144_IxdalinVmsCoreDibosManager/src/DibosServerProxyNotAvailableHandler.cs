namespace Ixdalin.Vms.Core.DibosManager
{
	/// <summary>
	/// Type of the event being raised repeatedly while a handle has been acquired for a specific DiBOS server but isn't available yet.
	/// </summary>
	public delegate void DibosServerProxyNotAvailableHandler(DibosDescriptor desc);
}
