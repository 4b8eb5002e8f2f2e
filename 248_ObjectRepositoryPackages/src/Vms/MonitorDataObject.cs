/*
 * Composite device data object of the VMS package with no members of its own.
 */
using ObjectRepository.Packages.Devices;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Vms
{
    [DataClass(typeof(VmsPackage))]
    public class MonitorDataObject : CompositeDeviceDataObject
    { }
}
