namespace Ixdalin.Vms.Client.OpClient.Maps.MapCameoContent.CameoContent
{
    /// <summary>
    /// The viewport a map pane saves in its view state (as JSON): centre, width and the altitude of the level shown.
    /// </summary>
    internal class MapViewportCameoState
    {
        public double CartesianWidth { get; set; }

        public double CenterLatitude { get; set; }

        public double CenterLongitude { get; set; }

        public double Atitude { get; set; }
    }
}
