using System.Net;
using System.Reflection;

using Ixdalin.Cctv.DeviceApi;

using ObjectRepository.Attributes;
using ObjectRepository.Packages.Devices;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Nvr
{
    /// <summary>
    /// Information about a NetApp E-Series controller storage devices.
    /// </summary>
    [DataClass(typeof(NvrPackage))]
    public class EseriesStorageDataObject : CompositeDeviceDataObject, INetworkDevice, IAdditionalNetworkAddressDevice
    {
        /// <summary>
        /// This constructor is protected in order to ensure that this class is always initialised via one of the other constructors.
        /// </summary>
        protected EseriesStorageDataObject()
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="EseriesStorageDataObject"/> type.
        /// </summary>
        public EseriesStorageDataObject(StorageTypeIScsi deviceType)
        {
            // Goes through the IscsiType setter, which splits the type into its stored minor
            // number and text.
            this.IscsiType = deviceType;
        }

        /// <summary>
        /// User to connect the VRM server to the E-Series controller storage device.
        /// </summary>
        [DataMember]
        public string UserName
        {
            get => (string)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// User password to connect the VRM server to the E-Series controller storage device.
        /// </summary>
        [DataMember]
        public string Password
        {
            get => (string)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// IP address to the management port 1 of the E-Series controller storage device.
        /// </summary>
        [DataMember]
        public string ManagementIp1
        {
            get => (string)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// IP address to the management port 2 of the E-Series controller storage device.
        /// </summary>
        [DataMember]
        public string ManagementIp2
        {
            get => (string)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// IP address and channel information of a VRM backup storage to the VRM scsi port 1.
        /// </summary>
        [DataMember]
        [Child]
        public VrmStorage IscsiController1
        {
            get => (VrmStorage)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// IP address and channel information of a VRM backup storage to the VRM scsi port 2.
        /// </summary>
        [DataMember]
        [Child]
        public VrmStorage IscsiController2
        {
            get => (VrmStorage)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// IP address and channel information of a VRM backup storage to the VRM scsi port 1 to backup channel of controller 1 connection.
        /// </summary>
        [DataMember]
        [Child]
        public VrmStorage IscsiController12
        {
            get => (VrmStorage)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// IP address and channel information of a VRM backup storage to the VRM scsi port 2 to backup channel of controller 2 connection.
        /// </summary>
        [DataMember]
        [Child]
        public VrmStorage IscsiController22
        {
            get => (VrmStorage)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// Gets ip address and channel information of a VRM backup storage to the VRM scsi port 1.
        /// </summary>
        public void GetIscsi11Params(out string ipAddress, out int channelNumber, out bool isBackupChannel)
        {
            // Port 1 uses controller 1's primary address; if that is not set, it falls back to
            // controller 2's multipathing address as a backup channel.
            GetIscsiParams(this.IscsiController1, this.IscsiController2, out ipAddress, out channelNumber, out isBackupChannel);
        }

        /// <summary>
        /// Gets ip address and channel information of a VRM backup storage to the VRM scsi port 1 to backup channel of controller 1.
        /// </summary>
        public void GetIscsi12Params(out string ipAddress, out int channelNumber, out bool isBackupChannel)
        {
            // Same fallback order for the second path: IscsiController12 first, then
            // IscsiController22 as backup.
            GetIscsiParams(this.IscsiController12, this.IscsiController22, out ipAddress, out channelNumber, out isBackupChannel);
        }

        /// <summary>
        /// Gets ip address and channel information of a VRM backup storage to the VRM scsi port 2.
        /// </summary>
        public void GetIscsi21Params(out string ipAddress, out int channelNumber, out bool isBackupChannel)
        {
            // The same pair as port 1 in reverse order, so each port prefers its own controller
            // and backs up onto the other.
            GetIscsiParams(this.IscsiController2, this.IscsiController1, out ipAddress, out channelNumber, out isBackupChannel);
        }

        /// <summary>
        /// Gets ip address and channel information of a VRM backup storage to the VRM scsi port 2 to the backup channel of controller 2.
        /// </summary>
        public void GetIscsi22Params(out string ipAddress, out int channelNumber, out bool isBackupChannel)
        {
            // Uses IscsiController22 first and falls back to IscsiController12.
            GetIscsiParams(this.IscsiController22, this.IscsiController12, out ipAddress, out channelNumber, out isBackupChannel);
        }

        /// <summary>
        /// Defaults are empty address, channel 0 and not backup; if both controllers are null the
        /// caller gets exactly these.
        /// </summary>
        private static void GetIscsiParams(VrmStorage firstController, VrmStorage secondController, out string ipAddress, out int channelNumber, out bool isBackupChannel)
        {
            ipAddress = string.Empty;
            channelNumber = 0;
            isBackupChannel = false;
            if (firstController != null)
            {
                // The primary path uses NetworkAddress, while the backup path below uses
                // MultipathingNetworkAddress of the other controller.
                ipAddress = firstController.NetworkAddress;
                channelNumber = firstController.ChannelNumber;
            }
            else if (secondController != null)
            {
                // The backup keeps the other controller's own ChannelNumber; isBackupChannel tells
                // the caller this address came from the fallback.
                ipAddress = secondController.MultipathingNetworkAddress;
                channelNumber = secondController.ChannelNumber;
                isBackupChannel = true;
            }
        }

        #region Internal IssciType mapping

        /// <summary>
        /// Together with DeviceTypeText this stores the iSCSI device type; only the IscsiType
        /// property should set it, so the two fields always stay in step.
        /// </summary>
        [DataMember]
        internal int DeviceTypeMinor
        {
            get => (int)this[MethodBase.GetCurrentMethod()];
            // The setter is private so that the minor number cannot be changed apart from its
            // text.
            private set => this[MethodBase.GetCurrentMethod()] = value;
        }

        [DataMember]
        internal string DeviceTypeText
        {
            get => (string)this[MethodBase.GetCurrentMethod()];
            private set => this[MethodBase.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// Gets the current device type.
        /// </summary>
        public StorageTypeIScsi IscsiType
        {
            // A new StorageTypeIScsi is built from the stored pair on each read, so changes to the
            // returned object are not saved.
            get => new StorageTypeIScsi(this.DeviceTypeMinor, this.DeviceTypeText);

            set
            {
                // Both fields are written together. If StorageTypeIScsi is a class, a null value
                // throws here before either field changes.
                this.DeviceTypeMinor = value.Minor;
                this.DeviceTypeText = value.Text;
            }
        }

        #endregion

        #region INetworkDevice implementation

        /// <summary>
        /// Gets the IP address or resolvable name.
        /// </summary>
        public string NetworkAddress => this.ManagementIp1;

        /// <summary>
        /// Gets the credentials of this device.
        /// </summary>
        public NetworkCredential Credentials => new NetworkCredential(this.UserName, this.Password);

        #endregion

        #region IAdditionalNetworkAddressDevice implementation

        /// <summary>
        /// Gets the additional IP address or resolvable name.
        /// </summary>
        public string AdditionalNetworkAddress => this.ManagementIp2;

        /// <summary>
        /// Gets the network address mapper used to hide the implementation details of different handling the NetworkAddress and AdditionalNetworkAddress properties.
        /// </summary>
        public INetworkDevice AddressMapper => new NetworkAddressMapper(this);
        #endregion
    }
}
