using ObjectRepository;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Discovery
{
    /// <summary>A discovered device that makes its configuration data object (125's VcsDevice).</summary>
    public interface ICreatable
    {
        DataObject Create();
    }
}
