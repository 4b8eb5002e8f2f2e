/*
 * Lists output channels as a COM collection indexed by a 16-bit short, with a short Count and an
 * enumerator for foreach.
 */
namespace Ixdalin.VideoSDK.Divar700Lib
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("B4A1A61C-5AA5-4A49-8EF8-DCB5A66458AC"), ComImport, TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IVideoOutputChannels : IEnumerable
    {
        /// <summary>
        /// Index and Count are both short, so this indexer can address at most 32767 entries.
        /// </summary>
        [DispId(0)]
        IVideoOutputChannel this[[In] short Index] { [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0)]
        get; }
        /// <summary>
        /// DispId -4 is the COM new-enum member, and the custom marshaler wraps the returned
        /// IEnumVARIANT as an IEnumerator.
        /// </summary>
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(-4)]
        IEnumerator GetEnumerator();
        [DispId(1)]
        short Count { [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        get; }
    }
}
