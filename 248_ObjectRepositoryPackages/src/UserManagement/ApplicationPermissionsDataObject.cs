/*
 * Holds a user group's per-application logon and access flags as a persisted data object whose
 * values live in the inherited DataObject indexer, not in fields. Every accessor passes its own
 * MethodBase, from MethodInfo.GetCurrentMethod(), as the key into that indexer. Initialize gives
 * all nine flags a value in one step, while the parameterless constructor sets none of them.
 */
namespace ObjectRepository.Packages.UserManagement
{
    using System.Reflection;
    using TypeSystem;

    [DataClass(typeof(UserManagementPackage))]
    public class ApplicationPermissionsDataObject : DataObject
    {
        public ApplicationPermissionsDataObject()
        {
        }

        /// <summary>
        /// Only the operator and config client flags take their own arguments; the other seven,
        /// including the internal SystemManagement, all copy defaultPermissionValue. Example:
        /// Initialize(true, false, true) gives ConfigClient true, OperatorClient false and every
        /// other flag true.
        /// </summary>
        public void Initialize(bool allowLogonToConfigClient, bool allowLogonToOperatorClient, bool defaultPermissionValue)
        {
            this.OperatorClient = allowLogonToOperatorClient;
            this.ViewerClient = defaultPermissionValue;
            this.MobileAccess = defaultPermissionValue;
            this.Vrm = defaultPermissionValue;
            this.ConfigClient = allowLogonToConfigClient;
            this.ConfigApi = defaultPermissionValue;
            this.Sdk = defaultPermissionValue;
            this.HasClientSdkPermission = defaultPermissionValue;
            this.SystemManagement = defaultPermissionValue;
        }

        [DataMember(StorageMode = StorageMode.ManyToMany)]
        public bool OperatorClient
        {
            // The getter unboxes the stored object straight to bool, so the indexer must hold a
            // boxed bool for this member when it is read.
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember(StorageMode = StorageMode.ManyToMany)]
        public bool ViewerClient
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember(StorageMode = StorageMode.ManyToMany)]
        public bool ConfigClient
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember(StorageMode = StorageMode.ManyToMany)]
        public bool ConfigApi
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember(StorageMode = StorageMode.ManyToMany)]
        public bool MobileAccess
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember(StorageMode = StorageMode.ManyToMany)]
        public bool Vrm
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember(StorageMode = StorageMode.ManyToMany)]
        public bool Sdk
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Flagged IsObsolete and internal, yet Initialize still writes it, so it keeps receiving a
        /// stored value.
        /// </summary>
        [DataMember(StorageMode = StorageMode.ManyToMany, IsObsolete = true)]
        internal bool SystemManagement
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember(StorageMode = StorageMode.ManyToMany)]
        public bool HasClientSdkPermission
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember(typeof(UserGroupBaseDataObject))]
        public IValueList PermittedOperatorGroups
        {
            // Get-only, so callers change the permitted groups by editing the returned list; no
            // setter exists to replace it.
            get { return (ValueList)this[MethodInfo.GetCurrentMethod()]; }
        }
    }
}
