/*
 * Wraps one DateTime value, UTC, as a COM dual interface whose getter and setter share dispatch ID
 * 1, so late-bound callers see a single read-write property.
 */
namespace Ixdalin.VideoSDK.Divar700Lib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("41E4D918-8F9E-4759-8546-6F85DFDFDBDE")]
    public interface ITime64
    {
        [DispId(1)]
        DateTime UTC { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)]
        get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)]
        [param: In]
        set; }
    }
}
