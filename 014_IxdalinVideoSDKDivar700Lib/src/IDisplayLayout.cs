/*
 * Declares a read-only COM view of a display layout: a description string, a cameo count and a
 * numeric layout id.
 */
namespace Ixdalin.VideoSDK.Divar700Lib {
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// DefaultMember names Description, which also carries DispId 0, the dispatch default value, so
    /// late-bound code that reads the object itself receives the description string.
    /// </summary>
    [DefaultMemberAttribute("Description")]
    [TypeLibType(4160)]
    [Guid("3638309E-57C1-4CED-9983-9502AB69ACF8")]
    [ComImport()]
    public interface IDisplayLayout {
        
        [DispId(0)]
        string Description {
            [DispId(0)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// CameoCount is a 16-bit short, the same width as the CameoIndex taken by
        /// IDisplayConfiguration.
        /// </summary>
        [DispId(1)]
        short CameoCount {
            [DispId(1)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
        
        [DispId(2)]
        int LayoutID {
            [DispId(2)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
    }
}
