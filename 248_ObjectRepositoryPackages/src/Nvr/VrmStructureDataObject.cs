/*
 * A repository root limited to one instance that aggregates operating VRM nodes. It has two lists
 * of the same element type: the internal Vrms, marked obsolete, and the public VrmNodes, marked as
 * a child. Each getter wraps the stored value in a new ValueCollection owned by this object.
 */
using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;
using System.Reflection;
using ObjectRepository.Attributes;

namespace ObjectRepository.Packages.Nvr
{
    [DataClass(typeof(NvrPackage))]
    [InstanceLimit(1)]
    public class VrmStructureDataObject : DataObject
    {
        [DataMember(typeof (OperatingVrmDataObject), Binding.Aggregate, IsObsolete = true)]
        internal ValueCollection<OperatingVrmDataObject> Vrms
        {
            get { return new ValueCollection<OperatingVrmDataObject>(this[MethodBase.GetCurrentMethod()], this); }
        }

        [Child]
        [DataMember(typeof(OperatingVrmDataObject), Binding.Aggregate)]
        public ValueCollection<OperatingVrmDataObject> VrmNodes
        {
            get { return new ValueCollection<OperatingVrmDataObject>(this[MethodBase.GetCurrentMethod()], this); }
        }
    }
}
