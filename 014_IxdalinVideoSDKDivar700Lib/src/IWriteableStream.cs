/*
 * Writes or replaces bytes through an IUnknown-only interface with no dispatch IDs, so the method
 * order must match the native vtable. Passing ref buffer[0] hands over the array's first byte as
 * the start of the buffer.
 */
namespace Ixdalin.VideoSDK.Divar700Lib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("EC3F7BFC-574B-45CC-AB5A-AC747FACAF47"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IWriteableStream
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int Write([In] ref byte pBuffer, [In] int BufferSize);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int Replace([In] int Position, [In] ref byte pBuffer, [In] int BufferSize);
    }
}
