/*
 * Device object tied to a compound event through a bidirectional member. It redeclares
 * _DisplayName so that the name is stored under its own member with the DisplayName key. That
 * member is case-insensitive, unique, and rejects null or empty strings.
 */
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;
using System.Reflection;

namespace ObjectRepository.Packages.Devices
{
  [AuditTrailClass(DomainCategory.Devices, "DeviceType_CompoundDevice")]
  [DataClass(typeof(DevicePackage))]
  public class CompoundDeviceDataObject : DeviceDataObject
  {
    public CompoundDeviceDataObject()
    {
    }

    public CompoundDeviceDataObject(CompoundEventDataObject compoundEventDO) => this.CompoundEventDataObject = compoundEventDO;

    [DataMember(Binding.Bidirectional)]
    public CompoundEventDataObject CompoundEventDataObject
    {
      get => (CompoundEventDataObject) (DataObject) this[MethodBase.GetCurrentMethod()];
      set => this[MethodBase.GetCurrentMethod()] = (ValueAccessor) value;
    }

    [DataMember(TypeKey = "DisplayName", CaseInsensitive = true)]
    [NotNull(TriggerStringEmpty = true)]
    [Unique]
    protected string _DisplayName
    {
      get => base.DisplayName;
      set
      {
        // Sets this class's member first and then the base member, so both receive the same name.
        // DevicePackage.Upgrade case 2 fills this member from the older CoreDataObject
        // DisplayName.
        this[MethodBase.GetCurrentMethod()] = (ValueAccessor) value;
        base._DisplayName = value;
      }
    }

    [DataMemberReference]
    public override string DisplayName
    {
      get => this._DisplayName;
      set => this._DisplayName = value;
    }
  }
}
