/*
 * Models a compound event as a composite collection of event condition items plus a Gating mode
 * that says how those conditions combine. Both members are stored through the DataObject indexer.
 * An older, obsolete collection is kept as an internal member under its own name.
 */
using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.EventsAndAlarms
{
    [DataClass(typeof(EventAndAlarmPackage))]
    public class CompoundEventDataObject : CoreDataObject
    {
        [DataMember(typeof(EventConditionItem), Binding.Composite)]
        public ValueCollection<EventConditionItem> EventConditionItems
        {
            get
            {
                // A new wrapper is created on each access over the stored collection value, owned
                // by this object.
                return new ValueCollection<EventConditionItem>(this[System.Reflection.MethodBase.GetCurrentMethod()], this);
            }
        }
        [DataMember]
        public Gating Gating
        {
            // The enum is kept as an int in storage and cast on each read and write, so any int,
            // including one with no Gating member, round-trips unchanged.
            get { return (Gating)(int)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = (int)value; }
        }

        /// <summary>
        /// A separate stored member from EventConditionItems, since the accessor's reflection
        /// handle keys the indexer. It has no Composite binding and is marked obsolete in metadata
        /// only.
        /// </summary>
        [DataMember(typeof(EventConditionItem), IsObsolete = true)]
        internal ValueCollection<EventConditionItem> EventConditions
        {
            get
            {
                return new ValueCollection<EventConditionItem>(this[System.Reflection.MethodBase.GetCurrentMethod()], this);
            }
        }
    }
}
