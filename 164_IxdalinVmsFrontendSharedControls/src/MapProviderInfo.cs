namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl
{
    /// <summary>
    /// A map provider (tile source) as offered for choice: its id and the name shown.
    /// </summary>
    public class MapProviderInfo
    {
        public MapProviderInfo(string id, string displayName)
        {
            Id = id;
            DisplayName = displayName;
        }

        public string Id { get; }

        public string DisplayName { get; }

        public override string ToString() => DisplayName;
    }
}
