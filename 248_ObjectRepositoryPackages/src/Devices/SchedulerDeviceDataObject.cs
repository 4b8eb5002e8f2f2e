/*
 * Device object with no members of its own. Install does not create it.
 */
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Devices
{
  [DataClass(typeof(DevicePackage), SecurityCheck = Secured.None)]
  public class SchedulerDeviceDataObject : DeviceDataObject
  {
    public SchedulerDeviceDataObject()
    {
    }
  }
}
