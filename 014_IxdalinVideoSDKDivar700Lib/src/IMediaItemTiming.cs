/*
 * Declares a read-only COM record of one media item's timing: its media type, a 64-bit revision,
 * and four timestamps named DeviceTime, ArrivalTime, DecodingTime and RenderingTime.
 */
namespace Ixdalin.VideoSDK.Divar700Lib {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [TypeLibType(4160)]
    [Guid("9013DB20-F147-4179-9718-BF4474972B92")]
    [ComImport()]
    public interface IMediaItemTiming {
        
        [DispId(1)]
        MediaTypeEnum MediaType {
            [DispId(1)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
        
        /// <summary>
        /// Revision is unsigned 64-bit, so keep it as ulong; casting to long turns values above
        /// long.MaxValue negative and breaks ordering comparisons.
        /// </summary>
        [DispId(2)]
        ulong Revision {
            [DispId(2)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
        
        /// <summary>
        /// DateTime values marshal by default as OLE Automation DATE values, a double count of
        /// days, and come back with Kind set to Unspecified; convert explicitly before comparing
        /// them with UTC or local times.
        /// </summary>
        [DispId(3)]
        DateTime DeviceTime {
            [DispId(3)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
        
        [DispId(4)]
        DateTime ArrivalTime {
            [DispId(4)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
        
        [DispId(5)]
        DateTime DecodingTime {
            [DispId(5)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
        
        [DispId(6)]
        DateTime RenderingTime {
            [DispId(6)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
    }
}
