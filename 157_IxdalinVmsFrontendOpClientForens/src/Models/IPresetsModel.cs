namespace Ixdalin.Vms.Frontend.OpClient.ForensicSearch.Models
{
    /// <summary>The search configurations the user saved.</summary>
    public interface IPresetsModel
    {
    }
}
