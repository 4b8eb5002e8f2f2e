/*
 * Models an iSCSI recording storage and adapts it to the device API's storage, network-device and
 * connection-string interfaces. Most values live in the base indexer, keyed by accessor. The iSCSI
 * type is split into three stored members and rebuilt on read. When an E-Series parent is set, the
 * user name, password, credentials, management addresses and iSCSI type are read from that parent
 * instead of this object, and setting Credentials writes to both. Targets form a composite child
 * collection, and GetPool looks the storage up among the pools of its parent station.
 */
#pragma warning restore SA1652 // Enable XML documentation output

namespace ObjectRepository.Packages.Nvr
{
    using System.Collections.Generic;
    using System.Net;
    using System.Reflection;

    using Ixdalin.Cctv.DeviceApi;
    using INetworkDevice = Ixdalin.Cctv.DeviceApi.INetworkDevice;
    using Ixdalin.Cctv.DeviceApi.Config;
    using Ixdalin.Cctv.DeviceApi.Storage;
    using Ixdalin.Collections.Generic;
    using Ixdalin.Vms.Shared.Infrastructure.Services;

    using global::ObjectRepository.Attributes;
    using global::ObjectRepository.Packages.Core;
    using global::ObjectRepository.Packages.Devices;
    using global::ObjectRepository.Packages.Vms;
    using global::ObjectRepository.TypeSystem;
    using global::ObjectRepository.TypeSystem.DataAttributes;

    /// <summary>
    /// DataObject representing an ISCSI recording storage.
    /// </summary>
    [DataClass(typeof(NvrPackage))]
    [AuditTrailClass(DomainCategory.Devices, "DeviceType_Iscsi", new[] { ContextType.RecorderPageId })]
    public class VrmStorage : CompositeDeviceDataObject, INamedObject, IStorage, INetworkDevice, IEseriesController, IAssignable, IVcsDeviceWithParentVrm, ICmlibDevice
    {
        private VrmStorage()
        {
        }

        // Sets the display name field directly and the address and type through their setters, so
        // the type is stored as its three parts.
        public VrmStorage(string networkAddress, string displayName, StorageTypeIScsi iSCSIType)
        {
            _DisplayName = displayName;
            NetworkAddress = networkAddress;
            IScsiType = iSCSIType;
        }

        #region Implementation of INamedObject

        /// <summary>
        /// See <see cref="INamedObject.DisplayName"/>.
        /// </summary>
        string INamedObject.DisplayName
        {
            // Explicit implementation that forwards to the inherited DisplayName, so reads and
            // writes through the interface reach the same value.
            get { return DisplayName; }
            set { DisplayName = value; }
        }

        #endregion

        /// <summary>
        ///   Gets or sets the network address of the ISCSI device.
        /// </summary>
        /// <value>The network address.</value>
        [DataMember]
        [AuditTrailMember(DomainType.NetworkAddress, "NetworkAddress", IncludeMode.Always)]
        public string NetworkAddress
        {
            get
            {
                // Reads and writes key the base indexer by the running accessor's MethodBase,
                // which is why each call sits directly in its accessor.
                return (string)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        ///   Gets or sets the multipathing network address of the ISCSI device.
        /// </summary>
        /// <value>The multipathing network address.</value>
        [DataMember]
        public string MultipathingNetworkAddress
        {
            get
            {
                return (string)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        ///   Gets or sets the multipathing IQN of the ISCSI device.
        /// </summary>
        /// <value>The multipathing IQN.</value>
        [DataMember]
        public string MultipathingIqn
        {
            get
            {
                return (string)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Gets or sets the eseries parent.
        /// </summary>
        /// <value>The eseries parent.</value>
        [DataMember(Binding.Dependency)]
        public EseriesStorageDataObject EseriesParent
        {
            get
            {
                return (EseriesStorageDataObject)this[MethodBase.GetCurrentMethod()];
            }

            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        [DataMember(IsObsolete = true)]
        internal string ManagementIp
        {
            get
            {
                return (string)this[MethodBase.GetCurrentMethod()];
            }

            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Gets or sets the Iscsi ip.
        /// </summary>
        /// <value>The Iscsi ip.</value>
        public string IscsiIp
        {
            // Alias of NetworkAddress with no storage of its own, so setting IscsiIp changes
            // NetworkAddress, and with it the audited network address.
            get
            {
                return this.NetworkAddress;
            }

            set
            {
                this.NetworkAddress = value;
            }
        }

        /// <summary>
        ///   Gets the vms channel number.
        /// </summary>
        /// <value>The vms channel number.</value>
        /// <remarks>The VMS Channel Number is unique within a recorder.</remarks>
        [DataMember]
        public int ChannelNumber
        {
            get
            {
                return (int)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        public string ConfigIp1
        {
            get
            {
                // Falls back to an empty string, not null, when no E-Series parent is set;
                // ConfigIp2 follows the same rule with the second management address.
                if (this.EseriesParent != null)
                {
                    return this.EseriesParent.ManagementIp1;
                }

                return string.Empty;
            }
        }

        public string ConfigIp2
        {
            get
            {
                if (this.EseriesParent != null)
                {
                    return this.EseriesParent.ManagementIp2;
                }

                return string.Empty;
            }
        }

        string INetworkDevice.NetworkAddress
        {
            // Explicit read-only interface view of the stored NetworkAddress.
            get { return this.NetworkAddress; }
        }

        /// <summary>
        ///   Gets the user name for accessing the ISCSI device.
        /// </summary>
        /// <value>The user name for accessing the ISCSI device.</value>
        [DataMember]
        [AuditTrailMember(DomainType.None, "UserName", IncludeMode.Always)]
        public string UserName
        {
            get
            {
                // With an E-Series parent, the parent's user name wins and the value stored here
                // is ignored on read, though the setter still writes it.
                if (this.EseriesParent != null)
                {
                    return this.EseriesParent.UserName;
                }

                return (string)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        ///   Gets or sets the iscsi type.
        /// </summary>
        /// <value>The storage device iscsi type.</value>
        public StorageTypeIScsi IScsiType
        {
            // Resolution order: the E-Series parent's type first, then the three stored parts when
            // they are not marked unknown, and otherwise a default-constructed StorageTypeIScsi.
            get
            {
                if (this.EseriesParent != null)
                {
                    return this.EseriesParent.IscsiType;
                }

                if (!this.deviceTypeUnknown)
                {
                    return new StorageTypeIScsi(this.deviceTypeMinor, this.deviceTypeText);
                }

                return new StorageTypeIScsi();
            }

            set
            {
                // Always writes all three parts, even with an E-Series parent, so the stored type
                // only shows on read while no parent is set.
                this.deviceTypeUnknown = value.IsUnknown;
                this.deviceTypeMinor = value.Minor;
                this.deviceTypeText = value.Text;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this is a unknown iSCSI device.
        /// </summary>
        [DataMember]
        internal bool deviceTypeUnknown
        {
            // The setter is private, so this and the next two members change only through the
            // IScsiType setter, which writes all three together.
            get
            {
                return (bool)this[MethodBase.GetCurrentMethod()];
            }

            private set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Gets the minor device type.
        /// </summary>
        [DataMember]
        internal int deviceTypeMinor
        {
            get
            {
                return (int)this[MethodBase.GetCurrentMethod()];
            }

            private set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        // Of the three parts, only the text is recorded in the audit trail, converted to a
        // localized string by the attribute's converter.
        [DataMember]
        [AuditTrailMember(DomainType.None, "IscsiDeviceType", IncludeMode.Always, ConverterType.StringToLocalizedString)]
        internal string deviceTypeText
        {
            get
            {
                return (string)this[MethodBase.GetCurrentMethod()];
            }

            private set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Gets the password to access the ISCSI device.
        /// </summary>
        [DataMember]
        [AuditTrailMember(DomainType.None, "Password", IncludeMode.Always, ConverterType.PasswordMask)]
        public string Password
        {
            get
            {
                // Same parent-first rule as UserName; the audit attribute masks the value.
                if (this.EseriesParent != null)
                {
                    return this.EseriesParent.Password;
                }

                return (string)this[MethodBase.GetCurrentMethod()];
            }

            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        ///   Gets the user name and password as a NetworkCredential for accessing the ISCSI
        ///   device.
        /// </summary>
        /// <value>The user name and password for accessing the ISCSI device.</value>
        public NetworkCredential Credentials
        {
            get
            {
                // Builds a new NetworkCredential on each read. It uses the parent's values when a
                // parent exists, else this object's UserName and Password, and those getters
                // already defer to the parent.
                if (this.EseriesParent != null)
                {
                    return new NetworkCredential(this.EseriesParent.UserName, this.EseriesParent.Password);
                }

                return new NetworkCredential(UserName, Password);
            }

            set
            {
                // A null credential clears both values to empty strings, here and on the parent,
                // rather than storing null.
                if (value == null)
                {
                    UserName = string.Empty;
                    Password = string.Empty;
                }
                else
                {
                    UserName = value.UserName;
                    Password = value.Password;
                }

                // The parent is written as well, so the next read, which prefers the parent,
                // returns what was just set; without this the new values would stay hidden behind
                // the parent's old ones.
                if (this.EseriesParent != null)
                {
                    this.EseriesParent.UserName = value == null ? string.Empty : value.UserName;
                    this.EseriesParent.Password = value == null ? string.Empty : value.Password;
                }
            }
        }

        #region Implementation of IStorage

        /// <summary>
        ///   Gets the parent recorder.
        /// </summary>
        IRecorder IStorage.Parent
        {
            // Soft cast: a parent that is not an IConfigurableRecorder, or no parent at all, gives
            // null instead of an error.
            get { return this.Parent as IConfigurableRecorder; }
        }

        /// <summary>
        ///   Gets information about the storage type.
        /// </summary>
        IStorageType IStorage.Type
        {
            // Returns the resolved IScsiType, so the parent-first rule applies here too.
            get { return this.IScsiType; }
        }

        /// <summary>
        ///   Gets the targets that belong to this storage.
        /// </summary>
        [Child]
        [DataMember(typeof(VrmTarget), Binding.Composite)]
        public ValueCollection<VrmTarget> Targets
        {
            get
            {
                // Each read wraps the stored value in a new ValueCollection with this storage as
                // owner.
                return new ValueCollection<VrmTarget>(this[MethodBase.GetCurrentMethod()], this);
            }
        }

        IEnumerable<ITarget> IStorage.Targets
        {
            get
            {
                // Exposes the same targets with ITarget as the element type through the collection
                // adapter.
                return Adapt.Covariant<VrmTarget, ITarget>(this.Targets);
            }
        }
        #endregion // IStorage

        [DataMember]
        public bool ManagedLoadBalancing
        {
            get
            {
                return (bool)this[MethodBase.GetCurrentMethod()];
            }

            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        [DataMember]
        public int MaxBitrate
        {
            get
            {
                return (int)this[MethodBase.GetCurrentMethod()];
            }

            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        [DataMember]
        public int MaxSessions
        {
            get
            {
                return (int)this[MethodBase.GetCurrentMethod()];
            }

            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        [DataMember]
        public AssignmentState AssignmentState
        {
            get
            {
                // The enum is kept as its int value: written with an int cast, and read back by
                // unboxing to int and then converting.
                return (AssignmentState)(int)this[MethodBase.GetCurrentMethod()];
            }

            set
            {
                this[MethodBase.GetCurrentMethod()] = (int)value;
            }
        }

        [DataMember]
        public bool LargeLuns
        {
            get
            {
                return (bool)this[MethodBase.GetCurrentMethod()];
            }

            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        [DataMember]
        public string ChapPassword
        {
            get
            {
                return (string)this[MethodBase.GetCurrentMethod()];
            }

            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        public DataObject Device
        {
            // Returns this object itself as the DataObject behind the interface.
            get { return this; }
        }

        /// <summary>
        ///   Gets the parent VRM.
        /// </summary>
        public BaseVrmDataObject ParentVrm
        {
            // Hard cast: a null Parent gives null, but a parent of any type other than
            // BaseVrmDataObject throws InvalidCastException.
            get { return (BaseVrmDataObject)this.Parent; }
        }

        public VrmPoolDataObject GetPool()
        {
            // Only a parent that is an OperatingVrmDataObject has pools to search; any other
            // parent, or none, returns null.
            var operatingVrmDataObject = this.Parent as OperatingVrmDataObject;
            if (operatingVrmDataObject == null)
            {
                return null;
            }

            // Checks pools in order and each pool's storages in order, returning the first pool
            // that lists an object equal to this one; if no pool lists it, the result is null.
            foreach (var poolDataObject in operatingVrmDataObject.Pools)
            {
                foreach (var storage in poolDataObject.Storages)
                {
                    if (storage.Equals(this))
                    {
                        return poolDataObject;
                    }
                }
            }

            return null;
        }
        #region ICmlibDevice Members

        public string CmlibConnection
        {
            get
            {
                var connectionString = string.Format("rcpp://{0}:{1}@{2}{3}",
                                         this.Credentials.UserName,
                                         this.Credentials.Password,
                                         this.NetworkAddress,
                                         string.Empty); // No Lun Information

                return connectionString;
            }
        }

        #endregion
    }
}
