/*
 * Callback type with no parameters and no return value.
 */
namespace Ixdalin.Vms.Core.DibosManager
{
	public delegate void LiveImage2EventsHandler();
}
