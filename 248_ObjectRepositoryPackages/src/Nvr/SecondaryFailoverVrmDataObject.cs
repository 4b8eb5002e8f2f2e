/*
 * Declares the secondary failover VRM variant: a base VRM object marked with IFailoverVrm. Its
 * audit trail entry names SecondaryVrmDataObject rather than VrmDataObject, and its display name
 * comes from its own resource.
 */
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Network;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;

namespace ObjectRepository.Packages.Nvr
{
    [DataClass(typeof(NvrPackage)), AuditTrailClass(DomainCategory.Devices, "DeviceType_SecondaryFailoverVrm", new[] { ContextType.Context }, new[] { typeof(SecondaryVrmDataObject) }, false)]
    public class SecondaryFailoverVrmDataObject : BaseVrmDataObject, IFailoverVrm
    {
        // Private, so outside code must use the two-argument constructor.
        private SecondaryFailoverVrmDataObject()
        {
        }

        public SecondaryFailoverVrmDataObject(string networkAddress, string displayName)
            : base(networkAddress, displayName)
        {
        }

        public override string DeviceTypeDisplayName
        {
            get { return Res.DeviceType_SecondaryFailoverVrm; }
        }
    }
}
