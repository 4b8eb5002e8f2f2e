/*
 * .NET delegate matching _ICCLJobEvents.CCLJobEvent, including its ref byte chunk parameter, and
 * hidden from COM.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Ixdalin.VideoSDK.Divar700Lib {
    [ComVisible(false)]
    public delegate void _ICCLJobEvents_CCLJobEventEventHandler([In] CCLJobStatusEnum JobStatus, [In] ref byte pChunk, [In] int ChunkSize);
}
