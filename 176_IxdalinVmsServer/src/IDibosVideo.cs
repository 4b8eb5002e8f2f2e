namespace Ixdalin.Vms.Server
{
    using System;
    using Ixdalin.Vms.Core;

    /// <summary> DiBos video interface. </summary>
    public interface IDibosVideo : IDibosDevice
    {
        #region Events

        /// <summary> This event is raised when the camera "view" signal has changed. </summary>
        event Action<IDibosVideo, SignalPresence> SignalPresenceChanged;

        /// <summary> This event is raised when the camera signal is too bright. </summary>
        event Action<IDibosVideo, SignalQuality> SignalTooBrightChanged;

        /// <summary> This event is raised when the camera signal is too dark. </summary>
        event Action<IDibosVideo, SignalQuality> SignalTooDarkChanged;

        /// <summary> This event is raised when the camera signal is too noisy. </summary>
        event Action<IDibosVideo, SignalQuality> SignalTooNoisyChanged;

        /// <summary> This event is raised when the camera signal is adjusted automatically. </summary>
        event Action<IDibosVideo, AdjustmentState> AdjustmentChanged;

        /// <summary> This event is raised when the camera motion state has changed. </summary>
        event Action<IDibosVideo, MotionDetectionState> MotionDetectChanged;

        /// <summary> This event is raised when the camera recording mode has changed. </summary>
        event Action<IDibosVideo, RecordingMode> RecordingModeChanged;

        #endregion
    }
}
