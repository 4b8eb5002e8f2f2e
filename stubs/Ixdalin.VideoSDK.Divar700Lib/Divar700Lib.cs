// Stand-in for the rest of the DIVAR 700 VideoSDK type library (Ixdalin.VideoSDK.Divar700Lib), the COM interop of the
// recorder's device proxy: the coclass interfaces, the event interfaces and handlers that 014's files use and do not
// hold. Written from 014's callers (its coclasses, event providers and sink helpers); there is no recorder to talk to.
namespace Ixdalin.VideoSDK.Divar700Lib
{
    /// <summary>The coclass interface of CAlarmInputClass.</summary>
    public interface CAlarmInput : IAlarmInput, _IAlarmInputEvents_Event
    {
    }

    /// <summary>The coclass interface of CArchiveWriterClass.</summary>
    public interface CArchiveWriter : IArchiveWriter, _IArchiveWriterEvents_Event
    {
    }

    /// <summary>CAudioInput of the type library (passed through, no member is called).</summary>
    public interface CAudioInput
    {
    }

    /// <summary>The coclass interface of CAudioOutputClass.</summary>
    public interface CAudioOutput : IAudioOutput
    {
    }

    /// <summary>The coclass interface of CAuxCommandClass.</summary>
    public interface CAuxCommand : IAuxCommand
    {
    }

    /// <summary>The coclass interface of CCameraControllerClass.</summary>
    public interface CCameraController : ICameraController
    {
    }

    /// <summary>The coclass interface of CCclCommandClass.</summary>
    public interface CCclCommand : ICCLResponseData
    {
    }

    /// <summary>The coclass interface of CCclJobClass.</summary>
    public interface CCclJob : ICCLJob, _ICCLJobEvents_Event
    {
    }

    /// <summary>CDataSizeResult of the type library (passed through, no member is called).</summary>
    public interface CDataSizeResult
    {
    }

    /// <summary>The coclass interface of CDataStreamClass.</summary>
    public interface CDataStream : IDataStream, _IDataStreamEvents_Event
    {
    }

    /// <summary>CDeviceInfo of the type library (passed through, no member is called).</summary>
    public interface CDeviceInfo
    {
    }

    /// <summary>The coclass interface of CDivar700ProxyCoreClass.</summary>
    public interface CDivar700ProxyCore : IOpenVDPCore
    {
    }

    /// <summary>The coclass interface of CDummyOpenReplayStreamClass.</summary>
    public interface CDummyOpenReplayStream : IOpenReplayStream
    {
    }

    /// <summary>CEvent of the type library (passed through, no member is called).</summary>
    public interface CEvent
    {
    }

    /// <summary>The coclass interface of CMediaDatabaseClass.</summary>
    public interface CMediaDatabase : IMediaDatabase, _IMediaDatabaseEvents_Event
    {
    }

    /// <summary>The coclass interface of CMediaSessionClass.</summary>
    public interface CMediaSession : IMediaSession
    {
    }

    /// <summary>The coclass interface of COpenMediaItemClass.</summary>
    public interface COpenMediaItem : IOpenMediaItem
    {
    }

    /// <summary>The coclass interface of COpenReplayStreamClass.</summary>
    public interface COpenReplayStream : IOpenReplayStream
    {
    }

    /// <summary>COpenStreamItem of the type library (passed through, no member is called).</summary>
    public interface COpenStreamItem
    {
    }

    /// <summary>The coclass interface of CProxyClass.</summary>
    public interface CProxy : IDeviceProxy, _IDeviceProxyEvents_Event
    {
    }

    /// <summary>The coclass interface of CRelayClass.</summary>
    public interface CRelay : IRelay, _IRelayEvents_Event
    {
    }

    /// <summary>CSearchResult of the type library (passed through, no member is called).</summary>
    public interface CSearchResult
    {
    }

    /// <summary>The coclass interface of CSearchSessionClass.</summary>
    public interface CSearchSession : ISearchSession, _ISearchSessionEvents_Event
    {
    }

    /// <summary>The coclass interface of CTrackClass.</summary>
    public interface CTrack : ITrack
    {
    }

    /// <summary>CVcaConfigSearchResult of the type library (passed through, no member is called).</summary>
    public interface CVcaConfigSearchResult
    {
    }

    /// <summary>The coclass interface of CVideoInputClass.</summary>
    public interface CVideoInput : IVideoInput, _IVideoInputEvents_Event
    {
    }

    /// <summary>The coclass interface of CVideoOutputClass.</summary>
    public interface CVideoOutput : IVideoOutput, _IVideoOutputEvents_Event
    {
    }

    /// <summary>IDataStream2 of the type library (passed through, no member is called).</summary>
    public interface IDataStream2
    {
    }

    /// <summary>IDivar700Unique of the type library (passed through, no member is called).</summary>
    public interface IDivar700Unique
    {
    }

    /// <summary>The events of _IAlarmInputEvents as .NET events (the providers and sink helpers forward them).</summary>
    public interface _IAlarmInputEvents_Event
    {
    }

    /// <summary>The events of _IArchiveWriterEvents as .NET events (the providers and sink helpers forward them).</summary>
    public interface _IArchiveWriterEvents_Event
    {
    }

    /// <summary>The events of _ICCLJobEvents as .NET events (the providers and sink helpers forward them).</summary>
    public interface _ICCLJobEvents_Event
    {
    }

    /// <summary>Handler of the CCLResponse event of _ICclEvents.</summary>
    public delegate void _ICclEvents_CCLResponseEventHandler(string Data, int Count, CCclCommand Command);

    /// <summary>The events of _ICclEvents as .NET events (the providers and sink helpers forward them).</summary>
    public interface _ICclEvents_Event
    {
    }

    /// <summary>The events of _IDataStreamEvents as .NET events (the providers and sink helpers forward them).</summary>
    public interface _IDataStreamEvents_Event
    {
    }

    /// <summary>Handler of the DeviceEventReceived event of _IDeviceProxyEvents.</summary>
    public delegate void _IDeviceProxyEvents_DeviceEventReceivedEventHandler(object p_Device, CEvent p_Event);

    /// <summary>The events of _IDeviceProxyEvents as .NET events (the providers and sink helpers forward them).</summary>
    public interface _IDeviceProxyEvents_Event
    {
    }

    /// <summary>The events of _IMediaDatabaseEvents as .NET events (the providers and sink helpers forward them).</summary>
    public interface _IMediaDatabaseEvents_Event
    {
    }

    /// <summary>Handler of the Info event of _IMediaDatabaseEvents.</summary>
    public delegate void _IMediaDatabaseEvents_InfoEventHandler(string Info);

    /// <summary>The outgoing (event) interface _IOpenDeviceDetectEvents.</summary>
    public interface _IOpenDeviceDetectEvents
    {
        void DeviceDetected(string IpAddress, string DeviceAddress, string DeviceId, string Name, string Serial, DeviceTypeEnum Type, DeviceSubtypeEnum SubType, int NoOfChannels);
        void DeviceRemoved(string AddressInfo, AddressTypeEnum AddrType);
        void DeviceDetected2(CDeviceInfo Info);
    }

    /// <summary>Handler of the DeviceDetected event of _IOpenDeviceDetectEvents.</summary>
    public delegate void _IOpenDeviceDetectEvents_DeviceDetectedEventHandler(string IpAddress, string DeviceAddress, string DeviceId, string Name, string Serial, DeviceTypeEnum Type, DeviceSubtypeEnum SubType, int NoOfChannels);

    /// <summary>Handler of the DeviceRemoved event of _IOpenDeviceDetectEvents.</summary>
    public delegate void _IOpenDeviceDetectEvents_DeviceRemovedEventHandler(string AddressInfo, AddressTypeEnum AddrType);

    /// <summary>The events of _IOpenDeviceDetectEvents as .NET events (the providers and sink helpers forward them).</summary>
    public interface _IOpenDeviceDetectEvents_Event
    {
    }

    /// <summary>The outgoing (event) interface _IOpenLiveStreamEvents.</summary>
    public interface _IOpenLiveStreamEvents
    {
        void NewItemsArrived(object source, IOpenMediaItems items);
    }

    /// <summary>The events of _IOpenLiveStreamEvents as .NET events (the providers and sink helpers forward them).</summary>
    public interface _IOpenLiveStreamEvents_Event
    {
    }

    /// <summary>Handler of the NewItemsArrived event of _IOpenLiveStreamEvents.</summary>
    public delegate void _IOpenLiveStreamEvents_NewItemsArrivedEventHandler(object source, IOpenMediaItems items);

    /// <summary>The events of _IOpenVcaConfigurationEvents as .NET events (the providers and sink helpers forward them).</summary>
    public interface _IOpenVcaConfigurationEvents_Event
    {
    }

    /// <summary>The events of _IRelayEvents as .NET events (the providers and sink helpers forward them).</summary>
    public interface _IRelayEvents_Event
    {
    }

    /// <summary>The outgoing (event) interface _ISearchSessionEvents.</summary>
    public interface _ISearchSessionEvents
    {
        void Progress(System.Int32 progress, CSearchSession session);
        void ResultAvailable(SearchTypeEnum searchType, CSearchResult result, CSearchSession session);
        void TimelineAvailable(SearchTypeEnum searchType, ITimeline timeline, CSearchSession session);
        void TrackAvailable(SearchTypeEnum searchType, CTrack track, CSearchSession session);
        void VcaConfigResultAvailable(SearchTypeEnum searchType, CVcaConfigSearchResult result, CSearchSession session);
        void DataSizeResultAvailable(SearchTypeEnum searchType, CDataSizeResult result, CSearchSession session);
    }

    /// <summary>Handler of the DataSizeResultAvailable event of _ISearchSessionEvents.</summary>
    public delegate void _ISearchSessionEvents_DataSizeResultAvailableEventHandler(SearchTypeEnum searchType, CDataSizeResult result, CSearchSession session);

    /// <summary>The events of _ISearchSessionEvents as .NET events (the providers and sink helpers forward them).</summary>
    public interface _ISearchSessionEvents_Event
    {
    }

    /// <summary>Handler of the Progress event of _ISearchSessionEvents.</summary>
    public delegate void _ISearchSessionEvents_ProgressEventHandler(System.Int32 progress, CSearchSession session);

    /// <summary>Handler of the ResultAvailable event of _ISearchSessionEvents.</summary>
    public delegate void _ISearchSessionEvents_ResultAvailableEventHandler(SearchTypeEnum searchType, CSearchResult result, CSearchSession session);

    /// <summary>Handler of the TimelineAvailable event of _ISearchSessionEvents.</summary>
    public delegate void _ISearchSessionEvents_TimelineAvailableEventHandler(SearchTypeEnum searchType, ITimeline timeline, CSearchSession session);

    /// <summary>Handler of the TrackAvailable event of _ISearchSessionEvents.</summary>
    public delegate void _ISearchSessionEvents_TrackAvailableEventHandler(SearchTypeEnum searchType, CTrack track, CSearchSession session);

    /// <summary>Handler of the VcaConfigResultAvailable event of _ISearchSessionEvents.</summary>
    public delegate void _ISearchSessionEvents_VcaConfigResultAvailableEventHandler(SearchTypeEnum searchType, CVcaConfigSearchResult result, CSearchSession session);

    /// <summary>The events of _ITextEvents as .NET events (the providers and sink helpers forward them).</summary>
    public interface _ITextEvents_Event
    {
    }

    /// <summary>Handler of the TextMessage event of _ITextEvents.</summary>
    public delegate void _ITextEvents_TextMessageEventHandler(System.DateTime a, string b);

    /// <summary>The events of _IVideoInputEvents as .NET events (the providers and sink helpers forward them).</summary>
    public interface _IVideoInputEvents_Event
    {
    }

    /// <summary>The events of _IVideoInputStateEvents as .NET events (the providers and sink helpers forward them).</summary>
    public interface _IVideoInputStateEvents_Event
    {
    }

    /// <summary>The events of _IVideoOutputEvents as .NET events (the providers and sink helpers forward them).</summary>
    public interface _IVideoOutputEvents_Event
    {
    }

    /// <summary>Handler of the NameUpdated event of _IVideoOutputEvents.</summary>
    public delegate void _IVideoOutputEvents_NameUpdatedEventHandler(string a);
}
