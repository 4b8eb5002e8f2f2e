/*
 * Root object whose Exports collection holds core data objects as composite members, wrapped anew
 * on each read with this root as owner.
 */
using System.Reflection;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Core
{
    [DataClass(typeof (CorePackage))]
    public class ExportRootDataObject : CoreDataObject
    {
        [DataMember(typeof (CoreDataObject), Binding.Composite)]
        public ValueCollection<CoreDataObject> Exports
        {
            get { return new ValueCollection<CoreDataObject>(this[MethodInfo.GetCurrentMethod()], this); }
        }
    }
}
