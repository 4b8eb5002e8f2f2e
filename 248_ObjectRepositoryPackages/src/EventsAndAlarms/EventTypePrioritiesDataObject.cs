/*
 * Links one event type to a composite collection of state-condition priority objects. The event
 * type is an aggregate reference and the priorities are owned parts. Both are stored through the
 * DataObject indexer.
 */
using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.EventsAndAlarms
{
    [DataClass(typeof(EventAndAlarmPackage))]
    public class EventTypePrioritiesDataObject : CoreDataObject
    {
        /// <summary>
        /// The protected parameterless constructor leaves creation from outside the class hierarchy
        /// to the display-name constructor, which passes the name to CoreDataObject.
        /// </summary>
        protected EventTypePrioritiesDataObject() { }
        public EventTypePrioritiesDataObject(string displayName) : base(displayName)
        {
        }

        /// <summary>
        /// The Aggregate binding marks the event type as a referenced object, in contrast to the
        /// Composite priorities below.
        /// </summary>
        [DataMember(Binding.Aggregate)]
        public EventTypeDataObject LinkedEventType
        {
            get { return (EventTypeDataObject) (DataObject)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember(typeof(StateConditionPriorityDataObject), Binding.Composite)]
        public ValueCollection<StateConditionPriorityDataObject> Priorities
        {
            get
            {
                // A fresh wrapper is returned on each read over the stored value, with this object
                // as owner.
                return new ValueCollection<StateConditionPriorityDataObject>(
                    this[System.Reflection.MethodBase.GetCurrentMethod()],
                    this);
            }
        }
    }
}
