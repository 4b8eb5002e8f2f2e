/*
 * Describes one output channel by Name, short Index and IsDecoder, exposes its CMediaSession, and
 * connects it to a video source or disconnects it.
 */
namespace Ixdalin.VideoSDK.Divar700Lib
{
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// DefaultMember makes Name the default member for .NET reflection; this matches Name's DispId
    /// 0, which COM late binding treats as the default value.
    /// </summary>
    [Guid("CC13751E-7AE3-49AB-A271-DFF9993017CE"), ComImport, DefaultMember("Name"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IVideoOutputChannel
    {
        [DispId(0)]
        string Name { [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0)]
        get; }
        [DispId(1)]
        short Index { [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        get; }
        [DispId(2)]
        bool IsDecoder { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        get; }
        [DispId(3)]
        CMediaSession MediaSession { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get; }
        /// <summary>
        /// pVideoSource is marshaled as IUnknown, so any COM object can be passed, and Flags
        /// travels as the underlying value of AudioChannelFlags.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)]
        void ConnectTo([In, MarshalAs(UnmanagedType.IUnknown)] object pVideoSource, [In] AudioChannelFlags Flags);
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Disconnect();
    }
}
