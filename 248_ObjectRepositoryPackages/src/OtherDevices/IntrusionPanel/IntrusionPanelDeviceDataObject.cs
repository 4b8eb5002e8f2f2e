using System.Net;
using System.Reflection;
using Ixdalin.Cctv.DeviceApi;
using INetworkDevice = Ixdalin.Cctv.DeviceApi.INetworkDevice;
using ObjectRepository.Attributes;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;

namespace ObjectRepository.Packages.OtherDevices.IntrusionPanel
{
    /// <summary>
    /// Concrete implementation of the <see cref="IntrusionPanelDeviceDataObject"/> device.
    /// </summary>
    [AuditTrailClass(DomainCategory.Configuration, "IntrusionPanelDeviceType")]
    [DataClass(typeof(OtherDevicesPackage), SecurityCheck = Secured.DirectRights)]
    public class IntrusionPanelDeviceDataObject : DeviceDataObject, INetworkDevice, IAssignable
    {
        /// <summary>
        /// Gets or sets the user password.
        /// </summary>
        [DataMember]
        public string UserPassword
        {
            // The panel is accessed with a password only. The user name in Credentials is always
            // empty.
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets the network address (URI) of the device.
        /// </summary>
        [AuditTrailMember(DomainType.NetworkAddress, "NetworkAddress", IncludeMode.MandatoryIdentifier)]
        [DataMember]
        public string NetworkAddress
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets the network port of the intrusion panel.
        /// </summary>
        [AuditTrailMember(DomainType.UserDefined, "NetworkPort", IncludeMode.MandatoryInformative)]
        [DataMember]
        public int NetworkPort
        {
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets the panel type name.
        /// </summary>
        [DataMember]
        public string PanelTypeName
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets sets the the areas which belong to this intrusion panel 
        /// </summary>
        [Child]
        [DataMember(typeof(IntrusionPanelAreaDataObject), Binding.Composite)]
        public ValueCollection<IntrusionPanelAreaDataObject> Areas
        {
            get { return new ValueCollection<IntrusionPanelAreaDataObject>(this[MethodInfo.GetCurrentMethod()], this); }
        }

        /// <summary>
        /// Gets sets the the keypads which belong to this intrusion panel 
        /// </summary>
        [Child]
        [DataMember(typeof(IntrusionPanelPointDataObject), Binding.Composite)]
        public ValueCollection<IntrusionPanelPointDataObject> Keypads
        {
            get { return new ValueCollection<IntrusionPanelPointDataObject>(this[MethodInfo.GetCurrentMethod()], this); }
        }

        /// <summary>
        /// Gets sets the the outputs which belong to this intrusion panel 
        /// </summary>
        [Child]
        [DataMember(typeof(IntrusionPanelOutputDataObject), Binding.Composite)]
        public ValueCollection<IntrusionPanelOutputDataObject> Outputs
        {
            get { return new ValueCollection<IntrusionPanelOutputDataObject>(this[MethodInfo.GetCurrentMethod()], this); }
        }

        /// <summary>
        /// Gets or sets the the doors which belong to this intrusion panel 
        /// </summary>
        [Child]
        [DataMember(typeof(IntrusionPanelDoorDataObject), Binding.Composite)]
        public ValueCollection<IntrusionPanelDoorDataObject> Doors
        {
            get { return new ValueCollection<IntrusionPanelDoorDataObject>(this[MethodInfo.GetCurrentMethod()], this); }
        }

        /// <summary>
        /// Gets the user credentials
        /// </summary>
        /// <value><see cref="NetworkCredential"/>.</value>
        public NetworkCredential Credentials
        {
            get
            {
                // The credential is built fresh on each read and always has an empty user name.
                // This property has no setter.
                return new NetworkCredential(string.Empty, this.UserPassword);
            }
        }

        /// <summary>
        /// Gets or sets the assignment flags for the device.
        /// </summary>
        [DataMember]
        public AssignmentState AssignmentState
        {
            get { return (AssignmentState)(int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = (int)value; }
        }
    }
}
