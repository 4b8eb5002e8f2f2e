using System.Net;
using System.Reflection;

using Ixdalin.Cctv.DeviceApi;

using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository.Attributes;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;
namespace ObjectRepository.Packages.OtherDevices.AccessControl
{
    /// <summary>
    /// Data object representing an AccessControlServer.
    /// </summary>
    [DataClass(typeof(OtherDevicesPackage))]
    [AuditTrailClass(DomainCategory.Devices, "DeviceType_Acs")]
    public class AccessControlSystemDeviceDataObject : CompositeDeviceDataObject, INetworkDevice, IAcsEntity
    {
        /// <summary>
        /// Gets/sets the network address of the device used for communication.
        /// </summary>
        [DataMember]
        [AuditTrailMember(DomainType.Device, nameof(NetworkAddress), IncludeMode.Always)]
        public string NetworkAddress
        {
            // The same accessor pattern as every member here: the store is keyed by this
            // accessor's method, so the names must stay in step.
            get => (string)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        [DataMember]
        public string UserName
        {
            get => (string)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// Gets or sets the user password.
        /// </summary>
        [DataMember]
        public string UserPassword
        {
            // Kept as a plain string in the data store, like every other member here.
            get => (string)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// Gets or sets the user name and password wrapped within a network credential class.
        /// </summary>
        public NetworkCredential Credentials
        {
            get
            {
                // A new credential is built on each read, so changing the returned object does not
                // write back; assign Credentials or set UserName and UserPassword instead.
                return new NetworkCredential(this.UserName, this.UserPassword);
            }

            set
            {
                // Assigning null clears both fields to empty strings rather than storing null.
                this.UserName = value != null ? value.UserName : string.Empty;
                // Only UserName and Password are copied; any domain on the assigned credential is
                // dropped.
                this.UserPassword = value != null ? value.Password : string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the type of access control system.
        /// </summary>
        [DataMember]
        public string SystemType
        {
            get => (string)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// Gets/sets the ACS entity id.
        /// </summary>
        [DataMember]
        public string AcsEntityId
        {
            get => (string)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// Gets a collection of AccessControllers.
        /// </summary>
        [DataMember(typeof(AccessControllerDeviceDataObject), Binding.Composite)]
        [Child]
        public ValueCollection<AccessControllerDeviceDataObject> AccessControllers => new ValueCollection<AccessControllerDeviceDataObject>(this[MethodBase.GetCurrentMethod()], this);
    }
}
