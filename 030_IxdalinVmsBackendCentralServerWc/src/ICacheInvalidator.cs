/*
 * Declares one call that clears cached state; the reserved-resources cache contract inherits it.
 */
namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.SharedResourcesBroker.ResourceManagement;

public interface ICacheInvalidator
{
    void InvalidateCaches();
}
