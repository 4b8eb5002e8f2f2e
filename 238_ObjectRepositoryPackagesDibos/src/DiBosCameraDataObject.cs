using Ixdalin.Cctv.DeviceApi;
using INetworkDevice = Ixdalin.Cctv.DeviceApi.INetworkDevice;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Net;
using Ixdalin.Utilities;

namespace ObjectRepository.Packages.Dibos
{
    /// <summary>
    /// DiBos specific camera data object
    /// </summary>
    [DataClass(typeof(DiBosPackage))]
    public class DiBosCameraDataObject : CameraDataObject, INetworkDevice, IDibosCamera
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        internal DiBosCameraDataObject()
            : base()
        {
        }

        /// <summary>
        /// Explicit implementation exposes the owner through the interface type while the public
        /// property keeps the concrete server type.
        /// </summary>
        IDibosServerDevice IDibosCamera.DiBosServer => DiBosServer;

        /// <summary>
        /// The owner must be a DiBosServerDeviceDataObject; any other owner makes this cast throw,
        /// and a null owner returns null.
        /// </summary>
        public DiBosServerDeviceDataObject DiBosServer => (DiBosServerDeviceDataObject)Owner;

        /// <summary>
        /// Parameterized constructor
        /// </summary>
        internal DiBosCameraDataObject(string displayName, long longId)
            : this()
        {
            // DibosId is set before the display name, but the order carries no dependency.
            DibosId = longId;
            _DisplayName = displayName;
        }

        /// <summary>
        /// Parameterized constructor
        /// </summary>
        internal DiBosCameraDataObject(string displayName, long longId, Guid dibosGuid)
            : this(displayName, longId)
        {
            DibosGuid = dibosGuid;
        }

        /// <summary>
        /// TState id of this camera.
        /// </summary>
        [DataMember]
        public long DibosId
        {
            // The stored value is looked up by the calling property's metadata, so this accessor
            // must stay inside the DibosId property for the key to match.
            get => (long)(base[MethodBase.GetCurrentMethod()]);
            set => base[MethodBase.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// TState guid of this camera.
        /// </summary>
        [DataMember]
        public Guid DibosGuid
        {
            get => (Guid)(base[MethodBase.GetCurrentMethod()]);
            set => base[MethodBase.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// Returns the Ixdalin.Cctv.DeviceApi.ICameraType instance of the camera
        /// </summary>
        protected override ICameraType Type
        {
            get
            {
                // The type is built anew on each read with fixed "DiBos" names, so it follows the
                // current IsVideoApiCompatible and Protocol values.
                return new CameraType(IsVideoApiCompatible, false, Protocol, "DiBos", "DiBos", false);
            }
        }

        #region INetworkDevice Members

        string INetworkDevice.NetworkAddress
        {
            // Cameras have no address of their own; they borrow the owning server's translated
            // address.
            get { return DiBosServer.NetworkAddress; }
        }

        NetworkCredential INetworkDevice.Credentials
        {
            // A new credential object is built on each read, so later changes to the server's
            // login show up here.
            get { return new NetworkCredential(DiBosServer.UserName, DiBosServer.UserPassword); }
        }

        #endregion

        /// <summary>
        /// Indicates, if the camera supports the dome protocol
        /// </summary>
        public override bool HasDomeProtocol => false;

        /// <summary>
        /// Dictionary of predefined positions (key: position's id, value: position's name).
        /// Null if position names are not knows and must be retrieved from the camera.
        /// </summary>
        ///
        private Dictionary<int, string> predefinedPositions = null;
        public override Dictionary<int, string> PredefinedPositionsDictionary
        {
            // A null field falls back to the base dictionary; setting null restores that fallback.
            get => predefinedPositions ?? base.PredefinedPositionsDictionary;
            set => predefinedPositions = value;
        }

        /// <summary>
        /// Dictionary of command IDs and names
        /// </summary>
        private Dictionary<int, string> auxCommands;

        public override Dictionary<int, string> AuxCommandsDictionary
        {
            // Same fallback rule as the predefined positions: null means use the base value.
            get => auxCommands ?? base.AuxCommandsDictionary;
            set => auxCommands = value;
        }
    }
}
