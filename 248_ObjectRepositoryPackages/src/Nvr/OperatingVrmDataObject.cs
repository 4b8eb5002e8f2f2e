using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Security.Cryptography;
using Ixdalin.Cctv.DeviceApi;
using INetworkDevice = Ixdalin.Cctv.DeviceApi.INetworkDevice;
using Ixdalin.Cctv.DeviceApi.Config;
using Ixdalin.Cctv.DeviceApi.Storage;
using Ixdalin.Collections.Generic;
using Ixdalin.Net;
using Ixdalin.Utilities;
using ObjectRepository.Attributes;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;

namespace ObjectRepository.Packages.Nvr
{
    /// <summary>
    /// Abstract base class for the VRM device node in the GARTEVO configuration. Contains all code 
    /// that is independent from the redundancy mode.
    /// </summary>
    [DataClass(typeof(NvrPackage))]
    public abstract class OperatingVrmDataObject : BaseVrmDataObject, IConfigurableRecorder, IRecorder, INetworkDevice
    {
        public const int VrmMaxPasswordLength = 30;
        private const string GartevoPrefix = "$GARTEVO$";
        private const string Unrestricted = "Unrestricted";
        private const string Restricted = "Restricted";
        private const string User = "User";
        private const string PluralS = "s";
        private const string NameOfUnrestrictedUser = GartevoPrefix + Unrestricted + User;
        private const string NameOfUnrestrictedGroup = GartevoPrefix + Unrestricted + User + PluralS;
        private const string NameOfRestrictedUser = GartevoPrefix + Restricted + User;
        private const string NameOfRestrictedGroup = GartevoPrefix + Restricted + User + PluralS;
        /// <summary>
        /// One shared generator serves every password made by CreatePassword.
        /// </summary>
        private static readonly RNGCryptoServiceProvider CryptoServiceProvider = new RNGCryptoServiceProvider();

        #region Constructors

        /// <summary>
        /// Creates no pool and sets no passwords.
        /// </summary>
        protected OperatingVrmDataObject()
        {
        }

        protected OperatingVrmDataObject(string networkAddress, string displayName) : base(networkAddress, displayName)
        {
            // The pool comes first. With an empty pool list it gets number 0, and RemovePool keeps
            // at least one pool from then on.
            AddNewPool();
            // Both service passwords are random from the start and never left unset.
            SetRandomPasswordsForNonAdminUsers();
        }

        #endregion

        #region IConfigurableRecorder

        /// <summary>
        /// True if the pool configuration can be edited by the user, false if each pool must have exactly one
        /// encoder and storage. 
        /// </summary>
        public virtual bool SupportsManualPoolConfiguration
        {
            get { return true; }
        }

        public virtual bool SupportsStreamingGateways
        {
            get { return true; }
        }

        Guid IRecorder.ID
        {
            get { return Id; }
        }

        InstanceId IRecorder.InstanceId
        {
            // Combines the VRM Id with ServerId.
            get { return new InstanceId(Id, ServerId); }
        }

        #endregion

        #region Pools

        public VrmPoolDataObject AddNewPool()
        {
            // All pools are created this way, so this is the right place to set the number.
            var pool = new VrmPoolDataObject(this, GetNextFreePoolNumber());
            PrivatePools.Add(pool);

            return pool;
        }

        public VrmPoolDataObject AddNewPool(int number)
        {
            // Numbers must be unique across pools. A duplicate throws and nothing is added.
            if (Pools.Any(p => p.Number == number))
            {
                throw new ArgumentException("pool number is already in use");
            }

            // All pools are created this way, so this is the right place to set the number.
            var pool = new VrmPoolDataObject(this, number);
            PrivatePools.Add(pool);

            return pool;
        }

        /// <summary>
        /// Returns the lowest non-negative number that is not in use. Examples: {0,1,3} gives 2,
        /// {1,2} gives 0, {0,1,2} gives 3, and no pools gives 0.
        /// </summary>
        private int GetNextFreePoolNumber()
        {
            var lastNumber = -1;
            var numbers = Pools.Select(p => p.Number);
            foreach (var number in numbers.OrderBy(n => n))
            {
                // Sorted order means a gap of more than one marks the first free number. Equal
                // numbers next to each other give 0 and do not stop the scan.
                if (number - lastNumber > 1)
                {
                    break;
                }
                lastNumber = number;
            }
            return lastNumber + 1;
        }

        public void RemovePool(VrmPoolDataObject pool)
        {
            // The guard applies only when the pool really is the last one held. A pool that is not
            // in the list does not trigger it.
            if (PrivatePools.Count == 1 && PrivatePools.Contains(pool))
            {
                throw new InvalidOperationException("Cannot delete the last pool of a VRM.");
            }

            // The pool is notified while it is still attached, before it leaves the collection.
            pool.OnBeforeRemove();

            PrivatePools.Remove(pool);
        }
        #endregion

        #region Storages

        public bool RemoveStorage(IStorage storage)
        {
            // Only VrmStorage is handled. Any other IStorage returns false and nothing changes.
            var vrmStorage = storage as VrmStorage;
            if (vrmStorage != null)
            {
                foreach (var pool in Pools)
                {
                    // Removes the storage from the first pool that holds it and stops there.
                    if (pool.Storages.Contains(vrmStorage))
                    {
                        pool.RemoveStorage(vrmStorage);
                        return true;
                    }
                }
            }
            return false;
        }

        
        #endregion

        #region Encoders

        public bool RemoveEncoder(IConfigurableEncoder encoder)
        {
            var encoderDataObject = encoder as EncoderDeviceDataObject;

            if (encoderDataObject != null)
            {
                foreach (var pool in Pools)
                {
                    // Removes the encoder from the first pool that holds it and returns true. A
                    // type that is not EncoderDeviceDataObject returns false.
                    if (pool.Encoders.Contains(encoderDataObject))
                    {
                        pool.RemoveEncoder(encoderDataObject, false);
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        public virtual void Remove()
        {
            // Every pool is notified first. Without a Broker, that notification is the only thing
            // that happens.
            foreach (var pool in Pools)
            {
                pool.OnBeforeRemove();
            }
            if (Broker != null)
            {
                Broker.Remove(this);
            }
        }

        [DataMember]
        public string BackupAccountPassword
        {
            get { return (string)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }
      
        [DataMember]
        public bool IsMigratedToUseVrmGuids
        {
            get { return (bool)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        IEnumerable<IConfigurableEncoder> IConfigurableRecorder.Encoders
        {
            get { return Encoders.Covariant<EncoderDeviceDataObject, IConfigurableEncoder>(); }
        }

        IEnumerable<IStorage> IConfigurableRecorder.Storages
        {
            get { return Storages.Covariant<VrmStorage, IStorage>(); }
        }

        /// <summary>
        /// Redundancy-dependent collection of encoders (to be implemented by subclasses).
        /// </summary>
        public abstract IEnumerable<EncoderDeviceDataObject> Encoders { get; }

        /// <summary>
        /// Redundancy-dependent collection of streaming gateways (to be implemented by subclasses).
        /// </summary>
        public abstract IEnumerable<StreamingGatewayDataObject> StreamingGateways { get; }

        /// <summary>
        /// Redundancy-dependent collection of storages (to be implemented by subclasses).
        /// </summary>
        public abstract IEnumerable<VrmStorage> Storages { get; }

        /// <summary>
        /// Redundancy-dependent mechanism to add encoders (to be implemented by subclasses).
        /// </summary>
        /// <param name="encoder"></param>
        internal abstract void AddEncoder(EncoderDeviceDataObject encoder);

        /// <summary>
        /// Redundancy-dependent mechanism to remove encoders (to be implemented by subclasses).
        /// </summary>
        /// <param name="encoder"></param>
        /// <param name="setParentToNull">When this is called by RemovePool, setParentToNull is false and the parent of the encoder is connected to another pool.
        /// If this is called because of a removal of the device, setParentToNull is true.</param>
        ///
        // ReSharper disable once UnusedMemberInSuper.Global
        internal abstract void RemoveEncoder(EncoderDeviceDataObject encoder, bool setParentToNull);


        /// <summary>
        /// Redundancy-dependent mechanism to add streaming gateways (to be implemented by subclasses).
        /// </summary>
        /// <param name="gateway"></param>
        internal abstract void AddStreamingGateway(StreamingGatewayDataObject gateway);

        /// <summary>
        /// Redundancy-dependent mechanism to remove streaming gateways (to be implemented by subclasses).
        /// </summary>
        /// <param name="gateway"></param>
        internal abstract void RemoveStreamingGateway(StreamingGatewayDataObject gateway);

        /// <summary>
        /// Redundancy-dependent mechanism to add storage (to be implemented by subclasses).
        /// </summary>
        /// <param name="storage"></param>
        internal abstract void AddStorage(VrmStorage storage);

        /// <summary>
        /// Redundancy-dependent mechanism to remove storage (to be implemented by subclasses).
        /// </summary>
        /// <param name="storage"></param>
        internal abstract void RemoveStorage(VrmStorage storage);

        [DataMember(typeof(VrmPoolDataObject), Binding.Composite, TypeKey = "Pools")]
        internal ValueCollection<VrmPoolDataObject> PrivatePools
        {
            // A new wrapper over the stored value is built on each read.
            get { return new ValueCollection<VrmPoolDataObject>(this[System.Reflection.MethodBase.GetCurrentMethod()], this); }
        }
        
        [Child]
        public IEnumerable<VrmPoolDataObject> Pools
        {
            // Read-only view of the pools. Pools are added only through AddNewPool.
            get { return PrivatePools; }
        }

        #region IRecorder

        IRecorderType IRecorder.Type
        {
            get { return new RecorderType(this); }
        }

        public bool HasAnyDevices()
        {
            // Only encoders and streaming gateways count. Storages alone do not make this true.
            return Pools.Any(pool => pool.Encoders.Any() || pool.StreamingGateways.Any());
        }
        
        /// <summary>
        /// Password for VRM administrator account.
        /// </summary>
        [DataMember]
        public string PasswordForUnrestrictedUser
        {
            get { return (string)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Password for VRM readonly account.
        /// </summary>
        [DataMember]
        public string PasswordForRestrictedUser
        {
            get { return (string)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }
        
        /// <summary>
        /// Plain property without the DataMember attribute, so it is not kept through the indexer
        /// like the stored members.
        /// </summary>
        public bool NeedsLogonWithStandardCredentials { get; set; }

        /// <summary>
        /// GARTEVO standard credentials for VRM with administrator permission. The property is not stored in the configuration.
        /// </summary>
        public VrmNetworkCredential UnrestrictedUserCredentials
        {
            // User name is the prefix plus Unrestricted plus User. The group name is the same with
            // a trailing "s".
            get { return new VrmNetworkCredential(NameOfUnrestrictedUser, PasswordForUnrestrictedUser, NameOfUnrestrictedGroup); }
        }

        /// <summary>
        /// GARTEVO standard credentials for VRM with readonly permission. The property is not stored in the configuration.
        /// </summary>
        public VrmNetworkCredential RestrictedUserCredentials
        {
            get { return new VrmNetworkCredential(NameOfRestrictedUser, PasswordForRestrictedUser, NameOfRestrictedGroup); }
        }

        /// <summary>
        /// VRM default user accounts: $GARTEVO$UnrestrictedUser, $GARTEVO$RestrictedUser
        /// Sets new random passwords for both accounts.
        /// </summary>
        public void SetRandomPasswordsForNonAdminUsers()
        {
            // Each call replaces both stored passwords with two independently generated values.
            PasswordForUnrestrictedUser = CreatePassword();
            PasswordForRestrictedUser = CreatePassword();
        }

        private static string CreatePassword()
        {
            // 24 bytes encode to exactly 32 Base64 characters with no '=' padding, since 24
            // divides by 3.
            byte[] buffer = new byte[24];
            CryptoServiceProvider.GetBytes(buffer);
            // The first 30 characters are kept (VrmMaxPasswordLength). A limit above 32 would make
            // Substring throw.
            var password = Convert.ToBase64String(buffer)
                .Substring(0, VrmMaxPasswordLength)
                .Replace('+', '-').Replace('/', '_');
            return password;
        }
        #endregion

        /// <summary>
        /// Returns the failover device for redundant VRM otherwise null. Redundancy mode resolved dependent.
        /// </summary>
        public abstract IRecorder GetFailover();

        public abstract BaseVrmDataObject GetFailoverVrm();

        #region SubTypes

        /// <summary>
        /// Reads Protocol and the device type from the parent on each access instead of copying
        /// them.
        /// </summary>
        private sealed class RecorderType : IRecorderType
        {
            private readonly OperatingVrmDataObject parent;

            public RecorderType(OperatingVrmDataObject parent)
            {
                this.parent = parent;
            }

            public bool IsVideoApiCompatible
            {
                get { return true; }
            }

            public string Protocol
            {
                get { return parent.Protocol; }
            }

            public string DeviceType
            {
                get { return parent.VsdkDeviceTypeName; }
            }

            public RecorderDeviceType RecorderDeviceType
            {
                get { return RecorderDeviceType.Vrm; }
            }
        }

        #endregion
    }
}
