/*
 * Declares the event interfaces that the video SDK's COM objects call back on. Each is an
 * IDispatch interface, so a sink implementing one is called through IDispatch::Invoke with the
 * member's DispId and the marshalled arguments. Most callbacks pass the raising object first,
 * which lets one sink serve several objects. The two delegates match two of these callbacks
 * parameter for parameter, so managed code can subscribe with an ordinary handler.
 */
namespace Ixdalin.VideoSDK.Divar700Lib
{
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// TypeLibType 4096 is the dispatchable flag, so the interface is reached through IDispatch and
    /// callers bind members by DispId rather than by vtable slot.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibType(4096)]
    [System.Runtime.InteropServices.Guid("B31F1D1A-40AC-44CA-9E95-CBFFA64153B8")]
    [System.Runtime.InteropServices.InterfaceType(2)]
    [System.Runtime.InteropServices.ComImport()]
    public interface _ITextEvents
    {
        /// <summary>
        /// InternalCall with ComImport means the body is supplied by the runtime's COM interop
        /// layer; these members must stay without a managed body.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1)]
        void TextMessage([System.Runtime.InteropServices.In()] System.DateTime TimeStamp, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string TextMessage);
    }
    
    /// <summary>
    /// InterfaceType(2) is ComInterfaceType.InterfaceIsIDispatch. The Guid is the event interface
    /// identifier that a connection point is looked up by.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibType(4096)]
    [System.Runtime.InteropServices.Guid("2C6C39DC-5845-48DC-84BD-1D0D12E6D3F1")]
    [System.Runtime.InteropServices.InterfaceType(2)]
    [System.Runtime.InteropServices.ComImport()]
    public interface _IVcaConfigEvents
    {
        /// <summary>
        /// The event source is passed as an interface pointer, letting one handler serve several
        /// configurations and tell them apart by sender.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1)]
        void StateChanged([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IVcaConfig EventSource, [System.Runtime.InteropServices.In()] VcaConfigStateEnum State);
    }
    
    /// <summary>
    /// Signal, motion and alarm changes of a video input arrive through this one dispatch
    /// interface.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibType(4096)]
    [System.Runtime.InteropServices.Guid("5D62F131-2E11-4B84-B528-2FEF2F05AB09")]
    [System.Runtime.InteropServices.InterfaceType(2)]
    [System.Runtime.InteropServices.ComImport()]
    public interface _IVideoInputEvents
    {
        /// <summary>
        /// All three flags come in every call, so a handler sees the full current state of the
        /// input, not just the one that changed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1)]
        void SignalStateChanged([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] CVideoInput pEventSource, [System.Runtime.InteropServices.In()] bool SignalState, [System.Runtime.InteropServices.In()] bool Motion, [System.Runtime.InteropServices.In()] bool Alarm);
    }
    
    /// <summary>
    /// ComVisible false keeps this delegate out of any type library exported from the assembly; it
    /// exists only for managed subscribers.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IVideoInputEvents_SignalStateChangedEventHandler([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] CVideoInput pEventSource, [System.Runtime.InteropServices.In()] bool SignalState, [System.Runtime.InteropServices.In()] bool Motion, [System.Runtime.InteropServices.In()] bool Alarm);
    
    /// <summary>
    /// Recording state changes of a video input are delivered through this interface, separately
    /// from its signal events.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibType(4096)]
    [System.Runtime.InteropServices.Guid("70324F4D-AD20-4CBC-AF1D-342EAE206176")]
    [System.Runtime.InteropServices.InterfaceType(2)]
    [System.Runtime.InteropServices.ComImport()]
    public interface _IVideoInputRecordingEvents
    {
        /// <summary>
        /// The new recording state arrives as the RecordingStateEnum value, marshalled as its
        /// underlying integer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1)]
        void RecordingStateChanged([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] CVideoInput pEventSource, [System.Runtime.InteropServices.In()] RecordingStateEnum RecordingState);
    }
    
    /// <summary>
    /// Overall state changes of a video input are delivered through this interface.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibType(4096)]
    [System.Runtime.InteropServices.Guid("5A22D0FA-20C4-4371-ABB0-C82592F3950F")]
    [System.Runtime.InteropServices.InterfaceType(2)]
    [System.Runtime.InteropServices.ComImport()]
    public interface _IVideoInputStateEvents
    {
        /// <summary>
        /// The input that changed comes first, so one handler can tell several inputs apart.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1)]
        void VideoInputStateChanged([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] CVideoInput pEventSource, [System.Runtime.InteropServices.In()] VideoInputStateEnum VideoInputState);
    }
    
    /// <summary>
    /// This delegate mirrors VideoInputStateChanged exactly, so a managed handler gets the same
    /// arguments a sink would.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IVideoInputStateEvents_VideoInputStateChangedEventHandler([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] CVideoInput pEventSource, [System.Runtime.InteropServices.In()] VideoInputStateEnum VideoInputState);
    
    /// <summary>
    /// Motion detector changes of a video input are delivered through this interface.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibType(4096)]
    [System.Runtime.InteropServices.Guid("0040A792-951D-4099-B9B2-089D8C85309F")]
    [System.Runtime.InteropServices.InterfaceType(2)]
    [System.Runtime.InteropServices.ComImport()]
    public interface _IVideoInputVCAEvents
    {
        /// <summary>
        /// ConfigId and DetectorsState are passed as plain 32-bit integers by value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1)]
        void MotionDetectorsStateChanged([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] CVideoInput pEventSource, [System.Runtime.InteropServices.In()] int ConfigId, [System.Runtime.InteropServices.In()] int DetectorsState);
    }
    
    /// <summary>
    /// This interface carries two callbacks, so a sink for it must handle both DispIds.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibType(4096)]
    [System.Runtime.InteropServices.Guid("7B329549-5423-4CEC-A043-58BBA8696F82")]
    [System.Runtime.InteropServices.InterfaceType(2)]
    [System.Runtime.InteropServices.ComImport()]
    public interface _IVideoOutputChannelEvents
    {
        /// <summary>
        /// Called with the media session that was just connected.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1)]
        void Connection([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] CMediaSession pMediaSession);
        
        /// <summary>
        /// Disconnection passes the session together with a 16-bit status and has DispId 2, which
        /// keeps it apart from Connection.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(2)]
        void Disconnection([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] CMediaSession pMediaSession, [System.Runtime.InteropServices.In()] short Status);
    }
    
    /// <summary>
    /// Name changes of a video output are delivered through this interface.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibType(4096)]
    [System.Runtime.InteropServices.Guid("3ED34221-983F-44CE-A0CE-6A0274360948")]
    [System.Runtime.InteropServices.InterfaceType(2)]
    [System.Runtime.InteropServices.ComImport()]
    public interface _IVideoOutputEvents
    {
        /// <summary>
        /// The new name arrives as a BSTR and is marshalled to a managed string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1)]
        void NameUpdated([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name);
    }
    
    /// <summary>
    /// This separate dispatch interface has its own GUID and DispId numbering, so a sink for
    /// _IVideoOutputEvents does not receive this event.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibType(4096)]
    [System.Runtime.InteropServices.Guid("94965502-590E-43ED-BE5A-8158ED0E6498")]
    [System.Runtime.InteropServices.InterfaceType(2)]
    [System.Runtime.InteropServices.ComImport()]
    public interface _IVideoOutputEvents2
    {
        /// <summary>
        /// Both the changed display configuration and the output it belongs to are passed as
        /// interface pointers.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1)]
        void DisplayConfigurationChanged([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IDisplayConfiguration pDisplayConfiguration, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] CVideoOutput pVideoOutput);
    }
}
