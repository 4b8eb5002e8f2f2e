/*
 * Device object with no extra members. Install creates one instance, and Upgrade's version 3 step
 * renames every instance to Res.SystemEventDeviceName.
 */
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;

namespace ObjectRepository.Packages.Devices
{
  [AuditTrailClass(DomainCategory.Devices, "DeviceType_SystemEvent")]
  [DataClass(typeof(DevicePackage), SecurityCheck = Secured.None)]
  public class SystemEventDeviceDataObject : DeviceDataObject
  {
    public SystemEventDeviceDataObject()
    {
    }

    public SystemEventDeviceDataObject(string displayName) => this._DisplayName = displayName;
  }
}
