using ObjectRepository.TypeSystem;


namespace ObjectRepository.Packages.EventsAndAlarms
{
    /// <summary>
    /// This data class represents the Event and Alarm tree.
    /// </summary>
    [DataClass(typeof(EventAndAlarmPackage))]
    public class EventTreeRootNodeDataObject : EventTreeNodeDataObject
    {
    }
}
