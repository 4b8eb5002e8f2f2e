using ObjectRepository.Packages.Devices;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Vms
{
    /// <summary>
    /// Base class for all matrix devices
    /// </summary>
    [DataClass(typeof(VmsPackage))]
    public abstract class MatrixDataObject : DeviceDataObject
    {
        /// <summary>
        /// Abstract base; concrete matrix devices derive from it and add nothing here.
        /// </summary>
        protected MatrixDataObject()
        { }
    }
}
