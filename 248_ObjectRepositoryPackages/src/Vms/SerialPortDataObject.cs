/*
 * Models a serial port device as a persisted composite device whose settings live in the inherited
 * indexer, keyed by each accessor's MethodBase. The public constructor seeds RS-232 defaults and
 * then the display name. The protected constructor leaves every setting untouched.
 */
namespace ObjectRepository.Packages.Vms
{
    using System.Reflection;
    using Ixdalin.Cctv.DeviceApi;
    using Packages.Devices;
    using TypeSystem;

    [DataClass(typeof(VmsPackage), SecurityCheck = Secured.None)]
    public class SerialPortDataObject : CompositeDeviceDataObject, ISerialPort
    {
        protected SerialPortDataObject() { }

        /// <summary>
        /// Default Ctor for SerialPortDataObject
        /// </summary>
        /// <param name="displayName">The display name the serialport should have</param>
        public SerialPortDataObject(string displayName)
        {
            // Defaults are written first so that a new port has a value in every member before any
            // caller reads it. The getters unbox directly to int or bool.
            SetRs232DefaultSettings();
            this._DisplayName = displayName;
        }

        /// <summary>
        /// Sets 9600 bits per second, 8 data bits and 1 stop bit, port 0, and RS-485 capability
        /// off. Parity, PortType and HalfDuplex get the raw ints 0, 0 and 1, whose meaning this
        /// class does not define.
        /// </summary>
        private void SetRs232DefaultSettings()
        {
            this.Port = 0;
            this.BitsPerSecond = 9600;
            this.DataBits = 8;
            this.StopBits = 1;
            this.Parity = 0;
            this.PortType = 0;
            this.HalfDuplex = 1;
            this.IsRS485Capable = false;
        }

        /// <summary>
        /// Each property is a plain int or bool with no range check, so values such as a negative
        /// port or a zero baud rate are stored as given.
        /// </summary>
        [DataMember]
        public int Port
        {
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }
        [DataMember]
        public int BitsPerSecond
        {
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }
        [DataMember]
        public int DataBits
        {
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }
        [DataMember]
        public int StopBits
        {
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }
        [DataMember]
        public int Parity
        {
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }
        [DataMember]
        public int PortType
        {
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }
        [DataMember]
        public int HalfDuplex
        {
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }
        [DataMember]
        public bool IsRS485Capable
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

    }
}
