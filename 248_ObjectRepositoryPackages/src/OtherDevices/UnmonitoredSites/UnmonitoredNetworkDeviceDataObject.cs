using System.Net;
using System.Reflection;
using Ixdalin.Cctv.DeviceApi;
using INetworkDevice = Ixdalin.Cctv.DeviceApi.INetworkDevice;
using ObjectRepository.Attributes;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
namespace ObjectRepository.Packages.OtherDevices.UnmonitoredSites
{
    /// <summary>
    /// Concrete implementation of the <see cref="UnmonitoredNetworkDeviceDataObject"/> device.
    /// </summary>
    [DataClass(typeof(OtherDevicesPackage))]
    public class UnmonitoredNetworkDeviceDataObject : CompositeDeviceDataObject, INetworkDevice
    {
        /// <summary>
        /// Gets or sets the device type.
        /// </summary>
        [DataMember]
        public UnmonitoredNetworkDeviceTypeEnum DeviceType
        {
            // The stored value is an int, so the enum is cast through int in both directions.
            get { return (UnmonitoredNetworkDeviceTypeEnum)(int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = (int)value; }
        }

        /// <summary>
        /// Gets or sets the device description.
        /// </summary>
        [DataMember]
        public string Description
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets the network address (URI) of the device.
        /// </summary>
        [DataMember]
        public string NetworkAddress
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets the user name used to access the device.
        /// </summary>
        [DataMember]
        public string UserName
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets the password to use when accessing the device
        /// </summary>
        [DataMember]
        public string UserPassword
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets a flag whether to use https.
        /// </summary>
        [DataMember]
        public bool UseHttps
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets the user credentials
        /// </summary>
        /// <value><see cref="NetworkCredential"/>.</value>
        public NetworkCredential Credentials
        {
            // The credential is built fresh from the stored name and password on every read.
            // Changing the returned object does not change the device.
            get
            {
                return new NetworkCredential(this.UserName, this.UserPassword);
            }

            // Setting null stores empty strings rather than null for both the name and the
            // password.
            set
            {
                this.UserName = (value != null) ? value.UserName : string.Empty;
                this.UserPassword = (value != null) ? value.Password : string.Empty;
            }
        }
    }
}
