/*
 * Describes one ONVIF event source on a camera device. It refers to the imported event definition
 * it belongs to, and it holds the addressing strings, the device number, the source type and a
 * trigger flag. Every property keeps its value in the DataObject base through the indexer keyed by
 * the running accessor, so the class has no fields of its own. The input and relay source classes
 * declare the same members and the same IOnvifEventSource interface, and they store their values
 * the same way.
 */
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.EventsAndAlarms
{
    /// <summary>
    /// The event received from the device that contains ONVIF source.
    /// </summary>
    [DataClass(typeof(EventAndAlarmPackage))]
    public class OnvifCameraEventSourceDataObject : DataObject, IOnvifEventSource
    {
        /// <summary>
        /// Leaves every member unset, so callers fill the properties after construction.
        /// </summary>
        public OnvifCameraEventSourceDataObject()
        {
        }

        /// <summary>
        /// Only the reference to the definition is stored here. The definition's own settings, such
        /// as its limits and protocol options, are read from that object.
        /// </summary>
        [DataMember(Binding.Dependency)]
        public OnvifEventDefinitionDataObject EventDefinition
        {
            get
            {
                return (OnvifEventDefinitionDataObject)this[System.Reflection.MethodInfo.GetCurrentMethod()];
            }
            set
            {
                this[System.Reflection.MethodInfo.GetCurrentMethod()] = value;
            }
        }

        [DataMember()]
        public int DeviceNumber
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
        /// Topic, SourceItem and SourceValue are plain strings stored as given. Nothing checks
        /// their format or emptiness on set.
        /// </summary>
        [DataMember()]
        public string Topic
        {
            get
            {
                return (string)this[System.Reflection.MethodInfo.GetCurrentMethod()];
            }
            set
            {
                this[System.Reflection.MethodInfo.GetCurrentMethod()] = value;
            }
        }

        [DataMember()]
        public string SourceItem
        {
            get
            {
                return (string)this[System.Reflection.MethodInfo.GetCurrentMethod()];
            }
            set
            {
                this[System.Reflection.MethodInfo.GetCurrentMethod()] = value;
            }
        }

        [DataMember()]
        public string SourceValue
        {
            get
            {
                return (string)this[System.Reflection.MethodInfo.GetCurrentMethod()];
            }
            set
            {
                this[System.Reflection.MethodInfo.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// The value is stored as an int. The setter casts the enum down and the getter casts it
        /// back, so an int that is not a defined OnvifTypeEnum member still reads back without an
        /// error.
        /// </summary>
        [DataMember()]
        public OnvifTypeEnum SourceType
        {
            get
            {
                return (OnvifTypeEnum)((int)this[System.Reflection.MethodInfo.GetCurrentMethod()]);
            }
            set
            {
                this[System.Reflection.MethodInfo.GetCurrentMethod()] = ((int)(value));
            }
        }

        /// <summary>
        /// A plain flag kept beside the addressing data. This class does nothing with it beyond
        /// storing it.
        /// </summary>
        [DataMember()]
        public bool TriggerEvent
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
    }
}
