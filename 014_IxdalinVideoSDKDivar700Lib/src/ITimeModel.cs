/*
 * Declares the COM interface for a time model: a read-only Settings object, conversions from
 * device time to system time and back, and InvalidateRevision.
 */
namespace Ixdalin.VideoSDK.Divar700Lib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("FB07F1CC-1272-4DA3-B437-FDB5A92A02EF")]
    public interface ITimeModel
    {
        [DispId(1)]
        ITimeModelSettings Settings { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get; }
        /// <summary>
        /// DateTime crosses COM as an OLE Automation DATE, which carries no DateTimeKind, so the
        /// caller must know which clock each value belongs to.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        DateTime ComputeSystemTime([In] DateTime DeviceTime);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)]
        DateTime ComputeDeviceTime([In] DateTime SystemTime);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)]
        void InvalidateRevision();
    }
}
