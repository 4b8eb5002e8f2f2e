/*
 * User group with a stored type and a unique, case-insensitive internal name that is mirrored into
 * the display name.
 */
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;


namespace ObjectRepository.Packages.Core
{
    [DataClass(typeof(CorePackage))]
    public class CoreDataUserGroup : CoreDataObject
    {
        [DataMember]
        public UserGroupType UserGroupType
        {
            // The enum is stored as its int value and cast back on read. CorePackage upgrade 9
            // sets every existing group to Local.
            get { return (UserGroupType)(int)base[ValueAccessor.CurrentMethodInfo]; }
            set { base[ValueAccessor.CurrentMethodInfo] = (int)value; }
        }


        [DataMember(CaseInsensitive = true)]
        [Unique(Instant = true)]
        public string InternalName
        {
            get { return (string)base[ValueAccessor.CurrentMethodInfo]; }
            set { base[ValueAccessor.CurrentMethodInfo] = value; DisplayName = value; }
        }
    }
}
