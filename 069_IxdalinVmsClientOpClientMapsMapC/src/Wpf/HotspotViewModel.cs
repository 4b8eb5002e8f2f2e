/*
 * Holds one camera hotspot of a map: the displayable the pane opens, its geo location and
 * altitude, and the direction, angle and length of its view, all fixed at construction. Only
 * IsVisible changes, and it raises property change through SetProperty so bound views update.
 */
using Ixdalin.Frontend.Framework.Common;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
using Ixdalin.Vms.Frontend.Shared.Controls.MapControl;
using Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Clustering;
using Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Levels;

namespace Ixdalin.Vms.Client.OpClient.Maps.MapCameoContent.Wpf
{
    /// <summary>
    /// A camera placed on the map (its geo information): the pane shows the displayable when the hotspot is double clicked.
    /// </summary>
    public class HotspotViewModel : BindableBase, IHotspotViewModel, IGeoLocatedItem, ILeveledItem
    {
        /// <summary>
        /// Starts true, so a new hotspot is shown until something sets it false.
        /// </summary>
        private bool isVisible = true;

        public HotspotViewModel(ICameoDisplayable displayable, GeoLocation location, double altitude, double azimuth, double viewAngle, double viewLength)
        {
            Displayable = displayable;
            Location = location;
            Altitude = altitude;
            Azimuth = azimuth;
            ViewAngle = viewAngle;
            ViewLength = viewLength;
        }

        public ICameoDisplayable Displayable { get; }

        /// <summary>
        /// Read through the displayable each time, so it follows that displayable's DisplayName.
        /// </summary>
        public string Name => Displayable.DisplayName;

        public GeoLocation Location { get; }

        public double Altitude { get; }

        public double Azimuth { get; }

        public double ViewAngle { get; }

        public double ViewLength { get; }

        public bool IsVisible
        {
            get => isVisible;
            set => SetProperty(ref isVisible, value);
        }
    }
}
