using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using System.Reflection;

namespace ObjectRepository.Packages.MalfunctionRelay
{
    /// <summary> Represents data object for compound device. </summary>
    [DataClass(typeof(VmsPackage))]
    public class CompoundEventMappingDataObject : DataObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CompoundEventMappingDataObject"/> class.
        /// </summary>
        public CompoundEventMappingDataObject()
        {
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="CompoundEventMappingDataObject"/> class.
		/// </summary>
		public CompoundEventMappingDataObject(CompoundDeviceDataObject compoundDevice, EventStateConditionDataObject eventStateCondition)
		{
			// Both references are stored as given, and null is not checked here.
			CompoundDevice = compoundDevice;
			EventStateCondition = eventStateCondition;
		}

		/// <summary>
		/// Gets or sets the device event state condition
		/// </summary>
		[DataMember(typeof(EventStateConditionDataObject), Binding.Aggregate)]
        public EventStateConditionDataObject EventStateCondition
        {
            get { return (EventStateConditionDataObject) (DataObject) this[MethodBase.GetCurrentMethod()]; }
			set { this[MethodBase.GetCurrentMethod()] = value; }
        }

		/// <summary>
		/// Gets or sets the compound device 
		/// </summary>
		[DataMember(typeof(CompoundDeviceDataObject), Binding.Aggregate)]
        public CompoundDeviceDataObject CompoundDevice
        {
            get { return (CompoundDeviceDataObject) (DataObject) this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns><br/>
		/// A <see cref="System.String"/> that represents this instance.</returns>
		public override string ToString()
		{
			// Throws if either reference is unset, since both are read without a null check.
			return string.Format("Compound Device: {0}, State Condition: {1}", CompoundDevice.DisplayName,
					EventStateCondition.StateCondition);
		}
	}
}
