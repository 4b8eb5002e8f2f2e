/*
 * A single-instance node that holds the TRS devices as a composite child collection, returning a
 * new ValueCollection owned by this node on each read.
 */
using ObjectRepository.Attributes;
using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;
using System.Reflection;

namespace ObjectRepository.Packages.OtherDevices.VideoAnalytic
{
    [DataClass(typeof(OtherDevicesPackage))]
    [InstanceLimit(1)]
    public class TrsStructureNodeDataObject : CoreDataObject
    {
        [Child]
        [DataMember(typeof(TrsDataObject), Binding.Composite)]
        public ValueCollection<TrsDataObject> TrsNodes
        {
            get
            {
                return new ValueCollection<TrsDataObject>(this[MethodBase.GetCurrentMethod()], this);
            }
        }
    }
}
