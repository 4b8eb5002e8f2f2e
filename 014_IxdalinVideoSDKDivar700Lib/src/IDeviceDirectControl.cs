/*
 * Declares a COM interface through which managed code sends CCL commands to a device in three
 * ways: as single commands, as chunked jobs, or to an explicit URL. It also declares paired Hold
 * and Release calls for stream switching and for per-camera move-to, plus readers for input count,
 * bandwidth, compatibility mode and zero-install mode. The runtime supplies every member, so each
 * call goes into the native object behind the runtime callable wrapper. A failing HRESULT reaches
 * the managed caller as an exception, not as a return value.
 */
namespace Ixdalin.VideoSDK.Divar700Lib {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// 4160 combines the dual and dispatchable type flags, so each member can be reached through
    /// the vtable, where declaration order fixes the slot, and through IDispatch by its DispId;
    /// inserting, removing or reordering members here shifts later vtable slots for early-bound
    /// calls.
    /// </summary>
    [TypeLibType(4160)]
    [Guid("2F4C7F7D-6151-46EE-8419-D52B99CCE59D")]
    [ComImport()]
    public interface IDeviceDirectControl {
        
        /// <summary>
        /// Command and Args cross as BSTRs, and Async, like the other bool parameters and returns
        /// in this interface, marshals by default as VARIANT_BOOL; the CCclCommand comes back as an
        /// interface pointer wrapped for managed use.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CCclCommand ExecuteCCL([In()] [MarshalAs(UnmanagedType.BStr)] string Command, [In()] [MarshalAs(UnmanagedType.BStr)] string Args, [In()] bool Async, [In()] int CommandID);
        
        /// <summary>
        /// Takes the same Command and Args pair as ExecuteCCL, but the two trailing values are
        /// ChunkSize and SyncNotification, and it yields a CCclJob rather than a CCclCommand.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CCclJob ExecuteCCLJob([In()] [MarshalAs(UnmanagedType.BStr)] string Command, [In()] [MarshalAs(UnmanagedType.BStr)] string Args, [In()] int ChunkSize, [In()] bool SyncNotification);
        
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CArchiveWriter GetArchiveWriter();
        
        /// <summary>
        /// Adds the target URL as a leading BSTR; the remaining four parameters match ExecuteCCL in
        /// order and type.
        /// </summary>
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CCclCommand ExecuteCclDirect([In()] [MarshalAs(UnmanagedType.BStr)] string URL, [In()] [MarshalAs(UnmanagedType.BStr)] string Command, [In()] [MarshalAs(UnmanagedType.BStr)] string Args, [In()] bool Async, [In()] int CommandID);
        
        /// <summary>
        /// HoldStreamSwitchCCL and ReleaseStreamSwitchCCL form a parameterless pair; HoldMoveToCCL
        /// and ReleaseMoveToCCL mirror them per cameraId, and GetMoveToCCLStatus reads a bool for
        /// the same id.
        /// </summary>
        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void HoldStreamSwitchCCL();
        
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ReleaseStreamSwitchCCL();
        
        [DispId(8)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int GetNumberOfAnalogVideoInputs();

        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void HoldMoveToCCL([In()] int cameraId);

        [DispId(10)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ReleaseMoveToCCL([In()] int cameraId);

        [DispId(11)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        bool GetMoveToCCLStatus([In()] int cameraId);

        /// <summary>
        /// Renaming this method changes only the managed name; COM binding uses its vtable slot and
        /// DispId 12.
        /// </summary>
        [DispId(12)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int GetNetworkBandwitdh();

        [DispId(13)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int GetCompatibilityMode();
    
        [DispId(14)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void SetZeroInstallMode();
        
        [DispId(15)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int GetZeroInstallMode();
	}
}
