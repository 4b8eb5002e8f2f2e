/*
 * Declares managed wrappers for a set of COM classes in a video device library, along with the
 * enums that travel through their methods. Each class binds a class GUID to the interfaces it
 * implements. Creating one with new asks COM for the native object, and the runtime forwards every
 * method call to that object's interface. CProxyClass is the one class flagged as creatable; its
 * Connect returns a proxy, while search sessions, media sessions, data streams and media items
 * arrive as return values of other methods. Classes that list source interfaces raise .NET events
 * fed by the native object's connection points, and enums cross as plain integers whose numbers
 * must match the native side.
 */
namespace Ixdalin.VideoSDK.Divar700Lib
{
    using System;
    using System.ComponentModel.Design;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Offers the same replay stream methods as COpenReplayStreamClass under a different class
    /// GUID, so which native object a caller gets depends on which wrapper it creates or receives.
    /// ClassInterfaceType.None means the runtime exposes no class interface, so members are reached
    /// through IOpenReplayStream. FAggregatable marks the class as allowing COM aggregation.
    /// </summary>
    [ComImport, Guid("64BC083F-B22B-4F62-9D7C-5A701F02442F"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FAggregatable)]
    public class CDummyOpenReplayStreamClass : IOpenReplayStream, CDummyOpenReplayStream
    {
        /// <summary>
        /// InternalCall with MethodCodeType.Runtime leaves the body to the runtime, which
        /// dispatches to the matching slot of the COM object's interface. A failing HRESULT comes
        /// back to the caller as an exception, usually a COMException.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void StartStreaming();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void StopStreaming();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void MoveTo([In] ulong TransactionID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Next([In] int Items, [MarshalAs(UnmanagedType.Interface)] out IOpenStreamItems ppItems, out int pFlags, out ulong pTransactionID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Invalidate(out DateTime pStartTime, out DateTime pEndTime);
    }

    /// <summary>
    /// ComSourceInterfaces holds source interface names separated by null characters and closed by
    /// a double null. The runtime uses it to connect the events of _IMediaDatabaseEvents_Event to
    /// the native connection point once a handler is attached.
    /// </summary>
    [ComImport, Guid("EE3E9AE8-A5B3-41DE-A113-1905A7AFAB78"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FAggregatable), ComSourceInterfaces("Ixdalin.VideoSDK.Divar700Lib._IMediaDatabaseEvents\0\0")]
    public class CMediaDatabaseClass : IMediaDatabase, CMediaDatabase, _IMediaDatabaseEvents_Event
    {
        /// <summary>
        /// DispId values identify members for late-bound IDispatch callers and must stay equal to
        /// the interface's dispatch IDs. The returned search session comes from the native database
        /// object rather than from new.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern CSearchSession CreateSearchSession([In] SearchTypeEnum SearchType);
        [return: MarshalAs(UnmanagedType.Interface)][DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern CMediaSession GetMediaSession([In] int TrackID, [In, MarshalAs(UnmanagedType.Interface)] IPlaybackController pController);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)]
        public virtual extern int EraseTrack([In] int TrackID, [In, MarshalAs(UnmanagedType.Interface)] ITime64 pStartTime, [In, MarshalAs(UnmanagedType.Interface)] ITime64 pEndTime, [In] int Occurrence);
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int ProtectTrack([In] int TrackID, [In, MarshalAs(UnmanagedType.Interface)] ITime64 StartTime, [In, MarshalAs(UnmanagedType.Interface)] ITime64 pEndTime, [In] int Occurrence);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(5)]
        public virtual extern int UnprotectTrack([In] int TrackID, [In, MarshalAs(UnmanagedType.Interface)] ITime64 pStartTime, [In, MarshalAs(UnmanagedType.Interface)] ITime64 pEndTime, [In] int Occurrence);
        [DispId(7), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int PerformAuthentication([In, MarshalAs(UnmanagedType.Interface)] ITime64 pStartTime, [In, MarshalAs(UnmanagedType.Interface)] ITime64 pEndTime);
        [DispId(8), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void CancelOperation([In] int TransactionID);
    }

    /// <summary>
    /// DefaultMember names SessionID as the member late-bound callers reach when they name none.
    /// SessionID is not declared in this body and comes through the implemented interfaces.
    /// </summary>
    [ComImport, DefaultMember("SessionID"), Guid("330E33B8-6E77-4A25-ADDB-3147CED7A3A9"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FAggregatable)]
    public class CMediaSessionClass : IMediaSession, CMediaSession, IDivar700Unique
    {
        /// <summary>
        /// Video and audio come back from the same session as separate CDataStream objects.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)][MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)]
        public virtual extern CDataStream GetVideoStream();
        [DispId(4)][return: MarshalAs(UnmanagedType.Interface)][MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern CDataStream GetAudioStream();
    }

    /// <summary>
    /// One native object serves four interfaces, so casting one instance between IOpenMediaItem,
    /// IOpenMediaItem2 and IOpenEncodedFrameSlice goes through QueryInterface and creates no new
    /// object. ComConversionLoss marks that some type information could not be carried into these
    /// managed signatures.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FAggregatable), Guid("957208B9-B77B-4A55-B105-D1B2F9F5E866"), ClassInterface(ClassInterfaceType.None), ComConversionLoss]
    public class COpenMediaItemClass : IOpenMediaItem, COpenMediaItem, IOpenMediaItem2, IOpenEncodedFrameSlice
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int GetDataBufferSize();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern IntPtr GetDataBufferPtr();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int GetMetaDataBufferSize();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern IntPtr GetMetaDataBufferPtr();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool GetDiscontinuityFlag();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetOwnerName();
        [return: MarshalAs(UnmanagedType.BStr)][MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern string GetMacAddress();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetName();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern DateTime GetTimestamp();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int GetLocalTimeOffset();
        [return: MarshalAs(UnmanagedType.BStr)][MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern string GetUniqueId();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern uint GetEventFlags();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern uint GetWidth();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern uint GetHeight();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern uint GetSampleRate();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern float GetCompressionRatio();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int GetCoding();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern AuthenticityStateEnum GetAuthenticityFlag();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool GetKeyItemFlag();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern uint GetFlags();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern DateTime GetArrivalTimestamp();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern OpenMediaSubTypeEnum GetMediaSubType();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern uint GetHierarchyLevel();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern ulong GetFrameNumber();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IOpenEncodedFrameSlice GetFirstEncodedFrameSlice();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern IntPtr GetPtr();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern uint GetSize();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IOpenEncodedFrameSlice GetNext();
    }

    /// <summary>
    /// Declares the same five replay methods as CDummyOpenReplayStreamClass; only the GUID and the
    /// second implemented interface differ.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FAggregatable), Guid("9AD18183-9F17-4681-9C82-994A15FE575A"), ClassInterface(ClassInterfaceType.None)]
    public class COpenReplayStreamClass : IOpenReplayStream, COpenReplayStream
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void StartStreaming();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void StopStreaming();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void MoveTo([In] ulong TransactionID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Next([In] int Items, [MarshalAs(UnmanagedType.Interface)] out IOpenStreamItems ppItems, out int pFlags, out ulong pTransactionID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Invalidate(out DateTime pStartTime, out DateTime pEndTime);
    }

    /// <summary>
    /// The one class here flagged FCanCreate. The same native object serves the connection,
    /// detection, direct control and CCL command interfaces, and it raises events from the three
    /// source interfaces listed in ComSourceInterfaces.
    /// </summary>
    [ComImport, ClassInterface(ClassInterfaceType.None), Guid("86A3A507-5DB2-4B30-B96D-8D3CC8C56533"), TypeLibType(TypeLibTypeFlags.FAggregatable | TypeLibTypeFlags.FCanCreate), ComSourceInterfaces("Ixdalin.VideoSDK.Divar700Lib._IDeviceProxyEvents\0Ixdalin.VideoSDK.Divar700Lib._ICclEvents\0Ixdalin.VideoSDK.Divar700Lib._IOpenDeviceDetectEvents\0\0")]
    public class CProxyClass : IDeviceProxy, CProxy, _IDeviceProxyEvents_Event, IOpenDeviceConnect, IOpenDeviceDetect, IDeviceDirectControl, _ICclEvents_Event, _IOpenDeviceDetectEvents_Event
    {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.IUnknown)]
        public virtual extern object GetInterface([MarshalAs(UnmanagedType.BStr), In] string UUID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        public virtual extern void Disconnect();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(15)]
        public virtual extern void AcknowledgeAlarm();
        [return: MarshalAs(UnmanagedType.Interface)][MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern CProxy Connect([MarshalAs(UnmanagedType.BStr), In] string URL, [In] int Timeout, out ConnectResultEnum pConnectResult);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Detect();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void CancelDetect();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetEnableDuplicateIPAddr([In] bool Enable);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetDeviceDiscoveryMode([In] DiscoveryModeEnum Mode);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern CCclCommand ExecuteCCL([MarshalAs(UnmanagedType.BStr), In] string Command, [MarshalAs(UnmanagedType.BStr), In] string Args, [In] bool Async, [In] int CommandID);
        [return: MarshalAs(UnmanagedType.Interface)][MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern CCclJob ExecuteCCLJob([MarshalAs(UnmanagedType.BStr), In] string Command, [MarshalAs(UnmanagedType.BStr), In] string Args, [In] int ChunkSize, [In] bool SyncNotification);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern CArchiveWriter GetArchiveWriter();
        [return: MarshalAs(UnmanagedType.Interface)][MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern CCclCommand ExecuteCclDirect([MarshalAs(UnmanagedType.BStr), In] string URL, [MarshalAs(UnmanagedType.BStr), In] string Command, [MarshalAs(UnmanagedType.BStr), In] string Args, [In] bool Async, [In] int CommandID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void HoldStreamSwitchCCL();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void ReleaseStreamSwitchCCL();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int GetNumberOfAnalogVideoInputs();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void HoldMoveToCCL([In] int cameraId);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void ReleaseMoveToCCL([In] int cameraId);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool GetMoveToCCLStatus([In] int cameraId);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int GetNetworkBandwitdh();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int GetCompatibilityMode();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetZeroInstallMode();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int GetZeroInstallMode();
    }

    /// <summary>
    /// Reads and writes a single bool state; the class also raises the events declared by
    /// _IRelayEvents.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FAggregatable), Guid("A13D8B65-6E86-4B59-A721-197B02EAD244"), ComSourceInterfaces("Ixdalin.VideoSDK.Divar700Lib._IRelayEvents\0\0"), ClassInterface(ClassInterfaceType.None)]
    public class CRelayClass : IRelay, CRelay, _IRelayEvents_Event
    {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool GetState();
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetState([In] bool State);
    }

    /// <summary>
    /// Event filters and identifier filters each have their own Add and Clear methods. Start takes
    /// an int timeout and Stop takes nothing. The class also implements _ICCLJobEvents directly,
    /// beside its own event source.
    /// </summary>
    [ComImport, Guid("27881B38-ADC6-4E53-B454-B8C61E04F5BA"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FAggregatable), ComSourceInterfaces("Ixdalin.VideoSDK.Divar700Lib._ISearchSessionEvents\0\0")]
    public class CSearchSessionClass : ISearchSession, CSearchSession, _ISearchSessionEvents_Event, _ICCLJobEvents
    {
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void AddEventFilter([In] EventTypeEnum EventType);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(7)]
        public virtual extern void AddIdentifierFilter([In] int TrackID);
        [DispId(9), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void ClearEventFilter();
        [DispId(10), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void ClearIdentifierFilter();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(11)]
        public virtual extern void Start([In] int Timeout);
        [DispId(12), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Stop();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void CCLJobEvent([In] CCLJobStatusEnum JobStatus, [In] ref byte pChunk, [In] int ChunkSize);
    }

    /// <summary>
    /// Takes only a playback controller, whereas CMediaDatabaseClass.GetMediaSession also takes a
    /// track number; both return a CMediaSession.
    /// </summary>
    [ComImport, Guid("C2749BDF-14D7-4BF0-9E95-90CEBC4C120F"), TypeLibType(TypeLibTypeFlags.FAggregatable), ClassInterface(ClassInterfaceType.None)]
    public class CTrackClass : ITrack, CTrack
    {
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern CMediaSession GetMediaSession([In, MarshalAs(UnmanagedType.Interface)] IPlaybackController pPlaybackController);
    }

    /// <summary>
    /// Provides three bool state getters for signal, motion and alarm, plus CreateStream, which
    /// returns the same CDataStream type as media sessions. Events come from two source interfaces.
    /// </summary>
    [ComImport, ClassInterface(ClassInterfaceType.None), Guid("BC822FE6-461E-4B42-9008-2E01CA839395"), TypeLibType(TypeLibTypeFlags.FAggregatable), ComSourceInterfaces("Ixdalin.VideoSDK.Divar700Lib._IVideoInputEvents\0Ixdalin.VideoSDK.Divar700Lib._IVideoInputStateEvents\0\0")]
    public class CVideoInputClass : IVideoInput, CVideoInput, _IVideoInputEvents_Event, _IVideoInputStateEvents_Event
    {
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool GetSignalState();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(7)]
        public virtual extern bool GetMotionState();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(8)]
        public virtual extern bool GetAlarmState();
        [DispId(9), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern CDataStream CreateStream();
    }

    /// <summary>
    /// Display configuration is read and written as a whole IDisplayConfiguration reference, and
    /// the setter passes the caller's object by reference, not a copy.
    /// </summary>
    [ComImport, Guid("B87C2393-C60F-4B28-8399-D3114B658B64"), ComSourceInterfaces("Ixdalin.VideoSDK.Divar700Lib._IVideoOutputEvents\0\0"), TypeLibType(TypeLibTypeFlags.FAggregatable), ClassInterface(ClassInterfaceType.None)]
    public class CVideoOutputClass : IVideoOutput, CVideoOutput, _IVideoOutputEvents_Event
    {
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IDisplayConfiguration GetDisplayConfiguration();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)]
        public virtual extern void SetDisplayConfiguration([In, MarshalAs(UnmanagedType.Interface)] IDisplayConfiguration pDisplayConfiguration);
    }

    /// <summary>
    /// Explicit values fix each member's number, so reordering the lines does not change them.
    /// Because the values cross COM as integers, changing a number changes what the native side
    /// sees.
    /// </summary>
    public enum CodingEnum
    {
        ceMPEG4 = 0,
        ceMPEG2 = 1,
        ceWavelet = 2,
        ceG711 = 3,
        ceG726 = 4,
        ceH264 = 5,
        ceJPEG = 6,
        ceMPEGAudio = 7,
        ceL16 = 8,
        ceAAC = 9
    }

    /// <summary>
    /// Members take implicit values starting at 0, from cfcOff 0 through cfcSet 3. Inserting a
    /// member shifts every value after it and so changes the integers passed to native code.
    /// </summary>
    public enum CommandFunctionCodeEnum
    {
        cfcOff,
        cfcOn,
        cfcShot,
        cfcSet
    }

    /// <summary>
    /// caeNone is 0, which is also the default of an unset field of this type, and caeReconnect is
    /// 1.
    /// </summary>
    public enum ConfigurationActionEnum
    {
        caeNone,
        caeReconnect
    }

    /// <summary>
    /// Implicit numbering gives creConnected 0 up to creConnectionLost 8. A field of this type left
    /// at its default therefore reads as creConnected, so it carries meaning only after Connect has
    /// written it.
    /// </summary>
    public enum ConnectResultEnum
    {
        creConnected,
        creTimedOut,
        creIncompatibleDevice,
        creConnectionUnavailable,
        creInvalidCredentials,
        creConnectionFailure,
        creConnectionTerminated,
        creInitialized,
        creConnectionLost
    }

    /// <summary>
    /// dseTransmitterReceiver's value 3 equals 1 | 2, the bitwise OR of dseTransmitter and
    /// dseReceiver. The enum carries no Flags attribute, though, so the values are compared as
    /// plain numbers.
    /// </summary>
    public enum DeviceSubtypeEnum
    {
        dseNone = 0,
        dseTransmitter = 1,
        dseReceiver = 2,
        dseTransmitterReceiver = 3
    }
}
