/*
 * Declares a COM interface holding a display layout and a mapping from cameo index to a short
 * value, both readable and writable through the runtime callable wrapper.
 */
namespace Ixdalin.VideoSDK.Divar700Lib {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    [TypeLibType(4160)]
    [Guid("1994AFA9-3BC4-43D5-A83F-3D7F6E886564")]
    [ComImport()]
    public interface IDisplayConfiguration {
        /// <summary>
        /// Get and set share DispId 1 as one COM property; the layout crosses as an IDisplayLayout
        /// interface pointer in both directions.
        /// </summary>
        [DispId(1)]
        IDisplayLayout Layout {
            [DispId(1)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;

            [DispId(1)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.Interface)]
            set;
        }
        
        /// <summary>
        /// IndexerName exposes this indexer to other .NET languages as CameoMapping instead of
        /// Item; getter and setter share DispId 2, so late-bound callers see one parameterized
        /// property taking CameoIndex.
        /// </summary>
        [DispId(2)]
        [IndexerName("CameoMapping")]
        short this[[In()] short CameoIndex] {
            [DispId(2)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;

            [DispId(2)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [param: In()]
            set;
        }
    }
}
