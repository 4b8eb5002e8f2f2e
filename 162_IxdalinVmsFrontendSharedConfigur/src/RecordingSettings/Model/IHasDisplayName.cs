namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model
{
    /// <summary>
    /// A recording settings value shown by its display name (the config client's grids sort by it: 120's
    /// DisplayNameComparer).
    /// </summary>
    public interface IHasDisplayName
    {
        string DisplayName { get; }
    }
}
