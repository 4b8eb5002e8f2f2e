/*
 * COM dispatch event interface through which a CDataStream reports a disconnect, a volume change
 * or a change of connection state. Every call passes the stream that raised it.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Ixdalin.VideoSDK.Divar700Lib {
    [GuidAttribute("AF7FF50A-2E3D-45F9-95E0-87ADF7A7E267"), TypeLibType(4096), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IDataStreamEvents {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        void Disconnected([In, MarshalAs(UnmanagedType.Interface)] CDataStream pDataStream);

        [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
        void VolumeChanged([In, MarshalAs(UnmanagedType.Interface)] CDataStream pDataStream, [In] int Volume);

        /// <summary>
        /// The state reuses ConnectResultEnum, the same type that the device connector and device
        /// proxy events use for connection outcomes.
        /// </summary>
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        void ConnectionStateChanged([In, MarshalAs(UnmanagedType.Interface)] CDataStream pDataStream, [In] ConnectResultEnum State);
    }
}
