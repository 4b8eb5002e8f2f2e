/*
 * Describes one ONVIF event source on an input device. It refers to its imported event definition
 * and holds the device number, the topic, the source item and value, the source type, and whether
 * the event triggers. Each property is stored in the DataObject base through the indexer keyed by
 * the running accessor, so the class keeps no fields. The camera and relay source classes have the
 * same members and the same IOnvifEventSource interface, stored the same way.
 */
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.EventsAndAlarms
{
    /// <summary>
    /// The event received from the device that contains ONVIF source.
    /// </summary>
    [DataClass(typeof(EventAndAlarmPackage))]
    public class OnvifInputEventSourceDataObject : DataObject, IOnvifEventSource
    {
        /// <summary>
        /// Creates an instance with nothing assigned; callers set the properties afterwards.
        /// </summary>
        public OnvifInputEventSourceDataObject()
        {
        }

        /// <summary>
        /// Holds just a reference to the OnvifEventDefinitionDataObject. The protocol options and
        /// limits stay on that definition object.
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
        /// Topic, SourceItem and SourceValue are stored as given, with no format or empty check on
        /// set.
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
        /// The enum is kept as an int. The setter casts it down and the getter casts it back, and
        /// an undefined int value passes through without raising an error.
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
        /// Stored as a plain flag. Nothing in this class reads or acts on it.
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
