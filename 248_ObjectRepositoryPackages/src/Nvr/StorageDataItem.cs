/*
 * A storage entry whose saved properties (name, path, usage flags, size, free space and logon
 * data) are read and written through the base indexer, keyed by the calling accessor. It also
 * serves as IStorage and INetworkDevice. For the parent recorder and the network address it looks
 * at its Owner. Every other interface member returns a fixed empty or unknown value.
 */
using System.Collections.Generic;
using System.Net;
using System.Reflection;

using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.DeviceApi.Config;
using Ixdalin.Cctv.DeviceApi.Storage;
using Ixdalin.Vms.Shared.Infrastructure.Services;

using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Nvr
{
    [DataClass(typeof(NvrPackage))]
    public class StorageDataItem : CoreDataItem, INamedObject, IStorage, INetworkDevice
    {
        #region INamedObject Members

        string INamedObject.DisplayName
        {
            get => DisplayName;

            set => DisplayName = value;
        }

        [DataMember]
        public string DisplayName
        {
            // Each DataMember accessor uses MethodBase.GetCurrentMethod() as its key, so every
            // getter and setter pair shares one slot in the base store. The stored object is cast
            // back to the property's type.
            get => (string)this[MethodBase.GetCurrentMethod()];

            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        #endregion

        #region INetworkDevice Implementation

        string INetworkDevice.NetworkAddress
        {
            get
            {
                // Only an owner that implements IConfigurableRecorder supplies an address. Any
                // other owner, including none, yields an empty string.
                return this.Owner is IConfigurableRecorder recorder ? recorder.NetworkAddress : string.Empty;
            }
        }

        /// <summary>
        /// Returns a new, empty NetworkCredential on every read, so this interface exposes no user
        /// or password.
        /// </summary>
        public NetworkCredential Credentials => new NetworkCredential();

        #endregion

        /// <summary>
        /// Server relative disk path utilized per this storage entry
        /// </summary>
        [DataMember]
        public string Path
        {
            get => (string)this[MethodBase.GetCurrentMethod()];

            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// Examples: "\\srv\rec" gives true and "D:\rec" gives false. Path must be set, because
        /// StartsWith is called on it directly.
        /// </summary>
        public bool IsUnc => Path.StartsWith(@"\\");

        [DataMember]
        public bool IsUsed
        {
            get => (bool)this[MethodBase.GetCurrentMethod()];

            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        [DataMember]
        public bool IsLocal
        {
            get => (bool)this[MethodBase.GetCurrentMethod()];

            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// Storage size (GB)
        /// </summary>
        [DataMember]
        public double Size
        {
            get => (double)this[MethodBase.GetCurrentMethod()];

            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// Free space (GB)
        /// </summary>
        [DataMember]
        public double Free
        {
            get => (double)this[MethodBase.GetCurrentMethod()];

            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// Logon user id used to read this disk. (NULL -> no logon. == "" LocalSystem account)
        /// </summary>
        [DataMember]
        public string LogonUID
        {
            // Per the summary, null and an empty string mean different logon modes, so do not
            // normalise one into the other.
            get => (string)this[MethodBase.GetCurrentMethod()];

            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// Logon password used to read this disk.
        /// </summary>
        [DataMember]
        public string LogonPwd
        {
            get => (string)this[MethodBase.GetCurrentMethod()];

            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        public override string ToString()
        {
            // Returns whatever DisplayName holds, which is null if it was never set.
            return DisplayName;
        }

        #region IStorage implementation

        /// <summary>
        /// The as cast gives null when the owner is not an IConfigurableRecorder, so callers must
        /// handle a missing parent.
        /// </summary>
        IRecorder IStorage.Parent => this.Owner as IConfigurableRecorder;

        /// <summary>
        /// A new empty array is returned on each read, so a storage never lists targets.
        /// </summary>
        IEnumerable<ITarget> IStorage.Targets => new ITarget[0];

        /// <summary>
        /// Always reports an unknown storage type, whatever Path or IsUnc say.
        /// </summary>
        public IStorageType Type => new StorageTypeUnknown();

        /// <summary>
        /// The config IPs and the password are always empty strings. The real logon data lives in
        /// LogonUID and LogonPwd.
        /// </summary>
        public string ConfigIp1 => string.Empty;

        public string ConfigIp2 => string.Empty;

        public string Password => string.Empty;

        #endregion
    }
}
