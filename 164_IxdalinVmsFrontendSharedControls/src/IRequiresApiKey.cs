/*
 * Marks a type as carrying a readable and writable API key.
 */
namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl
{
    public interface IRequiresApiKey
    {
        string ApiKey { get; set; }
    }
}
