/*
 * A camera attached to a streaming gateway. Its network address, credentials and protocol are
 * parsed from its own Url each time they are read. For the video SDK it names a
 * StreamingGatewayCameraVsdkParent wrapping itself as its parent, and ProgId and ConnectionString
 * both go through that parent. LiveConnectMode decides its kind: Profile mode counts as ONVIF, and
 * Line mode counts as BVIP and turns on the dome protocol. Saved values live in the base indexer,
 * keyed by accessor. The storage time limits are marked MemoryOnly and start at 1 and 30 in the
 * constructor.
 */
using System.Net;
using System.Reflection;
using ObjectRepository.Packages.Core;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Collections.Generic;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.VideoSDK;
using ObjectRepository.Packages.Vms;

using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Nvr
{
    /// <summary>
    /// Compact camera for Video Streaming Gateway.
    /// </summary>
    [DataClass(typeof(NvrPackage))]
    public class StreamingGatewayCameraDataObject : CameraDataObject, VideoSDKCameraDataObject, VideoSDKDomeCamera, IConnectionStringProvider, ICamera, IStorageSettings
    {
        public StreamingGatewayCameraDataObject()
        {
            // Each new instance starts with limits of 1 and 30. Their DataMember attributes below
            // are marked MemoryOnly.
            MinStorageTime = 1;
            MaxStorageTime = 30;
        }

        public bool IsOnvifCamera
        {
            // A mode that is neither Profile nor Line makes both IsOnvifCamera and IsBvipCamera
            // false.
            get { return LiveConnectMode == LiveConnectModeEnum.Profile; }
        }

        public bool IsBvipCamera
        {
            get { return LiveConnectMode == LiveConnectModeEnum.Line; }
        }

        /// <summary>
        /// Only Line-mode cameras report a dome protocol, so Profile-mode cameras never do.
        /// </summary>
        public override bool HasDomeProtocol => IsBvipCamera;

        /// <summary>
        /// Parent must be a StreamingGatewayDataObject, or this cast throws InvalidCastException.
        /// </summary>
        public StreamingGatewayDataObject Gateway => (StreamingGatewayDataObject)Parent;

        #region ICamera Members

        /// <summary>
        /// A new settings object is built on each read. It uses DomePort + 1, so port 0 becomes 1,
        /// and it exposes the aux commands as IAuxCommand without copying them.
        /// </summary>
        IDomeSettings ICamera.DomeSettings => new DomeSettings(DomePort + 1, DomeAddress, DomeLeaseTime, DomeProtocol, AuxCommands.Covariant<AuxCommandDataObject, IAuxCommand>());

        #endregion

        #region DataMember Properties

        /// <summary>
        /// URL of the Video Streaming Gateway
        /// </summary>
        [DataMember]
        public string Url
        {
            get => (string)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// Line number on the Video Streaming Gateway device
        /// </summary>
        [DataMember]
        public int LineNumber
        {
            get => (int)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        #endregion

        #region INetworkDevice Implementation

        public override string NetworkAddress
        {
            get
            {
                // The Url is parsed again on every read, so a change to Url shows up at once in
                // NetworkAddress, Credentials and Protocol.
                var deviceUrl = new DeviceUrl(Url);
                return deviceUrl.NetworkAddress;
            }
        }

        public override NetworkCredential Credentials
        {
            get
            {
                var deviceUrl = new DeviceUrl(Url);
                return deviceUrl.Credentials;
            }
        }

        #endregion

        /// <summary>
        /// LineNumber feeds InputNumber, which the explicit VideoInputNumber below also returns.
        /// </summary>
        protected override int InputNumber => LineNumber;

        public override string Protocol => this.ProtocolInternal;

        internal string ProtocolInternal
        {
            get
            {
                var deviceUrl = new DeviceUrl(Url);
                // A URL without a protocol yields an empty string rather than null.
                return deviceUrl.Protocol ?? string.Empty;
            }
        }

        /// <summary>
        /// The explicit cast is needed to reach the explicitly implemented ParentDevice, which
        /// creates a new wrapper each time it is read.
        /// </summary>
        public override string ProgId => ((VideoSDKCameraDataObject)this).ParentDevice.ProgId;

        protected override bool IsVideoApiCompatible => true;

        int VideoSDKCameraDataObject.VideoInputNumber => InputNumber;

        /// <summary>
        /// The parent the video SDK connects to is the camera itself, reached through its own URL.
        /// </summary>
        VideoSDKConnectable VideoSDKCameraDataObject.ParentDevice => new StreamingGatewayCameraVsdkParent(this);

        [DataMember]
        public LiveConnectModeEnum LiveConnectMode
        {
            // The mode is stored as an int and cast back, so any stored number becomes an enum
            // value, even one with no named member.
            get { return (LiveConnectModeEnum)(int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = (int)value; }
        }

        /// <summary>
        /// In case of direct connection, there is no direct mapping in Vision Manager Gateway -> ObjectRepository VSG proxy camera.
        /// </summary>
        [DataMember]
        public int GatewayLineNumber
        {
            get => (int)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// DEPRECATED: used for migration
        /// </summary>
        [DataMember]
        public string LiveProfile
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// DEPRECATED: used for migration
        /// </summary>
        [DataMember]
        public string RecordingProfile
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// DEPRECATED: used for migration
        /// </summary>
        [DataMember]
        public string CameraToken
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        #region IStorageSettings implementation

        [DataMember(StorageMode = StorageMode.ByReference)]
        public VcsRecordingSetDataObject ScheduledRecordingSet
        {
            // The stored value is cast to DataObject first and then to VcsRecordingSetDataObject.
            // The member is stored by reference rather than by value.
            get => (VcsRecordingSetDataObject)(DataObject)this[MethodBase.GetCurrentMethod()];

            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        [DataMember(StorageMode = StorageMode.MemoryOnly)]
        public int MaxStorageTime
        {
            get => (int)this[MethodBase.GetCurrentMethod()];

            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        [DataMember(StorageMode = StorageMode.MemoryOnly)]
        public int MinStorageTime
        {
            get => (int)this[MethodBase.GetCurrentMethod()];

            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        #endregion

        [DataMember]
        public bool IsBufferedRecording
        {
            get => (bool)this[MethodBase.GetCurrentMethod()];

            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// True gives BufferedRecording and false gives SecondaryRecording, so no other
        /// DualRecordingEnum value is ever returned.
        /// </summary>
        public override DualRecordingEnum EnabledDualRecording => IsBufferedRecording ? DualRecordingEnum.BufferedRecording : DualRecordingEnum.SecondaryRecording;

        /// <summary>
        /// Built by the same per-read parent wrapper as ProgId, from this camera's own URL.
        /// </summary>
        public string ConnectionString => ((VideoSDKCameraDataObject)this).ParentDevice.ConnectionString;
    }
}
