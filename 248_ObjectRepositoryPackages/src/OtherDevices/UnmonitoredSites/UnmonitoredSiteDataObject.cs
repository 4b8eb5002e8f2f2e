using System.Collections.Generic;
using System.Reflection;
using Ixdalin.Cctv.DeviceApi;
using INetworkDevice = Ixdalin.Cctv.DeviceApi.INetworkDevice;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using ObjectRepository.Attributes;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;

namespace ObjectRepository.Packages.OtherDevices.UnmonitoredSites
{
    /// <summary>
    /// Concrete implementation of the <see cref="IUnmonitoredSite"/> device.
    /// </summary>
    [DataClass(typeof(OtherDevicesPackage))]
    public class UnmonitoredSiteDataObject : CompositeDeviceDataObject, IAssignable, IUnmonitoredSite
    {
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
        /// Gets the network device list.
        /// </summary>
        /// <value>The network device list.</value>
        [Child]
        [DataMember(typeof(UnmonitoredNetworkDeviceDataObject), Binding.Composite)]
        public ValueCollection<UnmonitoredNetworkDeviceDataObject> NetworkDeviceList
        {
            // Each read returns a new wrapper over the stored child list, so changes made through
            // it go to this site's data.
            get { return new ValueCollection<UnmonitoredNetworkDeviceDataObject>(this[MethodInfo.GetCurrentMethod()], this); }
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

        /// <summary>
        /// Gets or sets the time zone information id. E.g.: "Central Europe Standard Time".
        /// </summary>
        /// <value><see cref="string" />.</value>
        [DataMember]
        public string TimeZoneInfoId
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets the list of network devices for this site.
        /// </summary>
        /// <value>The list of network devices for this site.</value>
        public IEnumerable<INetworkDevice> DeviceList
        {
            // Exposes the same network devices under the INetworkDevice interface. Entries come
            // from NetworkDeviceList, so there is no separate list to keep in step.
            get { return this.NetworkDeviceList; }
        }
    }
}
