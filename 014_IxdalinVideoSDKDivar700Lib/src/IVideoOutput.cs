/*
 * Reads and replaces the display configuration of one video output. GetDisplayConfiguration
 * returns an IDisplayConfiguration and SetDisplayConfiguration takes one, so a caller can read a
 * configuration object, change it and write it back.
 */
namespace Ixdalin.VideoSDK.Divar700Lib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("567E51A2-2949-4C24-A442-3010F25F177A"), ComImport, TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IVideoOutput
    {
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDisplayConfiguration GetDisplayConfiguration();
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetDisplayConfiguration([In, MarshalAs(UnmanagedType.Interface)] IDisplayConfiguration pDisplayConfiguration);
    }
}
