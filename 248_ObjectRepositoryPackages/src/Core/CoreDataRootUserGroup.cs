/*
 * Root object that owns the user groups as a composite list and carries its own internal name.
 */
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Core
{
    [DataClass(typeof(CorePackage))]
    public class CoreDataRootUserGroup : CoreDataObject
    {
        [DataMember(typeof(CoreDataUserGroup), Binding.Composite)]
        public IValueList UserGroups
        {
            // Getter only: callers change membership through the returned list, not by replacing
            // it.
            get { return (ValueList)base[ValueAccessor.CurrentMethodInfo]; }
        }

        [DataMember]
        public string InternalName
        {
            get { return (string)base[ValueAccessor.CurrentMethodInfo]; }
            set { base[ValueAccessor.CurrentMethodInfo] = value; }
        }
    }
}
