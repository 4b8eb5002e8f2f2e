/*
 * Keeps an event category identifier on an event tree node. The enum is stored through the
 * inherited indexer as its int value.
 */
using System.Reflection;
using ObjectRepository.TypeSystem;
using Ixdalin.Vms.Core;

namespace ObjectRepository.Packages.EventsAndAlarms
{
    /// <summary>
    /// This data class represents the Events Category container.
    /// </summary>
    [DataClass(typeof(EventAndAlarmPackage))]
    public class EventCategoryDataObject : EventTreeNodeDataObject
    {
        #region DataMembers

        [DataMember]
        public EventCategory CategoryId
        {
            // Reads the int from the slot keyed by this accessor's MethodBase and converts it to
            // the enum. Any int converts without error, even one with no named member.
            get { return (EventCategory)(int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = (int)value; }
        }

        #endregion
    }
}
