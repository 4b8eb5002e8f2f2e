using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.EventsAndAlarms
{
    /// <summary>
    /// Defines camera for alarm position.
    /// </summary>
    [DataClass(typeof(EventAndAlarmPackage))]
    public class AlarmCameraItem : CoreDataItem
    {
        public AlarmCameraItem()  
        {
        }

        /// <summary>
        /// Gets or sets the camera.
        /// </summary>
        [DataMember(Binding.Dependency)]
        public CameraDataObject Camera
        {
            get
            {
                // Camera is a full mandatory binding, so an entry is not complete without its
                // camera.
                return (CameraDataObject)this[System.Reflection.MethodInfo.GetCurrentMethod()];
            }
            set
            {
                this[System.Reflection.MethodInfo.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the camera should record when the alarm occurs.
        /// </summary>
        [DataMember()]
        public bool Recording
        {
            get
            {
                // Both flags unbox straight to bool, so the stored values must be bools or the
                // casts throw.
                return (bool)this[System.Reflection.MethodInfo.GetCurrentMethod()];
            }
            set
            {
                this[System.Reflection.MethodInfo.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the recording of the camera should be protected when the alarm occurs.
        /// </summary>
        [DataMember()]
        public bool ProtectRecording
        {
            get
            {
                return (bool)this[System.Reflection.MethodInfo.GetCurrentMethod()];
            }
            set
            {
                this[System.Reflection.MethodInfo.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that defines selected Auxiliary command.
        /// </summary>
        [DataMember()]
        public AuxCommandDataObject AuxCommand
        {
            get
            {
                // The auxiliary command and predefined position are optional references.
                return (AuxCommandDataObject)this[System.Reflection.MethodInfo.GetCurrentMethod()];
            }
            set
            {
                this[System.Reflection.MethodInfo.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that defines selected predefined position.
        /// </summary>
        [DataMember()]
        public PredefinedPositionDataObject PredefinedPosition
        {
            get
            {
                return (PredefinedPositionDataObject)this[System.Reflection.MethodInfo.GetCurrentMethod()];
            }
            set
            {
                this[System.Reflection.MethodInfo.GetCurrentMethod()] = value;
            }
        }
    }
}
