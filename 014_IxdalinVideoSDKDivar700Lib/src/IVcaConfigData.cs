/*
 * Wraps a configuration buffer as a COM object. Buffer gives the whole byte array, BufferSize and
 * ID give its size and identifier, FirstTag and NextTag give access one tag at a time, and Clone
 * returns another object of the same interface.
 */
namespace Ixdalin.VideoSDK.Divar700Lib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("557BEE5F-ED3B-45BF-B373-1FD9518B2CEF"), ComImport, TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IVcaConfigData
    {
        [DispId(1)]
        byte[] Buffer { [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)]
        [param: In]
        set; }
        [DispId(2)]
        int BufferSize { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        get; }
        [DispId(3)]
        uint ID { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)]
        get; }
        /// <summary>
        /// NextTag takes a byte array and returns one, so a caller can start from FirstTag and pass
        /// each result back in; the native side decides when the sequence ends.
        /// </summary>
        [DispId(4)]
        byte[] FirstTag { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)]
        get; }
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(5)]
        byte[] NextTag([In] byte[] Current);
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(6)]
        IVcaConfigData Clone();
    }
}
