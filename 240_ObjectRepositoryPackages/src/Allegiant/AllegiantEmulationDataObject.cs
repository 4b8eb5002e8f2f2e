/*
 * Holds the serial port settings of an Allegiant emulation device: port number, speed, data bits,
 * stop bits, parity, handshake and the emulated model. Every value is kept in the base indexer
 * keyed by the accessor method. Plain ints are stored as they are. Enum values are converted to
 * int on write and cast back from int on read, so these setters never put an enum type into the
 * store.
 */
namespace ObjectRepository.Packages.Allegiant
{
    using System.Reflection;

    using ObjectRepository.Packages.Devices;
    using ObjectRepository.TypeSystem;

    [DataClass(typeof(AllegiantPackage))]
    public class AllegiantEmulationDataObject : DeviceDataObject
    {
        public AllegiantEmulationDataObject()
        {
        }

        [DataMember]
        public int ComPort
        {
            get => (int)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        [DataMember]
        public int BitsPerSecond
        {
            get => (int)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        [DataMember]
        public int DataBits
        {
            get => (int)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        [DataMember]
        public int StopBits
        {
            get => (int)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        [DataMember]
        public Parity Parity
        {
            get => (Parity)(int)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = (int)value;
        }

        [DataMember]
        public Handshake HandshakeMode
        {
            get => (Handshake)(int)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = (int)value;
        }

        [DataMember]
        public AllegiantModel Model
        {
            // A stored int outside the AllegiantModel range still casts without error and yields
            // an undefined enum value.
            get => (AllegiantModel)(int)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = (int)value;
        }
    }
}
