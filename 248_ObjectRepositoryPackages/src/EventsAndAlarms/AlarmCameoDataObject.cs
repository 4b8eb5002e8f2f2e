using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Trees;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.EventsAndAlarms
{
    /// <summary>
    /// An alarm popup that can be configured by the operator and which allows operators to clear alarms in a workflow, and to replay the alarm sequences.
    /// </summary>
    [DataClass(typeof(EventAndAlarmPackage))]
    public class AlarmCameoDataObject : DataObject
    {
        /// <summary>
        /// The parameterless constructor is private, so code outside the class must go through the
        /// public constructor and supply all three values.
        /// </summary>
        private AlarmCameoDataObject()
        {
        }

        /// <summary>
        /// Initializes an instance of AlarmCameoDataObject class.
        /// </summary>
        /// <param name="cameo">Pointer to a node that will be shown on an alarm</param>
        /// <param name="action">A popup window size to style the alarm's window</param>
        /// <param name="panoramicPresetNumber">Selected preset for panoramic camera</param>
        public AlarmCameoDataObject(LogicalTreeNode cameo, int action, int panoramicPresetNumber)
        {
            // The node must be set, because CameoNode is a full mandatory binding.
            this.CameoNode = cameo;
            this.CameoAction = action;
            this.PanoramicCameraPresetNumber = panoramicPresetNumber;
        }

        /// <summary>
        /// Gets a pointer to a node that will be shown on an alarm window (takes the data form LogicalTreeNode.LinkedObject property).
        /// </summary>
        [DataMember(Binding.Dependency)]
        public LogicalTreeNode CameoNode
        {
            get
            {
                return (LogicalTreeNode)this[System.Reflection.MethodInfo.GetCurrentMethod()];
            }
            set
            {
                this[System.Reflection.MethodInfo.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Gets object from LogicalTreeNode.LinkedObject type of CoreDataObject, or null
        /// </summary>
        public CoreDataObject CameoObject
        {
            get
            {
                // Returns null when there is no node, or when the linked object is not a
                // CoreDataObject, since the "as" cast yields null.
                if (this.CameoNode != null)
                {
                    return this.CameoNode.LinkedObject as CoreDataObject;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets an action that styles the alarm's window.
        /// </summary>
        [DataMember()]
        public int CameoAction
        {
            get
            {
                return (int)this[System.Reflection.MethodInfo.GetCurrentMethod()];
            }
            set
            {
                this[System.Reflection.MethodInfo.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Gets a value of single preset that will be shown
        /// </summary>
        [DataMember()]
        public int PanoramicCameraPresetNumber
        {
            get
            {
                return (int)this[System.Reflection.MethodInfo.GetCurrentMethod()];
            }
            set
            {
                this[System.Reflection.MethodInfo.GetCurrentMethod()] = value;
            }
        }

        public override string ToString()
        {
            // Shows an empty string, never null, when there is no usable linked object.
            if (this.CameoObject != null)
            {
                return this.CameoObject.DisplayName;
            }

            return string.Empty;
        }
    }
}
