/*
 * Declares a COM collection of IMediaItemTiming entries that managed code reads by index, by
 * Count, or with foreach.
 */
namespace Ixdalin.VideoSDK.Divar700Lib {
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    [TypeLibType(4160)]
    [Guid("46CEC933-4C75-4D24-96CB-324A3214962F")]
    [ComImport()]
    public interface IMediaItemTimings : IEnumerable {
        /// <summary>
        /// DispId 0 makes the indexer the default member, and each entry comes back as a typed
        /// IMediaItemTiming interface rather than a VARIANT.
        /// </summary>
        [DispId(0)]
        IMediaItemTiming this[[In()] int Index] {
            [DispId(0)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// The custom marshaler converts the IEnumVARIANT from DispId -4 into an IEnumerator whose
        /// items are typed object, so each foreach item needs a cast to IMediaItemTiming.
        /// </summary>
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        new IEnumerator GetEnumerator();
        
        [DispId(1)]
        int Count {
            [DispId(1)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
    }
}
