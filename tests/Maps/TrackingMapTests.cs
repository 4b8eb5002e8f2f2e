/*
 * Checks that turning off first-person view in the tracking workspace switches the tracking map to
 * north-up. Go-north must become active and rotation must drop to 0 while zoom level 12 is kept.
 * Selecting a location on the map must write it into the workspace's SelectedGeoLocation.
 */
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoSpace.Tracking;
using Ixdalin.Vms.Client.OpClient.Maps.MapCameoContent.Wpf;
using Ixdalin.Vms.Frontend.Shared.Controls.MapControl;
using Xunit;

namespace Ixdalin.Tests.Maps
{
    /// <summary>The cameo space's view models (056): the tracking workspace's map.</summary>
    public class TrackingMapTests
    {
        [Fact]
        public void LeavingTheFirstPersonViewTurnsTheTrackingMapNorthUp()
        {
            var workspace = new TrackingCameoSpaceViewModel { IsFirstPersonView = true };
            var data = new MapData(new HotspotViewModel[0], new SubMapViewModel[0], ViewportBounds.GeoBounds, null, null);
            var map = new TrackingMapViewModel(null, data, null, 1, workspace);
            // A render size is set before moving, so the viewport has an extent for the zoom-level
            // target.
            map.MapCore.SetRenderSize(new System.Windows.Size(400, 300));
            map.MapCore.MoveTo(ViewportStateTarget.CreateWithZoomLevel(new GeoLocation(48, 11), 12, 75));

            workspace.IsFirstPersonView = false;

            Assert.True(map.IsGoNorthActive);
            Assert.Equal(0d, map.MapCore.ViewportState.ViewportRotation);
            Assert.Equal(12d, map.MapCore.ViewportState.ZoomLevel, 9);
            map.SelectGeoLocationCommand.Execute(new GeoLocation(1, 2));
            Assert.Equal(new GeoLocation(1, 2), workspace.SelectedGeoLocation);
        }
    }
}
