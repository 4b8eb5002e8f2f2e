/*
 * Device object with no members of its own. DevicePackage.Install adds one instance, named from
 * Res.AuthenticationNotifierDevice, when the broker has none.
 */
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;

namespace ObjectRepository.Packages.Devices
{
  [AuditTrailClass(DomainCategory.Devices, "DeviceType_AuthenticationNotifierDevice")]
  [DataClass(typeof(DevicePackage), SecurityCheck = Secured.None)]
  public class AuthenticationNotifierDevice : DeviceDataObject
  {
    public AuthenticationNotifierDevice()
    {
    }

    public AuthenticationNotifierDevice(string displayName) => this._DisplayName = displayName;
  }
}
