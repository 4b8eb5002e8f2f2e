/*
 * Holds four read-write values for a time model: a device time, a system time, a double Speed and
 * an unsigned 64-bit Revision. Each get/set pair shares one dispatch ID.
 */
namespace Ixdalin.VideoSDK.Divar700Lib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("926B7EC6-E14F-49DE-B500-1E69303930E7")]
    public interface ITimeModelSettings
    {
        [DispId(1)]
        DateTime DeviceTime { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)]
        get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)]
        [param: In]
        set; }
        [DispId(2)]
        DateTime SystemTime { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        [param: In]
        set; }
        /// <summary>
        /// Speed is not range-checked on the managed side; any double goes straight to the native
        /// setter.
        /// </summary>
        [DispId(3)]
        double Speed { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)]
        get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)]
        [param: In]
        set; }
        /// <summary>
        /// Revision is a ulong, so it can hold values up to 2^64-1 without turning negative as a
        /// long would.
        /// </summary>
        [DispId(4)]
        ulong Revision { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)]
        get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)]
        [param: In]
        set; }
    }
}
