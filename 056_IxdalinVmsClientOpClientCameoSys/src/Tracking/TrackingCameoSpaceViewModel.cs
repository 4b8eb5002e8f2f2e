using Ixdalin.Frontend.Framework.Common;
using Ixdalin.Vms.Frontend.Shared.Controls.MapControl;

namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoSpace.Tracking
{
    /// <summary>
    /// The tracking workspace: whether its map follows the tracked camera's view (first-person view) and the location
    /// the user picked on the map.
    /// </summary>
    public class TrackingCameoSpaceViewModel : BindableBase
    {
        private bool isFirstPersonView;

        public bool IsFirstPersonView
        {
            get => isFirstPersonView;
            set => SetProperty(ref isFirstPersonView, value);
        }

        public GeoLocation SelectedGeoLocation { get; private set; }

        public void SelectedGeoLocationChanged(GeoLocation location)
        {
            SelectedGeoLocation = location;
        }
    }
}
