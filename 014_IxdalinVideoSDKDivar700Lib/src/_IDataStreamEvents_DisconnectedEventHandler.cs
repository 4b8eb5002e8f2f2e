/*
 * .NET delegate matching _IDataStreamEvents.Disconnected, receiving only the stream that raised
 * it.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Ixdalin.VideoSDK.Divar700Lib {
    [ComVisible(false)]
    public delegate void _IDataStreamEvents_DisconnectedEventHandler([In, MarshalAs(UnmanagedType.Interface)] CDataStream pDataStream);
}
