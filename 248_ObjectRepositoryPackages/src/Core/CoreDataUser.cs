/*
 * User account with a unique, case-insensitive login name, an internal name and an aggregate
 * reference to one user group. Setting the login name also sets the inherited display name.
 */
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;

namespace ObjectRepository.Packages.Core
{
    [DataClass(typeof(CorePackage))]
    public class CoreDataUser : CoreDataObject
    {
        [DataMember(CaseInsensitive = true)]
        [Unique(Instant = true)]
        public string LoginName
        {
            get { return (string)base[ValueAccessor.CurrentMethodInfo]; }
            // DisplayName is written first, so after any set both hold the same value.
            set { DisplayName = value; base[ValueAccessor.CurrentMethodInfo] = value; }
        }


        [DataMember]
        public string InternalName
        {
            get { return (string)base[ValueAccessor.CurrentMethodInfo]; }
            set { base[ValueAccessor.CurrentMethodInfo] = value; }
        }

        /// <summary>
        /// The user group this user shall belong to.
        /// </summary>
        [DataMember(Binding.Aggregate)]
        public CoreDataUserGroup UserGroup
        {
            get { return (CoreDataUserGroup)base[ValueAccessor.CurrentMethodInfo]; }
            set { base[ValueAccessor.CurrentMethodInfo] = value; }
        }

        /// <summary>
        /// Only declared here; nothing in this class checks LoginName against it.
        /// </summary>
        public static int MaxLogonNameLength => 32;
    }
}
