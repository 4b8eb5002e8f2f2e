using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;

namespace ObjectRepository.Packages.Vms
{
    /// <summary>
    /// Composite device for audio devices.
    /// </summary>
    [DataClass(typeof(VmsPackage))]
    [AuditTrailClass(DomainCategory.Devices, "AudioDeviceType")]
    public class AudioDeviceDataObject : CompositeDeviceDataObject
    { }
}
