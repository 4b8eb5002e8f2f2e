/*
 * Exposes the recording controller as a host application tool whose checked, enabled and visible
 * states are read from the currently selected pane each time they are asked for. Executing it
 * toggles manual recording of the selected pane. Its change notification fires when the selected
 * pane's content changes and when the controller has processed a batch of state changes.
 */
using Ixdalin.HostApplication.Api;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using CameoService = Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;

namespace Ixdalin.Vms.Client.OpClient.RecordCameraController
{
    /// <summary>
    /// This class represents a CameoTool that is shown in the bottom of the cameo
    /// for the operator to start/stop manual recordings
    /// </summary>
    public class RecordCameraTool : Tool
    {
        private readonly RecordCameraController recordCameraControler;
        
        public RecordCameraTool(RecordCameraController recordCameraControler)
        {
            this.recordCameraControler = recordCameraControler;
            CameoService.CameoService.SelectedCameoContentChanged += CameoService_SelectedCameoContentChanged;
            recordCameraControler.Changed += HasChanged;  
        }

        public override void Execute()
        {
            recordCameraControler.SwitchManualRecordingOnOffOfSelectedCameo();
        }

        public override bool IsChecked
        {
            get
            {
                // Playback panes read as unchecked.
                return recordCameraControler.IsSelectedCameoRecordingManually();
            }
        }

        public override bool IsEnabled
        {
            get
            {
                return recordCameraControler.DoesSelectedCameoSupportsRecording();
            }
        }
        internal void HasChanged()
        {
            OnChanged();
        }

        public override bool IsVisible
        {
            get
            {
                // Visible only when the selected pane shows a camera that is not bypassed.
                return recordCameraControler.IsSelectedCameoDeviceBypassed();
            }
        }

        private void CameoService_SelectedCameoContentChanged(ICameo cameo, ICameoContent oldContent)
        {
            OnChanged();
        }
    }
}
