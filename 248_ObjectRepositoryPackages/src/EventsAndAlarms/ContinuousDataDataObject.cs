/*
 * Stores one link between a device, an event state condition and a set of cameras. Every member
 * value is held by the DataObject base and read or written through its indexer, keyed by the
 * accessor method that is running.
 */
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.EventsAndAlarms
{

    /// <summary>
    /// A device that recognizes states and reports them to the Vms.
    /// </summary>
    [DataClass(typeof(EventAndAlarmPackage))]
    public class ContinuousDataDataObject : DataObject
    {
        /// <summary>
        /// The type is the general CoreDataObject, so any core object can be assigned here; the
        /// getter casts the stored value back to that type.
        /// </summary>
        [DataMember(Binding.Dependency)]
        public CoreDataObject Device
        {
            get
            {
                return (CoreDataObject)this[System.Reflection.MethodInfo.GetCurrentMethod()];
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

        public ContinuousDataDataObject()
        {
        }

        /// <summary>
        /// There is no setter, so the property itself cannot be replaced. Each read builds a new
        /// ValueCollection over the stored value, and the attribute names CameraDataObject as the
        /// element type.
        /// </summary>
        [DataMember(typeof(CameraDataObject))]
        public ValueCollection<CameraDataObject> Cameras
        {
            get
            {
                return new ValueCollection<CameraDataObject>(this[System.Reflection.MethodInfo.GetCurrentMethod()]);
            }
        }
    }
}
