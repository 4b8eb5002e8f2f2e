/*
 * Device object whose named constructor sets the stored display name. Install creates one
 * instance, named Res.ScriptLoggerDeviceName, when none exists.
 */
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;

namespace ObjectRepository.Packages.Devices
{
  [DataClass(typeof(DevicePackage), SecurityCheck = Secured.None)]
  [AuditTrailClass(DomainCategory.Devices, "DeviceType_ScriptLogger")]
  public class ScriptLoggerDeviceDataObject : DeviceDataObject
  {
    public ScriptLoggerDeviceDataObject()
    {
    }

    public ScriptLoggerDeviceDataObject(string displayName) => this._DisplayName = displayName;
  }
}
