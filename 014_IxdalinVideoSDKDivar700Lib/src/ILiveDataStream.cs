/*
 * Declares the COM interface for a live stream, extending IDataStream with settings held as get
 * and set pairs: multicast, encoder, coding, protocol, key-frame mode, volume, lip sync, two
 * filters, a time model and a timing receiver. Each pair shares one DispId, so late-bound clients
 * see a single property per id. Stop takes a filter object, and MediaType can only be read. Every
 * access goes into the native stream object, and a failing HRESULT raises an exception in the
 * managed caller.
 */
namespace Ixdalin.VideoSDK.Divar700Lib {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// Dual interface: vtable slots follow the order of the members below, so inserting or
    /// reordering a property moves every later slot for early-bound callers.
    /// </summary>
    [TypeLibType(4160)]
    [Guid("5C091D36-AB8D-419D-AFEA-DFBBDADBDC5F")]
    [ComImport()]
    public interface ILiveDataStream : IDataStream {
        /// <summary>
        /// Multicast and EnableLipSync are bools, which cross by default as VARIANT_BOOL.
        /// </summary>
        [DispId(1)]
        bool Multicast {
            [DispId(1)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;

            [DispId(1)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [param: In()]
            set;
        }
        
        [DispId(2)]
        Int32 Encoder {
            [DispId(2)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;

            [DispId(2)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Coding and Protocol are enums; interop passes them as their underlying integers, so a
        /// value outside the declared members still crosses without a check on the managed side.
        /// </summary>
        [DispId(3)]
        CodingEnum Coding {
            [DispId(3)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;

            [DispId(3)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [param: In()]
            set;
        }
                
        /// <summary>
        /// Filter and MetaDataFilter are typed object but marshal as raw IUnknown pointers; a COM
        /// object assigned here passes its own pointer, while a plain managed object is handed to
        /// the native side through a COM-callable wrapper.
        /// </summary>
        [DispId(8)]
        object Filter {
            [DispId(8)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.IUnknown)]
            get;

            [DispId(8)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.IUnknown)]
            set;
        }
        
        [DispId(9)]
        Int32 Volume {
            [DispId(9)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;

            [DispId(9)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [param: In()]
            set;
        }
        
        [DispId(10)]
        object MetaDataFilter {
            [DispId(10)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.IUnknown)]
            get;

            [DispId(10)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.IUnknown)]
            set;
        }
                
        [DispId(11)]
        bool EnableLipSync {
            [DispId(11)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;

            [DispId(11)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [param: In()]
            set;
        }
        
        [DispId(12)]
        StreamingProtocolEnum Protocol {
            [DispId(12)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;

            [DispId(12)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [param: In()]
            set;
        }
        
        [DispId(13)]
        int KeyFrameMode {
            [DispId(13)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;

            [DispId(13)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Stop takes its filter with the same IUnknown marshalling as the Filter property and
        /// returns nothing, so a failure shows up only as an exception.
        /// </summary>
        [DispId(14)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Stop([In()] [MarshalAs(UnmanagedType.IUnknown)] object pFilter);
        
        /// <summary>
        /// Only a getter is declared; the value uses the same MediaTypeEnum as
        /// IMediaItemTiming.MediaType.
        /// </summary>
        [DispId(15)]
        MediaTypeEnum MediaType {
            [DispId(15)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
        
        /// <summary>
        /// The setter accepts any ITimeModel, including a managed implementation, which the runtime
        /// exposes to the native side through a COM-callable wrapper.
        /// </summary>
        [DispId(16)]
        ITimeModel TimeModel {
            [DispId(16)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;

            [DispId(16)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.Interface)]
            set;
        }
        
        /// <summary>
        /// The setter takes an IMediaItemTimingReceiver, so a managed class implementing that
        /// interface can be assigned here, and its Items methods then take IMediaItemTimings
        /// batches.
        /// </summary>
        [DispId(17)]
        IMediaItemTimingReceiver TimingReceiver {
            [DispId(17)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;

            [DispId(17)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.Interface)]
            set;
        }
	}
}
