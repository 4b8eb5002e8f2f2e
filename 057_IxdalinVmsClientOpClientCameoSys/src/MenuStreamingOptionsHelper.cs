using System;
using System.Globalization;
using System.Windows.Forms;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
using Ixdalin.Vms.Client.OpClient.UserOptions;

namespace Ixdalin.Vms.Client.OpClient.CameoSystem.Controllers
{
    /// <summary>
    /// Fills the stream submenu of a pane's context menu: the camera's live streams and its transcoded stream, the
    /// one the pane shows checked.
    /// </summary>
    internal class MenuStreamingOptionsHelper
    {
        private readonly ICameraOptions cameraOptions;
        private readonly IDeviceConfigurationService deviceConfigurationService;

        public MenuStreamingOptionsHelper(ICameraOptions cameraOptions, IDeviceConfigurationService deviceConfigurationService)
        {
            this.cameraOptions = cameraOptions;
            this.deviceConfigurationService = deviceConfigurationService;
        }

        /// <summary>
        /// One item per live stream of the camera (the pane's chosen stream checked, else the workstation's stream)
        /// choosing that stream, and the transcoded stream (checked while shown), which switches to transcoding.
        /// </summary>
        public void FillMenuForLiveStream(ICamera camera, ref ContextMenu menu, Action<ICamera, StreamSelector> selectLiveStream, Action<ICamera> enableTranscoding, string submenuText, ICameoDisplayable displayable, bool transcodedEnabled, StreamSelector liveStreamNumber)
        {
            var submenu = new MenuItem(submenuText);
            StreamSelector shown = liveStreamNumber ?? deviceConfigurationService?.EncoderStreamConfiguration?.WorkstationLiveEncoderNumber(camera);
            for (int number = 1; number <= camera.NumberOfLiveStreams; number++)
            {
                var stream = new StreamSelector(number);
                var item = new MenuItem(string.Format(CultureInfo.CurrentCulture, Resources.LiveStreamMenuItem, number), (sender, e) => selectLiveStream(camera, stream));
                item.Checked = !transcodedEnabled && stream.Equals(shown);
                submenu.MenuItems.Add(item);
            }

            var transcoded = new MenuItem(Resources.TranscodedStreamMenuItem, (sender, e) => enableTranscoding(camera));
            transcoded.Checked = transcodedEnabled;
            submenu.MenuItems.Add(transcoded);
            menu.MenuItems.Add(submenu);
        }

        /// <summary>The transcoded stream (checked while shown), which toggles transcoding.</summary>
        public void FillMenuForPlayBack(ICamera camera, ref ContextMenu menu, Action<ICamera> toggleTranscoding, string submenuText, ICameoDisplayable displayable, bool transcodedEnabled)
        {
            var submenu = new MenuItem(submenuText);
            var transcoded = new MenuItem(Resources.TranscodedStreamMenuItem, (sender, e) => toggleTranscoding(camera));
            transcoded.Checked = transcodedEnabled;
            submenu.MenuItems.Add(transcoded);
            menu.MenuItems.Add(submenu);
        }
    }
}
