/*
 * Exposes a stored DVR server record as a recorder, encoder and network device for the device and
 * video APIs. Each persisted member reads and writes the base object's indexed store, keyed by the
 * current accessor method. Address, protocol and streaming protocol values pass through the base
 * class's translation helpers. The DVR acts as its own single encoder and has no storages.
 * Cameras, credentials, recorder type and the video SDK wrapper are rebuilt on every read, so they
 * reflect the current stored values.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using Ixdalin.Cctv.DeviceApi;
using INetworkDevice = Ixdalin.Cctv.DeviceApi.INetworkDevice;
using Ixdalin.Cctv.DeviceApi.Config;
using Ixdalin.Cctv.DeviceApi.Storage;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Net;
using Ixdalin.Utilities;
using ObjectRepository.Attributes;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Network;
using ObjectRepository.Packages.VideoSDK;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using NetworkProtocol = ObjectRepository.Packages.Network.Protocol;

namespace ObjectRepository.Packages.Dvr
{
    /// <summary>
    /// Defines a DVR server device
    /// </summary>
    [DataClass(typeof(DvrPackage))]
    public class DvrServerDeviceDataObject : RecorderDataObject, IConfigurableRecorder, IRecorder, INetworkDevice, IConfigurableEncoder, IEncoder, IConfigurableNetworkDevice, IExtendedMappableNetworkDevice, IMappableNetworkDevice
    {
        /// <summary>
        /// Scheme names passed to TranslateProtocol, chosen by UseHttps.
        /// </summary>
        private const string HttpProtocolString = "http";
        private const string HttpsProtocolString = "https";

        public override string DeviceTypeDisplayName
        {
            get { return Resources.DvrDeviceType; }
        }

        /// <summary>
        /// Reading the encoder type through IEncoder always throws NotSupportedException. The
        /// recorder type is exposed through the public Type property.
        /// </summary>
        IEncoderType IEncoder.Type
        {
            get { throw new NotSupportedException(); }
        }

        public IRecorder GetFailover()
        {
            return null;
        }

        /// <summary>
        /// Casts the DVR itself to T. A T the class does not implement throws InvalidCastException.
        /// </summary>
        T IConfigurableEncoder.Parent<T>()
        {
            return (T) ((IConfigurableEncoder) this);
        }

        Guid IEncoder.ID
        {
            get { return base.Id; }
        }

        /// <summary>
        /// Combines the object's Id with its ServerId. The same pair is returned through
        /// IRecorder.InstanceId.
        /// </summary>
        InstanceId IEncoder.InstanceId
        {
            get { return new InstanceId(base.Id, base.ServerId); }
        }

        IEnumerable<ICamera> IEncoder.Cameras
        {
            get
            {
                // Re-yields the typed DvrCameraDataObject items as ICamera, enumerating lazily
                // from a fresh Cameras collection.
                foreach (var camera in Cameras)
                {
                    yield return camera;
                }
            }
        }

        IEnumerable<IStorage> IConfigurableRecorder.Storages
        {
            // A new empty list on each read, so callers never see a storage for a DVR.
            get { return new List<IStorage>(); }
        }

        IEnumerable<IConfigurableEncoder> IConfigurableRecorder.Encoders
        {
            get
            {
                // The DVR is the only encoder its recorder view reports. This matches Parent<T>
                // returning the DVR itself.
                yield return this;
            }
        }

        /// <summary>
        /// Always reports that nothing was removed.
        /// </summary>
        public bool RemoveStorage(IStorage storage)
        {
            return false;
        }

        public bool RemoveEncoder(IConfigurableEncoder encoder)
        {
            return false;
        }

        /*
         * Special data members used for Dvr support
         */

        public VideoSDKConnectable VideoSDKConnectable
        {
            // A new wrapper on each read. It holds only a reference to this object, so its values
            // track later changes to the DVR.
            get { return new VideoSdkWrapper(this); }
        }

        private sealed class VideoSdkWrapper : VideoSDKConnectable, INetworkDevice
        {
            private readonly DvrServerDeviceDataObject dvrServer;

            internal VideoSdkWrapper(DvrServerDeviceDataObject dvrServerDeviceDataObject)
            {
                dvrServer = dvrServerDeviceDataObject;
            }

            /// <inheritdoc />
            public string NetworkAddress
            {
                // Returns the translated address, not the raw LocalNetworkAddress.
                get { return dvrServer.NetworkAddress; }
            }

            /// <inheritdoc />
            public NetworkCredential Credentials
            {
                get { return dvrServer.Credentials; }
            }

			public string ConnectionString
			{
                get
                {
                    // Recomputed on each read from the current address, protocol, credentials and
                    // the DeviceType string carried by the recorder type.
                    var deviceType = dvrServer.Type;
                    var data = new ConnectingData(NetworkAddress, Protocol, Credentials, deviceType.DeviceType);
                    return data.ConnectionString;
                }
			}
			public string Protocol
			{
			    get { return dvrServer.Protocol; }
			}

            public StreamingProtocol StreamingProtocol
            {
                get { return dvrServer.StreamingProtocol; }
            }

            public string ProgId
            {
                get { return dvrServer.ProgId; }
                set
                {
                    if (value == null)
                    {
                        throw new ArgumentNullException("value");
                    }
                }
            }
		}

        /// <summary>
        ///     Defines a Dvr camera collection
        /// </summary>
        [Child]
        [DataMember(typeof (DvrCameraDataObject), Binding.Composite)]
        public ValueCollection<DvrCameraDataObject> Cameras
        {
            // Wraps the stored child value with this object as owner. A new collection object is
            // built on each access.
            get { return new ValueCollection<DvrCameraDataObject>(this[MethodInfo.GetCurrentMethod()], this); }
        }

        /// <summary>
        ///     Defines a Dvr Relays collection
        /// </summary>
        [Child]
        [DataMember(typeof (DvrRelayDataObject), Binding.Composite)]
        public ValueCollection<DvrRelayDataObject> Relays
        {
            get { return new ValueCollection<DvrRelayDataObject>(this[MethodInfo.GetCurrentMethod()], this); }
        }

        /// <summary>
        ///     Defines a Dvr Inputs collection
        /// </summary>
        [Child]
        [DataMember(typeof (DvrInputDataObject), Binding.Composite)]
        public ValueCollection<DvrInputDataObject> Inputs
        {
            get { return new ValueCollection<DvrInputDataObject>(this[MethodInfo.GetCurrentMethod()], this); }
        }

        /// <summary>
        ///     Defines a UserName for the dvr device
        /// </summary>
        [DataMember]
        public string UserName
        {
            // The cast fails with InvalidCastException if the store holds a non-string value.
            get { return (string) this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        ///     Defines a Password for username
        /// </summary>
        [DataMember]
        public string UserPassword
        {
            get { return (string) this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        ///     Defines a ProgId to be used while connecting
        /// </summary>
        [DataMember]
        public string ProgId
        {
            get { return (string) this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        ///     Defines a type of encoder
        /// </summary>
        [DataMember]
        public string DeviceType
        {
            get { return (string) this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets the friendly name of device
        /// </summary>
        /// <returns>
        /// Device friendly name
        /// </returns>
        public string FriendlyName
        {
            get
            {
                // Maps the stored DeviceType code to a display name. A null or unlisted code falls
                // to default and throws KeyNotFoundException, so callers must set DeviceType to a
                // listed code first.
                switch (DeviceType)
                {
                    case "dteDivarXF":
                        return "Divar700";
                    case "dteDivar700":
                        return "Divar 700 Series";
                    case "dteDivar400":
                        return "Divar 400 Series";
                    case "dteDivar600":
                        return "Divar 600 Series";
                    case "dteDVR3000":
                        return "DVR 3000 Series";
                    case "dteDVR5000":
                        return "DVR 5000 Series";
                    case "dteDivarMR":
                        return "Divar MR";
                    case "dteDDH3000":
                        return "Divar hybrid 3000 Series";
                    case "dteDRH5000":
                        return "Divar hybrid 5000 Series";
                    case "dteDDN2000":
                        return "Divar network 2000 Series";
                    case "dteDDN3000":
                        return "Divar network 3000 Series";
                    case "dteDRN5000":
                        return "Divar network 5000 Series";
                    case "dteThLine":
                        return "Thomson Line train proxy";
                    default:
                        throw new KeyNotFoundException("deviceType " + DeviceType + " not mapped");
                }
            }
        }

        /// <summary>
        ///     Defines a NetworkAddress to connect
        /// </summary>
        [DataMember(TypeKey = "NetworkAddress")]
        public string LocalNetworkAddress
        {
            // Stored under the type key "NetworkAddress", although the property is
            // LocalNetworkAddress. This raw value feeds NetworkAddress, Protocol,
            // StreamingProtocol and SupportedRoutedAccessPorts.
            get { return (string) this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets the translated network address of the device
        /// </summary>
        [DataMemberReference]
        public string NetworkAddress
        {
            // The getter translates but the setter stores the raw value. Reading back after a set
            // may therefore return a different string.
            get { return TranslateAddress(LocalNetworkAddress); }
            set { LocalNetworkAddress = value; }
        }

        /// <summary>
        /// Indicates if https should be used instead of http
        /// </summary>
        [DataMember]
        public bool UseHttps
        {
            // The unboxing cast throws if the stored value is null or not a bool.
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets credentials (Device specific)
        /// </summary>
        public NetworkCredential Credentials
        {
            // A new NetworkCredential built from the stored user name and password on each read.
            get { return new NetworkCredential(UserName, UserPassword); }
            set
            {
                // A null value throws NullReferenceException before either field is written.
                UserName = value.UserName;
                UserPassword = value.Password;
            }
        }

        public IRecorderType Type
        {
            // A fresh snapshot on each read, always marked as VideoApi compatible and of Dvr
            // recorder kind. It carries the translated Protocol.
            get { return new RecorderType(DeviceType, true, Protocol, RecorderDeviceType.Dvr); }
        }

        Guid IRecorder.ID
        {
            get { return base.Id; }
        }

        InstanceId IRecorder.InstanceId
        {
            get { return new InstanceId(base.Id, base.ServerId); }
        }

        /// <summary>
        /// Gets the protocol in a DNN friendly way.
        /// </summary>
        public string Protocol
        {
            // Picks "https" or "http" from UseHttps. That scheme is translated together with the
            // raw LocalNetworkAddress, not the translated one.
            get { return TranslateProtocol(UseHttps ? HttpsProtocolString : HttpProtocolString, LocalNetworkAddress); }
        }

        /// <inheritdoc />
        public bool SupportsUDPEncryption
        {
            get { return false; }
        }

        internal StreamingProtocol StreamingProtocol
        {
            get
            {
                // Starts from TcpLowLatency and lets the base translation adjust it based on the
                // raw address.
                return TranslateStreamingProtocol(StreamingProtocol.TcpLowLatency, LocalNetworkAddress);
            }
        }

        /// <inheritdoc />
        public IEnumerable<PortAndProtocol> SupportedRoutedAccessPorts
        {
            get
            {
                // The default port and protocol follow UseHttps: 443 with HttpsWsUdp, or 80 with
                // HttpWsUdp.
                int port = UseHttps ? 443 : 80;
                NetworkProtocol protocol = UseHttps ? NetworkProtocol.HttpsWsUdp : NetworkProtocol.HttpWsUdp;
                FullNetworkAddress networkAddress;
                // The default port is passed to the parser. If parsing fails, the default is kept.
                // If it succeeds, the parsed port is used. For example, with UseHttps false and a
                // parsed port of 8080, the single result is (8080, HttpWsUdp).
                if (FullNetworkAddress.TryParse(LocalNetworkAddress, port, out networkAddress))
                {
                    if (networkAddress.Port != port)
                    {
                        port = networkAddress.Port;
                    }
                }

                // Exactly one port and protocol pair is yielded.
                yield return new PortAndProtocol(port, protocol);
            }
        }

        /// <summary>
        /// Class that exposes the Recorder Type.
        /// </summary>
        private sealed class RecorderType : IRecorderType
        {
            /// <summary>
            /// Immutable values fixed at construction. The type does not change if the DVR's
            /// settings change later.
            /// </summary>
            private readonly RecorderDeviceType recorderDeviceType;
            private readonly string deviceType;
            private readonly bool isVideoApiCompatible;
            private readonly string protocol;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="deviceType">The RCP device type.</param>
            /// <param name="isVideoApiCompatible">A bool indicating VideoApi compatibility.</param>
            /// <param name="protocol">The protocol used by the device.</param>
            /// <param name="recorderDeviceType">The type of the recorder</param>
            public RecorderType(string deviceType, bool isVideoApiCompatible, string protocol, RecorderDeviceType recorderDeviceType)
            {
                this.deviceType = deviceType;
                this.isVideoApiCompatible = isVideoApiCompatible;
                this.protocol = protocol;
                this.recorderDeviceType = recorderDeviceType;
            }

            /// <inheritdoc />
            public string DeviceType
            {
                get { return deviceType; }
            }

            /// <inheritdoc/>
            public bool IsVideoApiCompatible
            {
                get { return isVideoApiCompatible; }
            }

            /// <inheritdoc/>
            public string Protocol
            {
                get { return protocol; }
            }

            /// <inheritdoc/>
            public RecorderDeviceType RecorderDeviceType
            {
                get { return recorderDeviceType; }
            }
        }
    }
}
