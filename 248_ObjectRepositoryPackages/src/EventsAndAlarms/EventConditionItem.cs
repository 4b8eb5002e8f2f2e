/*
 * Holds one event condition entry. It has three strings for a state's category, name and value,
 * plus an ordering number, a gating mode, a display name and a collection of linked devices. Every
 * member reads and writes through the inherited indexer, keyed by the accessor method that is
 * running, so the class declares no fields of its own.
 */
using System.Reflection;
using ObjectRepository.Packages.Core;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.EventsAndAlarms
{
    [DataClass(typeof(EventAndAlarmPackage))]
    public class EventConditionItem : CoreDataItem, INamedObject
    {
        #region DataMembers

        [DataMember]
        public string StateCategory
        {
            get  { return (string)this[MethodInfo.GetCurrentMethod()] ; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string StateName
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string StateValue
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public int Order
        {
            // Unboxing to int throws NullReferenceException if the slot holds null.
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public Gating Gating
        {
            // Gating is kept as its int value and cast back to the enum on read.
            get { return (Gating)(int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = (int)value; }
        }

        [DataMember(typeof(CoreDataObject), FetchMode = FetchMode.ObjectFetching)]
        public ValueCollection<CoreDataObject> Devices 
        { 
            // Devices has no setter, and each read wraps the stored value in a new
            // ValueCollection. The attribute asks for object fetching of its CoreDataObject
            // elements.
            get { return new ValueCollection<CoreDataObject>(this[MethodInfo.GetCurrentMethod()]); } 
        }

        [DataMember]
        public string DisplayName
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        #endregion
    }
}
