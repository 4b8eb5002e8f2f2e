namespace Ixdalin.Cctv.DeviceApi.DeviceData
{
    using System;
    using System.Collections.Generic;
    using System.Net;

    /// <summary>
    /// Snapshot of the data of a camera, as read by dome services and viewers.
    /// </summary>
    public interface ICameraDeviceData
    {
        /// <summary>Gets DisplayName.</summary>
        string DisplayName { get; }

        /// <summary>Gets NetworkAddress.</summary>
        string NetworkAddress { get; }

        /// <summary>Gets Credentials.</summary>
        NetworkCredential Credentials { get; }

        /// <summary>Gets ConnectionString.</summary>
        string ConnectionString { get; }

        /// <summary>Gets ID.</summary>
        Guid ID { get; }

        /// <summary>Gets ServerId.</summary>
        Guid ServerId { get; }

        /// <summary>Gets LogicalNumber.</summary>
        int LogicalNumber { get; }

        /// <summary>Gets InputNumber.</summary>
        int InputNumber { get; }

        /// <summary>Gets CurrentLiveStream.</summary>
        int CurrentLiveStream { get; }

        /// <summary>Gets ConfiguredStream.</summary>
        int ConfiguredStream { get; }

        /// <summary>Gets DomePort.</summary>
        int DomePort { get; }

        /// <summary>Gets DomeAddress.</summary>
        int DomeAddress { get; }

        /// <summary>Gets IsDome.</summary>
        bool IsDome { get; }

        /// <summary>Gets DomeProtocol.</summary>
        string DomeProtocol { get; }

        /// <summary>Gets DomeLeaseTimeSeconds.</summary>
        int DomeLeaseTimeSeconds { get; }

        /// <summary>Gets IsRoiEnabled.</summary>
        bool IsRoiEnabled { get; }

        /// <summary>Gets IsPanoramic.</summary>
        bool IsPanoramic { get; }

        /// <summary>Gets ProgId.</summary>
        string ProgId { get; }

        /// <summary>Gets Protocol.</summary>
        string Protocol { get; }

        /// <summary>Gets SupportsUDPEncryption.</summary>
        bool SupportsUDPEncryption { get; }

        /// <summary>Gets IsVideoApiCompatible.</summary>
        bool IsVideoApiCompatible { get; }

        /// <summary>Gets IsVideoSdkCompatible.</summary>
        bool IsVideoSdkCompatible { get; }

        /// <summary>Gets IsOnvifCamera.</summary>
        bool IsOnvifCamera { get; }

        /// <summary>Gets IsAllegiantCamera.</summary>
        bool IsAllegiantCamera { get; }

        /// <summary>Gets IsDibosCamera.</summary>
        bool IsDibosCamera { get; }

        /// <summary>Gets IsRecordingCamera.</summary>
        bool IsRecordingCamera { get; }

        /// <summary>Gets DeviceType.</summary>
        string DeviceType { get; }

        /// <summary>Gets StreamingProtocol.</summary>
        StreamingProtocol StreamingProtocol { get; }

        /// <summary>Gets ProxyAttachedCameraData.</summary>
        IProxyAttachedCameraDeviceData ProxyAttachedCameraData { get; }

        /// <summary>Gets PredefinedPositions.</summary>
        IEnumerable<IPredefinedPosition> PredefinedPositions { get; }

        /// <summary>Gets PredefinedPositionsDictionary.</summary>
        Dictionary<int, string> PredefinedPositionsDictionary { get; }

        /// <summary>Gets AuxCommandsDictionary.</summary>
        Dictionary<int, string> AuxCommandsDictionary { get; }

        /// <summary>Gets AuxCommandsCollection.</summary>
        List<IAuxCommand> AuxCommandsCollection { get; }
    }
}
