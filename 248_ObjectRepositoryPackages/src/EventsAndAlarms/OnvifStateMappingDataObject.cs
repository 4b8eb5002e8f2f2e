/*
 * Maps a value read from an ONVIF event onto an event state. It ties one event definition to one
 * state condition. It also holds the topic, data item and data value strings and a data type,
 * which locate and describe the value being compared. Each property keeps its value in the
 * DataObject base through the indexer keyed by the running accessor. This class performs no
 * comparison itself; it only stores these pieces.
 */
using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.EventsAndAlarms
{
    /// <summary>
    /// Defines state mapping when current value of data item defined by Topic, DataItem, DataValue (path to the data) is compared to the data type, we can calculate a state of such event.
    /// </summary>
    [DataClass(typeof(EventAndAlarmPackage))]
    public class OnvifStateMappingDataObject : DataObject
    {
        public OnvifStateMappingDataObject() 
        {
        }

        /// <summary>
        /// Only the reference is stored. Together with StateCondition below, it says which
        /// definition's value leads to which state.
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

        [DataMember(Binding.Dependency)]
        public EventStateConditionDataObject StateCondition
        {
            get
            {
                return (EventStateConditionDataObject)this[System.Reflection.MethodInfo.GetCurrentMethod()];
            }
            set
            {
                this[System.Reflection.MethodInfo.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Topic, DataItem and DataValue are plain strings, saved as given with no format or empty
        /// check.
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
        public string DataItem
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
        public string DataValue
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
        /// Saved as an int and cast back to OnvifTypeEnum on read, the same pattern as SourceType
        /// on the ONVIF source classes. An undefined int value reads back without error.
        /// </summary>
        [DataMember()]
        public OnvifTypeEnum DataType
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
    }
}
