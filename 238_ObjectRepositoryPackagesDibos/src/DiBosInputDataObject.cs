using Ixdalin.Cctv.DeviceApi;
using INetworkDevice = Ixdalin.Cctv.DeviceApi.INetworkDevice;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using System;
using System.Net;
using System.Reflection;

namespace ObjectRepository.Packages.Dibos
{
    /// <summary>
    /// DiBos specific input data object
    /// </summary>
    [DataClass(typeof(DiBosPackage))]
    public class DiBosInputDataObject : InputDataObject, INetworkDevice
    {
        /// <summary>
        /// A relay or input owned by anything other than a DiBos server makes this cast throw.
        /// </summary>
        public DiBosServerDeviceDataObject DiBosServer => (DiBosServerDeviceDataObject)Owner;

        /// <summary>
        /// Default constructor
        /// </summary>
        internal DiBosInputDataObject()
            : base()
        {
        }

        /// <summary>
        /// Parameterized constructor
        /// </summary>
        internal DiBosInputDataObject(string displayName, long longId)
            : this()
        {
            // Address and credentials always come from the owner, so only the id and name are
            // stored here.
            DibosId = longId;
            _DisplayName = displayName;
        }

        /// <summary>
        /// Parameterized constructor
        /// </summary>
        internal DiBosInputDataObject(string displayName, long longId, Guid dibosGuid)
            : this(displayName, longId)
        {
            DibosGuid = dibosGuid;
        }

        /// <summary>
        /// TState id.
        /// </summary>
        [DataMember]
        public long DibosId
        {
            get => (long)(base[MethodBase.GetCurrentMethod()]);
            set => base[MethodBase.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// TState guid.
        /// </summary>
        [DataMember]
        public Guid DibosGuid
        {
            get => (Guid)(base[MethodBase.GetCurrentMethod()]);
            set => base[MethodBase.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// Used by NetworkDeviceDiscoveryCommand after getting device from VSDK
        /// so that if the server cannot be contacted we have address to show to user
        /// </summary>
        public string NetworkAddress => DiBosServer.NetworkAddress;

        /// <summary>
        /// The network credentials to use for connecting to the device.
        /// </summary>
        public NetworkCredential Credentials => new NetworkCredential(DiBosServer.UserName, DiBosServer.UserPassword);
    }
}
