/*
 * Device object with no members of its own. Install adds one instance, named
 * Res.TimeControlledBackupNotifierDeviceName, when the broker holds none.
 */
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;

namespace ObjectRepository.Packages.Devices
{
  [AuditTrailClass(DomainCategory.Devices, "DeviceType_TimeControlledBackupNotifierDevice")]
  [DataClass(typeof(DevicePackage), SecurityCheck = Secured.None)]
  public class TimeControlledBackupNotifierDevice : DeviceDataObject
  {
    public TimeControlledBackupNotifierDevice()
    {
    }

    public TimeControlledBackupNotifierDevice(string displayName) => this._DisplayName = displayName;
  }
}
