/*
 * .NET delegate matching _IDataStreamEvents.ConnectionStateChanged, hidden from COM by
 * ComVisible(false).
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Ixdalin.VideoSDK.Divar700Lib {
    [ComVisible(false)]
    public delegate void _IDataStreamEvents_ConnectionStateChangedEventHandler([In, MarshalAs(UnmanagedType.Interface)] CDataStream pDataStream, [In] ConnectResultEnum State);
}
