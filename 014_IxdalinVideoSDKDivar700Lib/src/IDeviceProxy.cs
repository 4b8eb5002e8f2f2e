/*
 * Declares the COM device proxy interface, whose GetInterface returns another interface of the
 * same object by a UUID string, alongside parameterless Disconnect and AcknowledgeAlarm calls.
 */
namespace Ixdalin.VideoSDK.Divar700Lib {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    [TypeLibType(4160)]
    [Guid("6334CB61-79B5-4F92-A98F-30C017804F2D")]
    [ComImport()]
    public interface IDeviceProxy {
        /// <summary>
        /// The result arrives as a bare IUnknown object; casting it to a ComImport interface makes
        /// the runtime call QueryInterface, and that cast throws InvalidCastException if the object
        /// lacks the interface.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetInterface([In()] [MarshalAs(UnmanagedType.BStr)] string UUID);
        
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Disconnect();
        
        [DispId(15)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AcknowledgeAlarm();
    }
}
