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
    /// DiBos specific relay data object
    /// </summary>
    [DataClass(typeof(DiBosPackage))]
    public class DiBosRelayDataObject : RelayDataObject, INetworkDevice
    {
        public DiBosServerDeviceDataObject DiBosServer => (DiBosServerDeviceDataObject)Owner;

        /// <summary>
        /// Default constructor
        /// </summary>
        internal DiBosRelayDataObject()
            : base()
        {
        }

        /// <summary>
        /// Parameterized constructor
        /// </summary>
        internal DiBosRelayDataObject(string displayName, long longId)
            : this()
        {
            // Id and name only; the server supplies network details.
            DibosId = longId;
            _DisplayName = displayName;
        }

        /// <summary>
        /// Parameterized constructor
        /// </summary>
        internal DiBosRelayDataObject(string displayName, long longId, Guid dibosGuid)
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

        #region INetworkDevice interface

        /// <summary>
        /// Used by NetworkDeviceDiscoveryCommand after getting device from VSDK
        /// so that if the server cannot be contacted we have address to show to user
        /// </summary>
        public string NetworkAddress => DiBosServer.NetworkAddress;

        /// <summary>
        /// The network credentials to use for connecting to the device.
        /// </summary>
        public NetworkCredential Credentials => new NetworkCredential(DiBosServer.UserName, DiBosServer.UserPassword);

        #endregion 
    }
}
