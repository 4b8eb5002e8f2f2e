/*
 * Declares a device object paired with its read-only parent VRM.
 */
namespace ObjectRepository.Packages.Nvr
{
    using ObjectRepository.Packages.Core;

    public interface IVcsDeviceWithParentVrm
    {
        DataObject Device{ get; }
        BaseVrmDataObject ParentVrm { get; }
    }
}
