using System;
using Ixdalin.Cctv.DeviceApi.DeviceData;

namespace Ixdalin.Vms.Shared.Dome.Services
{
    /// <summary>Moves a dome camera to its presets, stores presets and calls aux commands without waiting for the camera;
    /// the caller passes itself as the requester.</summary>
    public interface IPTZHandler
    {
        void MoveToSavedPosAsynchronously(ICameraDeviceData camera, int posNr, object requester);
        void SavePositionAsynchronously(ICameraDeviceData camera, int posNr, object requester);
        void CallCommandAsynchronously(ICameraDeviceData camera, int commandNr, object requester);
        void FocusAsynchronously(ICameraDeviceData camera, int focus, object requester);
        void IrisAsynchronously(ICameraDeviceData camera, int iris, object requester);
        void CompletePTZActionAsynchronously(ICameraDeviceData camera, object requester, DomeActionType action);
        event EventHandler<ActionCompletedEventArgs> FocusCompleted;
        event EventHandler<ActionCompletedEventArgs> IrisCompleted;
    }
}
