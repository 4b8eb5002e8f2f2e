namespace Ixdalin.Vms.Shared.Infrastructure.Services
{
    /// <summary>Finds a configured object by its logical number across the sites (the number carries the site's prefix).</summary>
    public interface ILogicalNumberDiscoveryService
    {
        T FindObjectByMultisiteLogicalNumer<T>(int logicalNumber) where T : class;
    }
}
