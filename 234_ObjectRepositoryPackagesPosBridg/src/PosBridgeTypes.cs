/*
 * Declares a data package at version 1.1 with two data classes. The first is a POS bridge device
 * holding a server IP address, two port numbers and sixteen child input slots. The second is the
 * input object placed in those slots. Every data property stores its value through the base
 * object's indexer, keyed by the running accessor's MethodInfo, rather than in a field. Setting a
 * slot makes the device the input's Owner before the value is stored. An input reads its network
 * address through its Parent, so it only works once it sits under an object that implements
 * INetworkDevice.
 */
using System.Xml.Serialization;
using System.Net;
using System.Reflection;

using ObjectRepository.Attributes;
using ObjectRepository.TypeSystem;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Packages.Core;
using Ixdalin.Cctv.DeviceApi;
using INetworkDevice = Ixdalin.Cctv.DeviceApi.INetworkDevice;
using ObjectRepository.Packages.Devices;

namespace ObjectRepository.Packages.PosBridge
{
    /// <summary>
    /// Empty marker type: the data classes below name it through typeof in their DataClass
    /// attribute to join this package.
    /// </summary>
    [DataPackage(MajorVersion = 1, MinorVersion = 1)]
    public class PosBridgePackages
    {
    }


    #region PosBridge InputData

    /// <summary>
    /// One input of a POS bridge device. It also implements INetworkDevice by forwarding the
    /// address to its parent.
    /// </summary>
    [DataClass(typeof(PosBridgePackages), SecurityCheck = Secured.None)]
    public class PosBridgeInputDataObject : InputDataObject, INetworkDevice
    {
        public PosBridgeInputDataObject()
            : base()
        {
        }

        [DataMember()]
        public int InputNr
        {
            // The stored value is unboxed to int, so a null stored value throws here instead of
            // yielding zero.
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        public string NetworkAddress
        {
            // The `as` cast gives null when Parent is missing or does not implement
            // INetworkDevice, and the member access then throws NullReferenceException. Under a
            // PosBridgeDeviceDataObject parent this yields that device's IpAddress.
            get { return (this.Parent as INetworkDevice).NetworkAddress; }
        }

        public NetworkCredential Credentials
        {
            // Builds a new, empty NetworkCredential on every read; nothing is stored, and
            // assigning to the returned object changes nothing here.
            get { return new NetworkCredential(); }
        }
    }
    #endregion

    /// <summary>
    /// Device record for a POS bridge server. It owns up to sixteen PosBridgeInputDataObject
    /// children in fixed slots Input01 to Input16.
    /// </summary>
    [DataClass(typeof(PosBridgePackages), SecurityCheck = Secured.None)]
    public class PosBridgeDeviceDataObject : DeviceDataObject, INetworkDevice
    {
        public PosBridgeDeviceDataObject()
            : base()
        {

        }

        #region PosBridge Device

        /// <summary>
        /// IP Address of Server
        /// </summary>
        [DataMember()]
        public string IpAddress
        {
            // A string cast accepts null, so an unset address reads as null rather than throwing.
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Port number for connection to server
        /// </summary>
        [DataMember()]
        public int KeepAlivePort
        {
            // Unboxed to int like InputNr, so reading it before any value is stored throws if the
            // stored value is null.
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Port number for POS receive data from server
        /// </summary>
        [DataMember()]
        public int ReceiverPort
        {
            // Kept separate from KeepAlivePort; both are plain ints with no range check on set.
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// First of sixteen identical input slots. Child and Aggregate binding mark the input as
        /// part of this device rather than a reference to another object.
        /// </summary>
        [Child()]
        [DataMember(Binding.Aggregate)]
        public PosBridgeInputDataObject Input01
        {
            // The stored value is cast to DataObject and then to the input type, so anything else
            // stored under this key throws InvalidCastException; null passes through as null.
            get { return (PosBridgeInputDataObject)(DataObject)this[MethodInfo.GetCurrentMethod()]; }
            set
            {
                // Assigning null clears the slot and skips the Owner assignment. A non-null input
                // gets this device as Owner first, so the object is already linked when it is
                // stored.
                if (value != null)
                {
                    ((Composite)(DataObject)value).Owner = this;
                }
                // Stored after the Owner assignment; the key is this setter's own MethodInfo.
                this[MethodInfo.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Same get and set pattern as Input01; only the slot key differs.
        /// </summary>
        [Child()]
        [DataMember(Binding.Aggregate)]
        public PosBridgeInputDataObject Input02
        {
            get { return (PosBridgeInputDataObject)(DataObject)this[MethodInfo.GetCurrentMethod()]; }
            set
            {
                if (value != null)
                {
                    ((Composite)(DataObject)value).Owner = this;
                }
                this[MethodInfo.GetCurrentMethod()] = value;
            }
        }

        [Child()]
        [DataMember(Binding.Aggregate)]
        public PosBridgeInputDataObject Input03
        {
            get { return (PosBridgeInputDataObject)(DataObject)this[MethodInfo.GetCurrentMethod()]; }
            set
            {
                if (value != null)
                {
                    ((Composite)(DataObject)value).Owner = this;
                }
                this[MethodInfo.GetCurrentMethod()] = value;
            }
        }

        [Child()]
        [DataMember(Binding.Aggregate)]
        public PosBridgeInputDataObject Input04
        {
            get { return (PosBridgeInputDataObject)(DataObject)this[MethodInfo.GetCurrentMethod()]; }
            set
            {
                if (value != null)
                {
                    ((Composite)(DataObject)value).Owner = this;
                }
                this[MethodInfo.GetCurrentMethod()] = value;
            }
        }

        [Child()]
        [DataMember(Binding.Aggregate)]
        public PosBridgeInputDataObject Input05
        {
            get { return (PosBridgeInputDataObject)(DataObject)this[MethodInfo.GetCurrentMethod()]; }
            set
            {
                if (value != null)
                {
                    ((Composite)(DataObject)value).Owner = this;
                }
                this[MethodInfo.GetCurrentMethod()] = value;
            }
        }

        [Child()]
        [DataMember(Binding.Aggregate)]
        public PosBridgeInputDataObject Input06
        {
            get { return (PosBridgeInputDataObject)(DataObject)this[MethodInfo.GetCurrentMethod()]; }
            set
            {
                if (value != null)
                {
                    ((Composite)(DataObject)value).Owner = this;
                }
                this[MethodInfo.GetCurrentMethod()] = value;
            }
        }

        [Child()]
        [DataMember(Binding.Aggregate)]
        public PosBridgeInputDataObject Input07
        {
            get { return (PosBridgeInputDataObject)(DataObject)this[MethodInfo.GetCurrentMethod()]; }
            set
            {
                if (value != null)
                {
                    ((Composite)(DataObject)value).Owner = this;
                }
                this[MethodInfo.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Slots 02 to 16 repeat Input01 exactly. Adding or removing a slot means copying the whole
        /// block, including the Owner assignment in the setter.
        /// </summary>
        [Child()]
        [DataMember(Binding.Aggregate)]
        public PosBridgeInputDataObject Input08
        {
            get { return (PosBridgeInputDataObject)(DataObject)this[MethodInfo.GetCurrentMethod()]; }
            set
            {
                if (value != null)
                {
                    ((Composite)(DataObject)value).Owner = this;
                }
                this[MethodInfo.GetCurrentMethod()] = value;
            }
        }

        [Child()]
        [DataMember(Binding.Aggregate)]
        public PosBridgeInputDataObject Input09
        {
            get { return (PosBridgeInputDataObject)(DataObject)this[MethodInfo.GetCurrentMethod()]; }
            set
            {
                if (value != null)
                {
                    ((Composite)(DataObject)value).Owner = this;
                }
                this[MethodInfo.GetCurrentMethod()] = value;
            }
        }

        [Child()]
        [DataMember(Binding.Aggregate)]
        public PosBridgeInputDataObject Input10
        {
            get { return (PosBridgeInputDataObject)(DataObject)this[MethodInfo.GetCurrentMethod()]; }
            set
            {
                if (value != null)
                {
                    ((Composite)(DataObject)value).Owner = this;
                }
                this[MethodInfo.GetCurrentMethod()] = value;
            }
        }

        [Child()]
        [DataMember(Binding.Aggregate)]
        public PosBridgeInputDataObject Input11
        {
            get { return (PosBridgeInputDataObject)(DataObject)this[MethodInfo.GetCurrentMethod()]; }
            set
            {
                if (value != null)
                {
                    ((Composite)(DataObject)value).Owner = this;
                }
                this[MethodInfo.GetCurrentMethod()] = value;
            }
        }

        [Child()]
        [DataMember(Binding.Aggregate)]
        public PosBridgeInputDataObject Input12
        {
            get { return (PosBridgeInputDataObject)(DataObject)this[MethodInfo.GetCurrentMethod()]; }
            set
            {
                if (value != null)
                {
                    ((Composite)(DataObject)value).Owner = this;
                }
                this[MethodInfo.GetCurrentMethod()] = value;
            }
        }

        [Child()]
        [DataMember(Binding.Aggregate)]
        public PosBridgeInputDataObject Input13
        {
            get { return (PosBridgeInputDataObject)(DataObject)this[MethodInfo.GetCurrentMethod()]; }
            set
            {
                if (value != null)
                {
                    ((Composite)(DataObject)value).Owner = this;
                }
                this[MethodInfo.GetCurrentMethod()] = value;
            }
        }

        [Child()]
        [DataMember(Binding.Aggregate)]
        public PosBridgeInputDataObject Input14
        {
            get { return (PosBridgeInputDataObject)(DataObject)this[MethodInfo.GetCurrentMethod()]; }
            set
            {
                if (value != null)
                {
                    ((Composite)(DataObject)value).Owner = this;
                }
                this[MethodInfo.GetCurrentMethod()] = value;
            }
        }

        [Child()]
        [DataMember(Binding.Aggregate)]
        public PosBridgeInputDataObject Input15
        {
            get { return (PosBridgeInputDataObject)(DataObject)this[MethodInfo.GetCurrentMethod()]; }
            set
            {
                if (value != null)
                {
                    ((Composite)(DataObject)value).Owner = this;
                }
                this[MethodInfo.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Last slot; the device has no indexed access across Input01 to Input16, so code that
        /// walks the inputs must name each property.
        /// </summary>
        [Child()]
        [DataMember(Binding.Aggregate)]
        public PosBridgeInputDataObject Input16
        {
            get { return (PosBridgeInputDataObject)(DataObject)this[MethodInfo.GetCurrentMethod()]; }
            set
            {
                if (value != null)
                {
                    ((Composite)(DataObject)value).Owner = this;
                }
                this[MethodInfo.GetCurrentMethod()] = value;
            }
        }


        /// <summary>
        /// An alias for IpAddress that reads and writes the same stored value. Setting
        /// NetworkAddress to an address string makes IpAddress return that same string, and child
        /// inputs see it through their Parent.
        /// </summary>
        public string NetworkAddress
        {
            get { return this.IpAddress; }
            set { this.IpAddress = value; }
        }

        public NetworkCredential Credentials
        {
            // Like the input's version, returns a new empty NetworkCredential each time, so the
            // device carries no login data.
            get { return new NetworkCredential(); }
        }

        #endregion

    }

}
