/*
 * Holds one port mapping that pairs a local address with a public port, a private port and a
 * protocol, and that may be tied to a device. Every property reads and writes through the
 * DataObject indexer, keyed by the accessor that makes the call, so the class keeps no fields of
 * its own. The two constructors decide whether the entry counts as manual: the one without a
 * device marks it manual, and the one with a device does not.
 */
using ObjectRepository.Packages.Devices;
using ObjectRepository.TypeSystem;
using System;
using System.Reflection;

namespace ObjectRepository.Packages.Network
{
    /// <summary>
    /// Represents data of one port entry in the channels table
    /// </summary>
    [DataClass(typeof(DevicePackage))]
    public class PortMappingDataObject : DataObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PortMappingDataObject"/> class.
        /// </summary>
        public PortMappingDataObject()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PortMappingDataObject"/> class.
        /// </summary>
        public PortMappingDataObject(string localAddress, int publicPort, int privatePort, Protocol protocol)
        {
            // An entry without a device sets ManualEntry to true and sets Device to null
            // explicitly. Neither constructor sets DisplayName or PublicPortFixed.
            ManualEntry = true;
            Device = null;
            LocalAddress = localAddress;
            PublicPort = publicPort;
            PrivatePort = privatePort;
            Protocol = protocol;
        }
	    /// <summary>
        /// Initializes a new instance of the <see cref="PortMappingDataObject"/> class.
        /// </summary>
        public PortMappingDataObject(DeviceDataObject device, string localAddress, int publicPort, int privatePort, Protocol protocol)
        {
            // A device-bound entry sets ManualEntry to false, so ToString leaves out the " manual"
            // marker.
            ManualEntry = false;
            Device = device;
            LocalAddress = localAddress;
            PublicPort = publicPort;
            PrivatePort = privatePort;
            Protocol = protocol;
        }

	    [DataMember(StorageMode = StorageMode.Stripe)]
        public bool ManualEntry
        {
            // MethodBase.GetCurrentMethod() returns this accessor, and the indexer uses it as the
            // key of this member. Every property in this class follows the same pattern.
            get { return (bool)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public DeviceDataObject Device
        {
            // The stored value is cast first to DataObject and then to DeviceDataObject, so a
            // stored value of any other type throws InvalidCastException.
            get { return (DeviceDataObject) (DataObject) this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string DisplayName
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string LocalAddress
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember(StorageMode = StorageMode.Stripe)]
        public int PublicPort
        {
            get { return (int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember(StorageMode = StorageMode.Stripe)]
        public bool PublicPortFixed
        {
            get { return (bool)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember(StorageMode = StorageMode.Stripe)]
        public int PrivatePort
        {
            get { return (int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// The enum is stored as an int, as ValueDataType.Integer declares. The getter casts the
        /// stored int back to Protocol and the setter converts to int before storing, so both sides
        /// must stay in step.
        /// </summary>
        [DataMember(StorageMode = StorageMode.Stripe, ValueDataType = ValueDataType.Integer)]
        public Protocol Protocol
        {
            get { return (Protocol)(int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = (int)value; }
        }

        /// <summary>
        /// Returns a <see cref="String"/> that represents the current object.
        /// </summary>
        /// <returns>A <see cref="String"/> that represents the current object.</returns>
        public override string ToString()
        {
            // Example: LocalAddress "a", PublicPort 8080, PrivatePort 80, protocol value P,
            // ManualEntry true and PublicPortFixed false give "[a -> 8080/80 (P) manual]". With
            // both flags true the suffix becomes " manual fixed".
            return string.Format("[{0} -> {1}/{2} ({3}){4}{5}]",
                        LocalAddress, PublicPort, PrivatePort, Protocol,
                        ManualEntry ? " manual" : "",
                        PublicPortFixed ? " fixed" : "");
        }
    }
}
