/*
 * Stored node object, marked with an instance limit of one, that holds NVR objects as a composite
 * child collection and looks one up by network address.
 */
using System.Reflection;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository.Attributes;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Nvr
{
    [DataClass(typeof(NvrPackage))]
    [InstanceLimit(1)] 
    public class VidosNvrNodeDataObject : DeviceDataObject, INamedObject
    {
        [Child]
        [DataMember(typeof(VidosNvrDataObject), Binding.Composite)]
        public ValueCollection<VidosNvrDataObject> Nvrs
        {
            get
            {
                // Each read wraps the stored member in a new ValueCollection tied to this node.
                return new ValueCollection<VidosNvrDataObject>(
                    this[MethodInfo.GetCurrentMethod()], this);
            }
        }

        /// <summary>
        /// Lower-cases both the argument and each NVR's translated NetworkAddress before comparing
        /// them, and returns the first match, or null if none matches.
        /// </summary>
        public VidosNvrDataObject FindNvrByNetworkAddress(string nwAddr)
        {
            foreach (var nvr in Nvrs)
            {
                if (nvr.NetworkAddress.ToLowerInvariant().Equals(nwAddr.ToLowerInvariant()))
                {
                    return nvr;
                }
            }

            return null;
        }

        string INamedObject.DisplayName
        {
            get { return DisplayName; }
            set { DisplayName = value; }
        }
    }
}
