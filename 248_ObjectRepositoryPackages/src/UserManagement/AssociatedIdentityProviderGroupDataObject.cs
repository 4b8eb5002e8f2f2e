/*
 * Maps a user group to one identity provider claim, given as a name and a value. The group is
 * bound as an aggregate and must not be null, and both claim strings also count as missing when
 * empty.
 */
using System.Reflection;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.UserManagement
{
    [DataClass(typeof(UserManagementPackage))]
    public class AssociatedIdentityProviderGroupDataObject : DataObject
    {
        [DataMember(Binding.Aggregate)]
        [NotNull]
        public UserGroupDataObject GartevoUserGroup
        {
            get { return (UserGroupDataObject)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        [NotNull(TriggerStringEmpty = true)]
        public string ClaimName
        {
            get { return (string)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        [NotNull(TriggerStringEmpty = true)]
        public string ClaimValue
        {
            get { return (string)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        public string GetClaim()
        {
            // Joins the name, a colon, a space and the value, so "groups" and "admins" give
            // "groups: admins". A null part concatenates as an empty string.
            return ClaimName + ": " + ClaimValue;
        }

        public AssociatedIdentityProviderGroupDataObject()
        {
        }
    }
}
