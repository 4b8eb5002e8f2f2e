/*
 * Declares the primary failover VRM variant, which adds nothing to the base VRM object except the
 * IFailoverVrm marker and its own display name resource.
 */
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Network;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;

namespace ObjectRepository.Packages.Nvr
{
    [DataClass(typeof(NvrPackage)), AuditTrailClass(DomainCategory.Devices, "DeviceType_PrimaryFailoverVrm", new[] { ContextType.Context }, new[] { typeof(VrmDataObject) }, false)]
    public class PrimaryFailoverVrmDataObject : BaseVrmDataObject, IFailoverVrm
    {
        // Private, so outside code creates instances only through the two-argument constructor.
        private PrimaryFailoverVrmDataObject()
        {
        }

        public PrimaryFailoverVrmDataObject(string networkAddress, string displayName)
            : base(networkAddress, displayName)
        {
        }

        public override string DeviceTypeDisplayName
        {
            get { return Res.DeviceType_PrimaryFailoverVrm; }
        }
    }
}
