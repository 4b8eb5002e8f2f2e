/*
 * .NET delegate matching _IDataStreamEvents.VolumeChanged, receiving the stream and an integer
 * volume.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Ixdalin.VideoSDK.Divar700Lib {
    [ComVisible(false)]
    public delegate void _IDataStreamEvents_VolumeChangedEventHandler([In, MarshalAs(UnmanagedType.Interface)] CDataStream pDataStream, [In] int Volume);
}
