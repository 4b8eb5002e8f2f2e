/*
 * Device object with no members of its own. DevicePackage.Install adds one instance, named from a
 * resource string, when the broker holds none.
 */
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;

namespace ObjectRepository.Packages.Devices
{
  [DataClass(typeof(DevicePackage), SecurityCheck = Secured.None)]
  [AuditTrailClass(DomainCategory.Devices, "DeviceType_AlarmNotifierDevice")]
  public class AlarmNotifierDevice : DeviceDataObject
  {
    public AlarmNotifierDevice()
    {
    }

    public AlarmNotifierDevice(string displayName) => this._DisplayName = displayName;
  }
}
