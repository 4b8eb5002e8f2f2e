/*
 * Base node of the event and alarm tree. It gives each node an ordering number, a name, a
 * description and a collection of child nodes. Categories, event types and state conditions extend
 * it, and StateConditionFactory attaches new conditions through Children.
 */
using System.Reflection;
using ObjectRepository.TypeSystem;
using ObjectRepository.Packages.Core;

namespace ObjectRepository.Packages.EventsAndAlarms
{
    [DataClass(typeof(EventAndAlarmPackage))]
    public class EventTreeNodeDataObject : CoreDataObject
    {
        #region DataMembers
        
        [DataMember(typeof(EventTreeNodeDataObject), Binding.Aggregate)]
        public ValueCollection<EventTreeNodeDataObject> Children
        {
            get
            {
                // Unlike the other collections in these classes, this one passes the owning node
                // as a second argument to ValueCollection. A new wrapper is still built on every
                // read.
                return new ValueCollection<EventTreeNodeDataObject>(this[MethodInfo.GetCurrentMethod()], this);
            }
        }

        [DataMember]
        public int OrderBy
        {
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string Name
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string Description
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        #endregion
    }
}
