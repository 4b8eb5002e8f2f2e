using System;
using System.Net;
using System.Reflection;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.DeviceApi.Config;
using Ixdalin.Vms.Shared.Cryptography;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository.Attributes;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Video;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;

namespace ObjectRepository.Packages.Vms
{
    /// <summary>
    /// Base class of all devices that receive video via RTSP.
    /// </summary>
    [AuditTrailClass(DomainCategory.Devices, "DeviceType_Decoder")]
    [DataClass(typeof(VmsPackage), SecurityCheck = Secured.None)]
    public abstract class DecoderDeviceDataObject :
        Devices.CompositeDeviceDataObject,
        IAssignable,
        IPingable,
        ICodec,
        INetworkDevice,
        IKeyboardAssignable,
        IDecoder,
        IConfigurableNetworkDevice
    {
        /// <summary>Unique Device Type</summary>
        public abstract int DeviceType { get; set; }

        /// <summary>Device type as understood by Video SDK</summary>
        public abstract string VsdkDeviceTypeName { get; set; }

        /// <summary>Display name in UI.</summary>
        public abstract string FriendlyName { get; set; }

        /// <summary>
        /// Optional keyboard connected to this device.
        /// </summary>
        [DataMember(Binding.Composite)]
        public KeyboardDataObject Keyboard
        {
            // The stored value is looked up by the property's own accessor method, so the getter
            // and setter must stay inside this property for the key to match.
            get { return (KeyboardDataObject) this[MethodInfo.GetCurrentMethod()]; }
            set
            {
                // Only IntuiKey keyboards are accepted; null is allowed and clears the keyboard,
                // any other type throws before anything is stored.
                if ((value != null) && !(value is IntuiKeyDataObject))
                {
                    throw new ArgumentException(string.Format("assigned keyboard type {0} is not allowed.", value.GetType()));
                }
                this[MethodInfo.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Serial port via which the keyboard is connected.
        /// </summary>
        /// <remarks>deprecated. not used any more. Use the 'SerialPorts' collection instead</remarks>
        /// <seealso cref="SerialPorts"/>
        [DataMember(Binding.Composite, IsObsolete = true)]
        internal SerialPortDataObject KeyboardConnection
        {
            // Kept only so older stored data still binds; new code should read the keyboard port
            // from SerialPorts.
            get { return (SerialPortDataObject) this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Checks whether a keyboard is attached to the decoder
        /// </summary>
        public bool HasKeyboard
        {
            get { return Keyboard != null; }
        }


        /// <summary>
        /// Decoders never report USB support, so a keyboard can only be reached through a serial
        /// port.
        /// </summary>
        public bool SupportsUsb
        {
            get { return false; }
        }

        /// <summary>
        /// Video inputs (channels).
        /// </summary>
        [Child]
        [DataMember(typeof(DecoderChannelDataObject), Binding.Composite)]
        public ValueCollection<DecoderChannelDataObject> DecoderChannels
        {
            // A new wrapper is built on every read, so callers should keep the returned collection
            // rather than reading the property in a loop.
            get { return new ValueCollection<DecoderChannelDataObject>(this[MethodInfo.GetCurrentMethod()], this); }
        }

        /// <summary>
        /// Relay outputs of a VIP device.
        /// </summary>
        [Child]
        [DataMember(typeof(RelayDataObject), Binding.Composite)]
        public ValueCollection<RelayDataObject> Relays
        {
            get { return new ValueCollection<RelayDataObject>(this[MethodInfo.GetCurrentMethod()], this); }
        }

        /// <summary>
        /// Audio in/out-put devices.
        /// </summary>
        [Child]
        [DataMember(typeof(AudioDeviceDataObject), Binding.Composite)]
        public ValueCollection<AudioDeviceDataObject> AudioDevices
        {
            get { return new ValueCollection<AudioDeviceDataObject>(this[MethodInfo.GetCurrentMethod()], this); }
        }

        /// <summary>
        /// Input ports.
        /// </summary>
        [Child]
        [DataMember(typeof(InputDataObject), Binding.Composite)]
        public ValueCollection<InputDataObject> Inputs
        {
            get { return new ValueCollection<InputDataObject>(this[MethodInfo.GetCurrentMethod()], this); }
        }

        /// <summary>
        /// All available serial ports for this decoder. This can also include
        /// the RS232 connections to the monitors connected to this decoder.
        /// </summary>
        [Child]
        [DataMember(typeof(SerialPortDataObject), Binding.Composite)]
        public ValueCollection<SerialPortDataObject> SerialPorts
        {
            get { return new ValueCollection<SerialPortDataObject>(this[MethodInfo.GetCurrentMethod()], this); }
        }

        /// <summary>
        /// Gets or sets the assignment state of this encoder / decoder
        /// </summary>
        [DataMember]
        public AssignmentState AssignmentState
        {
            // Stored as an int so the persisted value is independent of the enum type; the getter
            // unboxes to int before casting.
            get { return (AssignmentState)(int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = (int)value; }
        }

        #region INetworkDevice

        /// <summary>
        /// Reachability is held in a static table shared by all decoders and keyed by network
        /// address, not stored on the object. Two decoders with the same address share one state,
        /// and a decoder with no address reads State.Unknown.
        /// </summary>
        readonly static ValueContainer<string, State> states = new ValueContainer<string, State>(State.Unknown) { IgnoreNullKeys = true };

        public State State
        {
            // Changing NetworkAddress makes this read the entry for the new address, so the old
            // state is not carried over.
            get { return states[NetworkAddress]; }
            set { states[NetworkAddress] = value; }
        }

        /// <summary>
        /// Shared by address in the same way as the states table; an unknown or null address gives
        /// UnknownAuthentication.
        /// </summary>
        readonly static ValueContainer<string, AuthenticationState> authStates = new ValueContainer<string, AuthenticationState>(AuthenticationState.UnknownAuthentication) { IgnoreNullKeys = true };

        public AuthenticationState CanAuthenticate
        {
            get { return authStates[NetworkAddress]; }
            set { authStates[NetworkAddress] = value; }
        }

        #endregion

        #region IConfigurableNetworkDevice

        /// <summary>
        /// The audit trail records only the new address when it changes.
        /// </summary>
        [AuditTrailMember(DomainType.Device, "NetworkAddress", IncludeMode.New)]
        [DataMember]
        public string NetworkAddress
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// The base class always hands out empty credentials and ignores assignment; subclasses
        /// that log in must override both accessors.
        /// </summary>
        public virtual NetworkCredential Credentials
        {
            get { return new NetworkCredential();}
            set { ; }
        }

        #endregion

        [DataMember]
        public ChipSet DecoderFamily
        {
            // Persisted as an int and cast back to ChipSet, so an unknown stored number becomes an
            // undefined enum value rather than an error.
            get { return (ChipSet) ((int) this[MethodInfo.GetCurrentMethod()]); }
            set { this[MethodInfo.GetCurrentMethod()] = (int) value;}
        }

        #region IDecoder

        /// <summary>
        /// Exposed explicitly so the decoder identity seen through IDecoder is always the
        /// repository Id.
        /// </summary>
        Guid IDecoder.ID { get { return Id; } }

        #endregion

        public override string DeviceTypeDisplayName
        {
            get { return FriendlyName; }
        }
    }
}
