/*
 * Defines the malfunction relay data objects for the VMS package: one relay, plus the trigger
 * events and compound event mappings attached to it. Every property stores its value through the
 * DataObject indexer rather than in a field. The key is the MethodBase of the accessor that is
 * running. The two collections are rebuilt as new ValueCollection wrappers over the stored value
 * each time they are read.
 */
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using System.Reflection;

namespace ObjectRepository.Packages.MalfunctionRelay
{
    [DataClass(typeof(VmsPackage))]
    public class MalfunctionRelayDataObject : DataObject
    {
        [DataMember(typeof(RelayDataObject))]
        public RelayDataObject MalfunctionRelay
        { 
            // GetCurrentMethod returns the accessor that is running, so the getter and the setter
            // pass different MethodBase keys; the base indexer receives them as they are.
            get => (RelayDataObject)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// Each read wraps the indexer value in a new ValueCollection, so two reads give two
        /// separate wrapper objects.
        /// </summary>
        [DataMember(typeof(TriggerEventDataObject), Binding.Composite)]
        public Core.ValueCollection<TriggerEventDataObject> TriggerEvents => new Core.ValueCollection<TriggerEventDataObject>(this[MethodBase.GetCurrentMethod()]);

        [DataMember(typeof(CompoundEventMappingDataObject), Binding.Composite)]
        public Core.ValueCollection<CompoundEventMappingDataObject> CompoundEventMappings => new Core.ValueCollection<CompoundEventMappingDataObject>(this[MethodBase.GetCurrentMethod()]);

        public override string ToString()
        {
            return (MalfunctionRelay == null) ? "<none>" : MalfunctionRelay.DisplayName;
        }
    }

    [DataClass(typeof(VmsPackage))]
    public class TriggerEventDataObject : DataObject
    {
        public TriggerEventDataObject()
        {
        }

        /// <summary>
        /// Sets the three string members in declaration order; null arguments are stored as given.
        /// </summary>
        public TriggerEventDataObject(string deviceTypeName, string eventTypeId, string stateCondition)
        {
            DeviceTypeName = deviceTypeName;
            EventTypeId = eventTypeId;
            StateCondition = stateCondition;
        }

        [DataMember(typeof(string))]
        public string DeviceTypeName 
        { 
            get => (string)this[MethodBase.GetCurrentMethod()]; 
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        [DataMember(typeof(string))]
        public string EventTypeId 
        { 
            get => (string)this[MethodBase.GetCurrentMethod()]; 
            set => this[MethodBase.GetCurrentMethod()] = value; 
        }

        [DataMember(typeof(string))]
        public string StateCondition 
        {
            get => (string)this[MethodBase.GetCurrentMethod()]; 
            set => this[MethodBase.GetCurrentMethod()] = value; 
        }

        public override string ToString()
        {
            // A null member prints as an empty string in the interpolation, for example "Device
            // Type: , Event Type: ...".
            return $"Device Type: {DeviceTypeName}, Event Type: {EventTypeId}, StateCondition: {StateCondition}";
        }
    }
}
