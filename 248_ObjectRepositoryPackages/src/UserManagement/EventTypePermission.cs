/*
 * Pairs one event type with a collection of devices stored for it under the name DeniedDevices, as
 * repository data members.
 */
namespace ObjectRepository.Packages.UserManagement
{
  using System.Reflection;

  using ObjectRepository.Packages.Core;
  using ObjectRepository.Packages.EventsAndAlarms;
  using ObjectRepository.TypeSystem;

  [DataClass(typeof(UserManagementPackage))]
  public class EventTypePermission : DataObject
  {
    [DataMember(Binding.Aggregate)]
    public EventTypeDataObject EventType
    {
      get { return (EventTypeDataObject)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    [DataMember(typeof(CoreDataObject), Binding.None)]
    public ValueCollection<CoreDataObject> DeniedDevices
    {
      // Builds a new ValueCollection over the stored member value on each read; there is no
      // setter, so callers change the contents through the returned collection.
      get { return new ValueCollection<CoreDataObject>(this[MethodBase.GetCurrentMethod()]); }
    }

    public override string ToString()
    {
      // Returns an empty string rather than null when no event type is set.
      if (EventType == null)
      {
        return string.Empty;
      }

      return EventType.ToString();
    }
  }
}
