using System.Reflection;

using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;

namespace ObjectRepository.Packages.UserManagement
{
    /// <summary>
    /// Represents a user group.
    /// </summary>
    [DataClass(typeof(UserManagementPackage))]
    [AuditTrailClass(DomainCategory.UserGroups, "DeviceType_UserGroup")]
    public class UserGroupDataObject : UserGroupBaseDataObject
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public UserGroupDataObject()
        {
        }

        /// <summary>
        /// Initializes a new UserGroupDataObject.
        /// </summary>
        public override void Initialize(ObjectBroker broker)
        {
            // The base is initialized first, so these defaults overwrite any value that base
            // initialization sets.
            base.Initialize(broker);
            // The name is set to an empty string rather than null, so the string cast in the
            // getter yields a value for new groups.
            LdapUserGroup = string.Empty;
            Force4Eyes = false;
        }

        /// <summary>
        /// Gets or sets LDAP group name.
        /// </summary>
        [DataMember]
        [AuditTrailMember(DomainType.String, "LdapUserGroup", IncludeMode.AllChanges, DomainCategory.UserGroups)]
        public string LdapUserGroup
        {
            // Storage is keyed by the calling accessor's MethodInfo. The getter and setter must
            // both access the indexer directly, or the key changes.
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets Index of the LDAP Group.
        /// </summary>
        [DataMember]
        public int LdapUserGroupIndex
        {
            // Initialize sets no value here. The unboxing cast assumes that the store supplies an
            // int.
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether dual authorization is forced to be used by users of the usergroup.
        /// </summary>
        [DataMember]
        [AuditTrailMember(DomainType.String, "ForceDualAuthorization", IncludeMode.AllChanges, DomainCategory.UserGroups)]
        public bool Force4Eyes
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets the users list.
        /// </summary>
        [DataMember(typeof(CoreDataUser), Binding.Composite)]
        public IValueList Users
        {
            get { return (ValueList)this[MethodInfo.GetCurrentMethod()]; }
        }
    }
}
