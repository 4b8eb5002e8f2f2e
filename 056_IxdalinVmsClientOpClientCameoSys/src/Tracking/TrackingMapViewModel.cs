/*
 * Map view model for a tracking space that keeps its north-up mode in step with the parent's
 * first-person view flag. The constructor subscribes to the parent's PropertyChanged, which
 * UnhookEvents later removes.
 */
using System.ComponentModel;
using Ixdalin.Frontend.Framework.Wpf;
using Ixdalin.Vms.Client.OpClient.Maps.MapCameoContent.Wpf;
using Ixdalin.Vms.Frontend.Shared.Controls.MapControl;

namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoSpace.Tracking
{
    public class TrackingMapViewModel : MapViewModel
    {
        private bool isGoNorthActive;

        public TrackingMapViewModel(
            ITileProvider tileProvider,
            MapData mapData,
            PreviewServices previewServices,
            int monitorNumber,
            TrackingCameoSpaceViewModel trackingCameoSpaceViewModel)
            : base(tileProvider, null, mapData, previewServices, () => monitorNumber)    // don't hook in searchProvider => search is disabled for this Map
        {
            Parent = trackingCameoSpaceViewModel;
            Parent.PropertyChanged += OnParentPropertyChanged;

            // Location selections on the map go straight to the parent's handler.
            SelectGeoLocationCommand =
                new DelegateCommand<GeoLocation>(trackingCameoSpaceViewModel.SelectedGeoLocationChanged);
            IsPreviewWindowPinningEnabled = false;
        }

        public TrackingCameoSpaceViewModel Parent { get; }

        public bool IsGoNorthActive
        {
            get => isGoNorthActive;
            set
            {
                SetProperty(ref isGoNorthActive, value);
                // Only turning the mode on has side effects; turning it off just stores the value.
                if (isGoNorthActive)
                {
                    Parent.IsFirstPersonView = false;
                    // Moves to the current center and zoom with 0 as the third value, so only that
                    // value changes.
                    MapCore.MoveTo(ViewportStateTarget.CreateWithZoomLevel(MapCore.ViewportState.Center, MapCore.ViewportState.ZoomLevel, 0d));
                }
            }
        }

        /// <summary>
        /// Call this when discarding the view model; otherwise the parent's event keeps it
        /// referenced.
        /// </summary>
        public void UnhookEvents()
        {
            Parent.PropertyChanged -= OnParentPropertyChanged;
        }

        private void OnParentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(TrackingCameoSpaceViewModel.IsFirstPersonView))
            {
                // Leaving first-person view switches north-up on, and entering it switches
                // north-up off.
                IsGoNorthActive = !Parent.IsFirstPersonView;
            }
        }
    }
}
