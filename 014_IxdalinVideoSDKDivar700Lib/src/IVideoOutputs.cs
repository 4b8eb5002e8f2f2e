/*
 * Presents the video outputs as a COM collection with an indexer that returns CVideoOutput, an int
 * Count, and an enumerator.
 */
namespace Ixdalin.VideoSDK.Divar700Lib
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("658E2945-F0A9-4957-B015-B2D80B83D1A5")]
    public interface IVideoOutputs : IEnumerable
    {
        /// <summary>
        /// The index is an object passed as a VARIANT, and DispId 0 makes this indexer the default
        /// member for late-bound callers.
        /// </summary>
        [DispId(0)]
        CVideoOutput this[[In, MarshalAs(UnmanagedType.Struct)] object Index] { [DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        get; }
        /// <summary>
        /// The custom marshaler converts the IEnumVARIANT returned for DispId -4 into an
        /// IEnumerator, which lets foreach walk the outputs.
        /// </summary>
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(-4)]
        IEnumerator GetEnumerator();
        [DispId(1)]
        int Count { [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        get; }
    }
}
