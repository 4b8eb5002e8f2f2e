/*
 * Describes one camera channel served through a streaming gateway. It holds the channel's
 * connection and recording settings for a linked CameraDataObject, and it works out address,
 * credentials and protocol from the stored Url. Stored settings go through the base indexer, keyed
 * by the accessor that calls it. Several properties (display name, live stream, id) pass straight
 * through to the linked Camera, so Camera must be set before they are read. LiveConnectMode
 * decides how NetworkAddress is worked out, and Gateway walks up from the camera through its
 * encoder parent.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.VideoApi;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Net;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;

namespace ObjectRepository.Packages.Nvr
{
    [DataClass(typeof(NvrPackage))]
    [AuditTrailClass(DomainCategory.Devices, "CameraDeviceType", true)]
    public class StreamingGatewayChannelDataObject : DataObject, IProxyAttachedCamera, IStorageSettings, INamedObject
    {
        private ICamera proxyCamera;

        /// <summary>
        /// Seeds defaults for a new channel: a storage time range from 1 to 30, and multicast
        /// switched on.
        /// </summary>
        public StreamingGatewayChannelDataObject()
        {
            MinStorageTime = 1;
            MaxStorageTime = 30;
            IsMulticast = true;
        }
        
        [AuditTrailMember(DomainType.Channel, "NetworkAddress", IncludeMode.Always)]
        public string NetworkAddress
        {
            get
            {
                // DeviceUrl is rebuilt from Url on every read, so a change to Url shows up at once
                // without any cached state to refresh.
                var deviceUrl = new DeviceUrl(this.Url);
                var full = deviceUrl.NetworkAddress;
                // Only line (BVIP) and profile (ONVIF) modes reduce the address to its host. For
                // example, LiveConnectMode.Profile makes IsOnvifCamera true, so this return is
                // skipped and the parse below runs; any other mode returns the address part of the
                // Url unchanged.
                if (!IsBvipCamera && !IsOnvifCamera)
                {
                    return full;
                }
                FullNetworkAddress networkAddress;
                // If the address can't be parsed as a FullNetworkAddress, the unparsed value is
                // returned instead of failing.
                return FullNetworkAddress.TryParse(full, AddressFamily.Unknown, out networkAddress)
                           ? networkAddress.Host
                           : full;
            }
        }

        /// <summary>
        /// Credentials are read out of the Url on each call; the channel stores no separate user
        /// name or password.
        /// </summary>
        public NetworkCredential Credentials
        {
            get { return new DeviceUrl(this.Url).Credentials; }
        }

        /// <summary>
        /// Live stream, display name and id are not stored on the channel. They read and write the
        /// linked Camera, so a null Camera throws here.
        /// </summary>
        public LiveStreamEnum CameraLiveStream
        {
            get { return Camera.LiveStream; }
            set { Camera.LiveStream = value; }
        }

        public string CameraDisplayName
        {
            get { return Camera.DisplayName; }
            set { Camera.DisplayName = value; }
        }

        public Guid CameraId
        {
            get { return Camera.Id; }
        }

        /// <summary>
        /// The two connect-mode checks can't both be true, because each compares the same
        /// LiveConnectMode against a different value; any other mode makes both false.
        /// </summary>
        public bool IsOnvifCamera
        {
            get { return LiveConnectMode == LiveConnectModeEnum.Profile; }
        }

        public bool IsBvipCamera
        {
            get { return LiveConnectMode == LiveConnectModeEnum.Line; }
        }

        /// <summary>
        /// Created on the first read and cached in the field, so every later read returns the same
        /// proxy bound to this channel.
        /// </summary>
        public ICamera ProxyCamera
        {
            get { return proxyCamera ?? (proxyCamera = new StreamingGatewayProxyCamera(this)); }
        }

        /// <summary>
        /// A new connection data object is built from this channel on each read; nothing is cached
        /// here.
        /// </summary>
        public VsgCameraConnectionData VsgCameraConnectionData
        {
            get { return new VsgCameraConnectionData(this); }
        }
        
        
        /// <summary>
        /// The channel's camera. Every camera-related member on this class dereferences it.
        /// </summary>
        [DataMember]
        [NotNull]
        public CameraDataObject Camera
        {
            get { return (CameraDataObject)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Walks two levels up: the camera's parent must be an EncoderDeviceDataObject whose parent
        /// is a StreamingGatewayDataObject. Any other type makes a cast throw InvalidCastException,
        /// and a camera with no parent ends in a NullReferenceException on the second Parent
        /// access.
        /// </summary>
        public StreamingGatewayDataObject Gateway
        {
            get { return (StreamingGatewayDataObject)((EncoderDeviceDataObject)Camera.Parent).Parent; }
        }

        [DataMember]
        public string Name
        {
            get { return (string)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string Url
        {
            get { return (string)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public int LineNumber
        {
            get { return (int)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Returns an empty string when DeviceUrl reports no protocol, so callers don't have to
        /// check for null.
        /// </summary>
        internal string ProtocolInternal { get { return new DeviceUrl(Url).Protocol ?? string.Empty; } }

        /// <summary>
        /// Stored as an int and cast back to the enum on read, the same way as StreamingProtocol
        /// and RtspCompressionFormat below.
        /// </summary>
        [DataMember]
        public LiveConnectModeEnum LiveConnectMode
        {
            get { return (LiveConnectModeEnum)(int)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = (int)value; }
        }

        [DataMember]
        public int GatewayLineNumber
        {
            get { return (int)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string RecordingProfile
        {
            get { return (string)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string RecordingProfileName
        {
            get { return (string)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string CameraToken
        {
            get { return (string)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember(StorageMode = StorageMode.Unbound)]
        public VcsRecordingSetDataObject ScheduledRecordingSet
        {
            get { return (VcsRecordingSetDataObject)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Max and min storage times use the memory-only storage mode; their starting values of 30
        /// and 1 come from the constructor.
        /// </summary>
        [DataMember(StorageMode = StorageMode.MemoryOnly)]
        public int MaxStorageTime
        {
            get { return (int)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember(StorageMode = StorageMode.MemoryOnly)]
        public int MinStorageTime
        {
            get { return (int)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public StreamingProtocol StreamingProtocol
        {
            get { return (StreamingProtocol)(int)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = (int)value; }
        }

        [DataMember]
        public bool IsMulticast
        {
            get { return (bool)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public int ManufacturerId
        {
            get { return (int)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string StreamingGatewayDeviceType
        {
            get { return (string)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public int StreamNumber
        {
            get { return (int)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Alias for StreamNumber: both read and write the same stored value, so setting
        /// JpegFrameRate to 5 makes StreamNumber 5.
        /// </summary>
        public int JpegFrameRate
        {
            get { return StreamNumber; }
            set { StreamNumber = value; }
        }
        
        [DataMember]
        public RtspCompressionFormat RtspCompressionFormat
        {
            get { return (RtspCompressionFormat)(int)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = (int)value; }
        }

        [DataMember]
        public bool IsBufferedRecording
        {
            get { return (bool)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Maps the flag onto just two enum values: true gives BufferedRecording and false gives
        /// NoRecording.
        /// </summary>
        public DualRecordingEnum EnabledDualRecording
        {
            get { return IsBufferedRecording ? DualRecordingEnum.BufferedRecording : DualRecordingEnum.NoRecording; }
        }

        /// <summary>
        /// Goes through CameraDisplayName to the camera's own DisplayName, so renaming the channel
        /// renames the camera.
        /// </summary>
        public string DisplayName
        {
            get { return CameraDisplayName; }
            set { CameraDisplayName = value; }
        }
        
        /// <summary>
        /// Whether a second stream profile is set for the camera (an ONVIF camera then takes two channels).
        /// </summary>
        [DataMember]
        public bool Stream2ProfileSet
        {
            get { return (bool)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public bool IsPanoramicCamera
        {
            get { return (bool)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }
    }
}
