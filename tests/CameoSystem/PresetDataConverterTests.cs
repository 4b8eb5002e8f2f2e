/*
 * Checks PresetDataConverter.ConvertTo. Without a dewarper state the view state's bounds become a
 * zoom position in ctCDCoordinates with dmZoom; given a dewarper state, the result switches to
 * ctOriginalOSD and takes the dewarper's third value; a default view state yields a default
 * CameraPosition.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
using Ixdalin.Vms.Client.OpClient.VideoComp.Interface;
using Xunit;

namespace Ixdalin.Tests.CameoSystem
{
    // A pane's view is stored as preset data: a dewarper state wins over the digital-zoom view state (054).
    public class PresetDataConverterTests
    {
        [Fact]
        public void ViewStateBecomesZoomPositionAndDewarperStateWins()
        {
            var view = new CameoViewState();
            view.SetBounds(100, 200, 500, 500);

            CameraPosition zoom = PresetDataConverter.ConvertTo(null, view);
            Assert.Equal(enumCoordinateTypes.ctCDCoordinates, zoom.useCoordinates);
            Assert.Equal(enumDisplayMode.dmZoom, zoom.displayMode);
            Assert.Equal(0.1f, zoom.value1);
            Assert.Equal(0.2f, zoom.value2);
            Assert.Equal(2f, zoom.value3);

            // The dewarper's third value, 30, comes out as value3 while the same view state is
            // still passed in.
            CameraPosition dewarped = PresetDataConverter.ConvertTo(new DewarperState(PanoramicCameraViewMode.Ceiling, 10f, 20f, 30f), view);
            Assert.Equal(enumCoordinateTypes.ctOriginalOSD, dewarped.useCoordinates);
            Assert.Equal(30f, dewarped.value3);

            // Compared by Assert.Equal, so CameraPosition's own equality decides whether an
            // untouched view state gives an empty position.
            Assert.Equal(new CameraPosition(), PresetDataConverter.ConvertTo(null, new CameoViewState()));
        }
    }
}
