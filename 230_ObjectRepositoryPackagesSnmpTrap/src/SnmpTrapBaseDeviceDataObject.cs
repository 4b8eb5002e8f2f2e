using System.Net;
using System.Reflection;
using ObjectRepository.Packages.Devices;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.SnmpTrap
{
    /// <summary>
    /// Common base of the devices that send SNMP traps to the system (trap receivers and RMON
    /// event receivers). The devices a trap is accepted from are kept as IP ranges in
    /// NetworkAddressList; NetworkAddress reads and writes its single first address.
    /// </summary>
    [DataClass(typeof(SnmpTrapPackage))]
    public class SnmpTrapBaseDeviceDataObject : DeviceDataObject
    {
        /// <summary>
        /// Constructor for the store to rebuild the object from saved data.
        /// </summary>
        protected SnmpTrapBaseDeviceDataObject()
        {
        }

        /// <summary>
        /// A new device named <paramref name="name"/> with an empty device list that holds
        /// <paramref name="address"/> if it is a valid IP address.
        /// </summary>
        protected SnmpTrapBaseDeviceDataObject(string name, string address)
        {
            DisplayName = name;
            NetworkAddressList = new SnmpTrapDeviceListDataObject();
            NetworkAddress = address;
        }

        /// <summary>
        /// The IP ranges of the devices whose traps are accepted; owned by this device.
        /// </summary>
        [DataMember(typeof(SnmpTrapDeviceListDataObject), Binding.Composite)]
        public SnmpTrapDeviceListDataObject NetworkAddressList
        {
            get { return (SnmpTrapDeviceListDataObject)(DataObject)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// The first address of NetworkAddressList ("" when the list is empty). Setting it adds the
        /// address to the list; a value that is no IP address leaves the list as it is.
        /// </summary>
        public string NetworkAddress
        {
            get { return NetworkAddressList == null ? string.Empty : NetworkAddressList.GetSingleDevice(); }
            set
            {
                IPAddress ip;
                if (NetworkAddressList != null && IPAddress.TryParse(value, out ip))
                {
                    NetworkAddressList.AddSingleDevice(ip);
                }
            }
        }
    }
}
