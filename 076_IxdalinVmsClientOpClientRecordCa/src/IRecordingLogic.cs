/*
 * Declares the selected-pane recording toggle and queries that RecordCameraController implements.
 */
namespace Ixdalin.Vms.Client.OpClient.RecordCameraController
{
    public interface IRecordingLogic
    {
        void SwitchManualRecordingOnOffOfSelectedCameo();
        bool IsSelectedCameoRecordingManually();
        bool DoesSelectedCameoSupportsRecording();
    }
}
