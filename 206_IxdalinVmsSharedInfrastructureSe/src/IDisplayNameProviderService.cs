namespace Ixdalin.Vms.Shared.Infrastructure.Services
{
    /// <summary>The name under which an object is shown to users.</summary>
    public interface IDisplayNameProviderService
    {
        string GetDisplayName(object forObject);
    }

    /// <summary>The single-site display name: the object's own display name.</summary>
    public class DisplayNameProviderService : IDisplayNameProviderService
    {
        public string GetDisplayName(object forObject)
        {
            return (forObject as INamedObject)?.DisplayName ?? string.Empty;
        }
    }
}
