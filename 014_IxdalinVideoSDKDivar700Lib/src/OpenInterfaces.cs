/*
 * Declares managed views of COM interfaces, so .NET code can call into media sessions, name/value
 * collections, device detection and connection, live and replay streams, media items and their
 * frame slices, playback control, readable streams and relays. No logic lives here: every member
 * is an InternalCall on a ComImport interface, so the runtime forwards each call to the COM object
 * and turns a failing HRESULT into an exception. Several interfaces point at each other, such as
 * IPlaybackController.MediaSessions returning IMediaSessions and IOpenVDPCore.Startup taking an
 * IOpenCore. Data crosses either as marshaled strings and interface references or as raw IntPtr
 * buffers in native memory.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixdalin.VideoSDK.Divar700Lib
{

    /// <summary>
    /// Collection of CMediaSession objects, the type IPlaybackController.MediaSessions hands back;
    /// its indexer takes a plain int, unlike the VARIANT-indexed collections further down.
    /// </summary>
    [ComImport, TypeLibType(0x1040), Guid("19846746-A948-47E1-B8D5-400B00005DDE")]
    public interface IMediaSessions : IEnumerable
    {
        /// <summary>
        /// DispId 0 is the default member, so late-bound callers can index the collection without
        /// naming a property.
        /// </summary>
        [DispId(0)]
        CMediaSession this[[In] int Index] { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// DispId -4 is the standard new-enum slot; the custom marshaler wraps the native
        /// IEnumVARIANT as an IEnumerator, and new hides IEnumerable.GetEnumerator so foreach uses
        /// this COM enumerator.
        /// </summary>
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
        [DispId(1)]
        int Count { [DispId(1), MethodImpl(MethodImplOptions.InternalCall)] get; }
        /// <summary>
        /// Takes the session object itself rather than an index, so the caller passes an instance
        /// obtained from the indexer or the enumerator.
        /// </summary>
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
        void Remove([In, MarshalAs(UnmanagedType.Interface)] CMediaSession pMediaSession);
    }

    [ComImport, Guid("9656233E-D3D2-42D9-8010-A210332FB827"), TypeLibType(0x1040)]
    public interface INameValuePair
    {
        /// <summary>
        /// Both accessors marshal the string as a BSTR in each direction.
        /// </summary>
        [DispId(1)]
        string Name { [DispId(1), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(1), MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(2)]
        string Value { [DispId(2), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(2), MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
    }

    [ComImport, TypeLibType(0x1040), Guid("A9E776FD-9CE6-403B-A9B1-54637D396611")]
    public interface INameValuePairs : IEnumerable
    {
        /// <summary>
        /// Index is marshaled as a VARIANT, so this one indexer can be handed an integer or a
        /// string; which kinds the collection accepts is decided by the COM object.
        /// </summary>
        [DispId(0)]
        INameValuePair this[[In, MarshalAs(UnmanagedType.Struct)] object Index] { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
        [DispId(1)]
        int Count { [DispId(1), MethodImpl(MethodImplOptions.InternalCall)] get; }
        /// <summary>
        /// Takes a whole INameValuePair, not a name and a value, so the pair object must already
        /// exist with Name and Value set as wanted.
        /// </summary>
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
        void AddItem([In, MarshalAs(UnmanagedType.Interface)] INameValuePair pNameValuePair);
    }

    /// <summary>
    /// Calls on these ComImport interfaces go through vtable slots in declaration order, so
    /// reordering or inserting members here would route calls to the wrong native method.
    /// </summary>
    [ComImport, Guid("ECBD53F8-8FB1-4B0B-BCEB-2D68A7891D06"), InterfaceType(1)]
    public interface IOpenCore
    {
        /// <summary>
        /// Three results come back through out parameters; to turn ticks into milliseconds divide
        /// by TicksPerMs, so with TicksPerMs of 10 a TimeInTicks of 50000 is 5000 ms and an
        /// uncertainty of 20 ticks is 2 ms.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetCurrentSystemTime(out long TimeInTicks, out uint TicksPerMs, out uint UncertaintyInTicks);

        [DispId(0x60010001)]
        string MainDirectory { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// Takes a CDataStream, the same type IPlaybackController.Step works on, and returns an
        /// ILiveDataStream for it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ILiveDataStream CreateLiveDataStream([In, MarshalAs(UnmanagedType.Interface)] CDataStream pDataStream);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IBuffer CreateBuffer();
    }

    [ComImport, Guid("BA917FD4-F00F-494B-AC48-DCAF6E36BC62"), InterfaceType(1)]
    public interface IOpenDataStream3
    {
        /// <summary>
        /// GetStream returns a bare IUnknown as object, so the caller casts it to the interface it
        /// needs; a cast the COM object does not support throws InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetStream([In] uint Index);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void EnableEvents();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void DisableEvents();
    }

    [ComImport, Guid("E4F4108F-FCB9-4C97-A688-23F9374CF804"), InterfaceType(1)]
    public interface IOpenDeviceConnect
    {
        /// <summary>
        /// Connect reports in two ways: a failing HRESULT surfaces as an exception, while
        /// pConnectResult carries the enum result, so the returned CProxy alone is not the whole
        /// answer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CProxy Connect([In, MarshalAs(UnmanagedType.BStr)] string URL, [In] int Timeout, out ConnectResultEnum pConnectResult);
    }

    [ComImport, InterfaceType(1), Guid("F8CB386B-8214-4583-AC4E-31DB1DFD1F01")]
    public interface IOpenDeviceDetect
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Detect();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void CancelDetect();

        /// <summary>
        /// Both setters take their value directly and return nothing, so no prior setting is
        /// reported back.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetEnableDuplicateIPAddr([In] bool Enable);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDeviceDiscoveryMode([In] DiscoveryModeEnum Mode);
    }

    [ComConversionLoss, Guid("B81EA755-7890-44EB-8323-6D2608B86B9A"), InterfaceType(1)]
    [ComImport]
    public interface IOpenEncodedFrameSlice
    {
        /// <summary>
        /// GetPtr returns a raw address in native memory and GetSize a byte count; reading it needs
        /// Marshal.Copy or unsafe code, and the runtime does no bounds checking on that address.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        IntPtr GetPtr();

        [MethodImpl(MethodImplOptions.InternalCall)]
        uint GetSize();

        /// <summary>
        /// Slices form a chain: start from IOpenMediaItem2.GetFirstEncodedFrameSlice and follow
        /// GetNext.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IOpenEncodedFrameSlice GetNext();
    }

    [ComImport, InterfaceType(1), Guid("3059435D-A5B8-4477-ADE4-B044EB50D35E")]
    public interface IOpenLiveStream2
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void StartStreaming();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void StopStreaming();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void RequestKeyItem();
    }

    [ComConversionLoss, Guid("6C699446-B8E8-48FD-BA5B-CAA71F75CBB3"), InterfaceType(1)]
    [ComImport]
    public interface IOpenMediaItem
    {
        /// <summary>
        /// Data and metadata each come as a size plus a raw pointer; the int size bounds how many
        /// bytes may be read from the matching pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetDataBufferSize();

        [MethodImpl(MethodImplOptions.InternalCall)]
        IntPtr GetDataBufferPtr();

        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetMetaDataBufferSize();

        [MethodImpl(MethodImplOptions.InternalCall)]
        IntPtr GetMetaDataBufferPtr();

        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetDiscontinuityFlag();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetOwnerName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetMacAddress();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetName();

        /// <summary>
        /// DateTime on a COM interface marshals as an OLE Automation DATE, a double count of days;
        /// GetArrivalTimestamp and the Invalidate outputs cross the boundary the same way.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        DateTime GetTimestamp();

        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetLocalTimeOffset();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetUniqueId();

        [MethodImpl(MethodImplOptions.InternalCall)]
        uint GetEventFlags();

        [MethodImpl(MethodImplOptions.InternalCall)]
        uint GetWidth();

        [MethodImpl(MethodImplOptions.InternalCall)]
        uint GetHeight();

        [MethodImpl(MethodImplOptions.InternalCall)]
        uint GetSampleRate();

        [MethodImpl(MethodImplOptions.InternalCall)]
        float GetCompressionRatio();

        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetCoding();

        [MethodImpl(MethodImplOptions.InternalCall)]
        AuthenticityStateEnum GetAuthenticityFlag();

        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetKeyItemFlag();
    }

    /// <summary>
    /// Declares none of IOpenMediaItem's members, so code that needs both sets of data holds both
    /// interface references.
    /// </summary>
    [ComImport, InterfaceType(1), Guid("5CB9B066-34B0-4999-89D4-C26A6B789370")]
    public interface IOpenMediaItem2
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        uint GetFlags();

        [MethodImpl(MethodImplOptions.InternalCall)]
        DateTime GetArrivalTimestamp();

        [MethodImpl(MethodImplOptions.InternalCall)]
        OpenMediaSubTypeEnum GetMediaSubType();

        [MethodImpl(MethodImplOptions.InternalCall)]
        uint GetHierarchyLevel();

        [MethodImpl(MethodImplOptions.InternalCall)]
        ulong GetFrameNumber();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IOpenEncodedFrameSlice GetFirstEncodedFrameSlice();
    }

    [ComImport, Guid("F1983353-A6C2-484E-BD44-AB06332D25A9"), InterfaceType(1)]
    public interface IOpenMediaItems
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        uint GetCount();

        /// <summary>
        /// The item comes back through an out parameter rather than a return value; ulIndex is
        /// uint, so casting a negative int wraps, e.g. -1 becomes 4294967295.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetAt([In] uint ulIndex, [MarshalAs(UnmanagedType.Interface)] out COpenMediaItem ppMediaItem);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Add([In, MarshalAs(UnmanagedType.Interface)] COpenMediaItem pMediaItem);
    }

    [ComImport, InterfaceType(1), Guid("F39C3F95-7E9A-4481-9585-04535EC93F3A")]
    public interface IOpenReplayStream
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void StartStreaming();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void StopStreaming();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void MoveTo([In] ulong TransactionID);

        /// <summary>
        /// Next returns several results at once: a batch of items, flags and a transaction ID, the
        /// ID having the same ulong type that MoveTo takes.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Next([In] int Items, [MarshalAs(UnmanagedType.Interface)] out IOpenStreamItems ppItems, out int pFlags, out ulong pTransactionID);

        /// <summary>
        /// The time range comes back through two out DateTime values rather than being passed in.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Invalidate(out DateTime pStartTime, out DateTime pEndTime);
    }

    [ComImport, InterfaceType(1), Guid("C238EFC7-E0C0-4113-A988-4F28A0FF684B")]
    public interface IOpenStreamItems
    {
        /// <summary>
        /// This collection has no enumerator, so callers walk it with Count and the indexer instead
        /// of foreach.
        /// </summary>
        [DispId(0x60010000)]
        COpenStreamItem this[[In] int Index] { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(0x60010001)]
        int Count { [MethodImpl(MethodImplOptions.InternalCall)] get; }

        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddItem([In, MarshalAs(UnmanagedType.Interface)] COpenStreamItem pItem);
    }

    [ComImport, InterfaceType(1), Guid("98B7CFFF-0551-4B43-AE06-DA3FA2A4F6B5")]
    public interface IOpenVDPCore
    {
        /// <summary>
        /// Startup takes an IOpenCore, tying the two interfaces together; Shutdown takes nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Startup([In, MarshalAs(UnmanagedType.Interface)] IOpenCore pOpenCore);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Shutdown();
    }

    [ComImport, Guid("07526A95-5034-425F-8560-CD95F89181CE"), InterfaceType(1)]
    public interface IOpenVcaConfiguration
    {
        /// <summary>
        /// ref byte passes the address of one byte: pass the first array element, as ref data[0],
        /// with Length no larger than data.Length; the runtime pins the array for the call, and an
        /// empty array throws IndexOutOfRangeException before any call is made.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void UploadConfiguration([In] ref byte pBuffer, [In] int Length);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void DownloadConfiguration();
    }

    [ComImport, Guid("C42DDD77-CFC7-473A-8D17-F054EA6930DB"), TypeLibType(0x1040)]
    public interface IPlaybackController
    {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        void Play([In] int Rate);

        /// <summary>
        /// Seek and SeekIFrame take the same ITime64 argument and differ only in which native
        /// method runs.
        /// </summary>
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
        void Seek([In, MarshalAs(UnmanagedType.Interface)] ITime64 pSeekTime);

        [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        void SeekIFrame([In, MarshalAs(UnmanagedType.Interface)] ITime64 pSeekTime);

        /// <summary>
        /// Takes the CDataStream to move and a frame count, so one call can step a chosen stream by
        /// several frames.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        void Step([In, MarshalAs(UnmanagedType.Interface)] CDataStream pDataStream, [In] int Frames);

        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ITime64 GetCurrentDisplayTime();

        /// <summary>
        /// Each property uses one DispId for both get and set, as dispatch properties do.
        /// </summary>
        [DispId(6)]
        bool SmoothReverseEnabled { [DispId(6), MethodImpl(MethodImplOptions.InternalCall)] get; [DispId(6), MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }

        [DispId(7)]
        string Name { [DispId(7), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(7), MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(8)]
        IMediaSessions MediaSessions { [DispId(8), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(9)]
        int OverlapIndex { [DispId(9), MethodImpl(MethodImplOptions.InternalCall)] get; [DispId(9), MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
    }

    [ComConversionLoss, Guid("A997923A-4EC2-40B0-B086-E3B288FD373E"), InterfaceType(1)]
    [ComImport]
    public interface IReadableStream
    {
        /// <summary>
        /// Read takes its buffer the same way as UploadConfiguration: a ref to the first byte, with
        /// BufferSize no larger than the bytes the array holds from there.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        int Read([In] ref byte pBuffer, [In] int BufferSize);

        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetPayload([Out] IntPtr ppBuffer);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Skip([In] int Size);
    }

    [ComImport, TypeLibType(0x1040), Guid("93F233FE-44D1-4CA6-B0C3-B97D58712E72")]
    public interface IRelay
    {
        /// <summary>
        /// GetState and SetState are a plain bool getter and setter exposed as methods rather than
        /// as a property.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        bool GetState();

        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        void SetState([In] bool State);
    }

    [ComImport, Guid("2E447396-85F5-4902-A31B-D66D4D381732"), TypeLibType(0x1040)]
    public interface IRelays : IEnumerable
    {
        /// <summary>
        /// Indexed by VARIANT like INameValuePairs, but elements come back as CRelay objects.
        /// </summary>
        [DispId(0)]
        CRelay this[[In, MarshalAs(UnmanagedType.Struct)] object Index] { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// Same new-enum bridge as the other collections, so foreach over the relays goes through
        /// the COM enumerator.
        /// </summary>
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();

        [DispId(1)]
        int Count { [DispId(1), MethodImpl(MethodImplOptions.InternalCall)] get; }
    }

}
