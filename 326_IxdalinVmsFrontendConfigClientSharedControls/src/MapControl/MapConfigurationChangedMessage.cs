namespace Ixdalin.Vms.Frontend.ConfigClient.SharedControls.MapControl
{
    /// <summary>
    /// Published by the map options (118) when the map configuration changed; pages that show map
    /// data (090's alarm page) reload when the geo map was reset.
    /// </summary>
    public class MapConfigurationChangedMessage
    {
        public MapConfigurationChangedMessage(bool isGeoMapReset)
        {
            this.IsGeoMapReset = isGeoMapReset;
        }

        public bool IsGeoMapReset { get; private set; }
    }
}
