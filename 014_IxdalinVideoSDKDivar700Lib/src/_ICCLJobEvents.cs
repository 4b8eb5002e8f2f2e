/*
 * COM dispatch event interface for job callbacks that deliver a status and a chunk of bytes.
 * pChunk marshals as a reference to the chunk's first byte, and ChunkSize is passed alongside it.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Ixdalin.VideoSDK.Divar700Lib {
    [GuidAttribute("CFD90D76-3BC0-4E7C-9D44-3AF161E3C5BF"), TypeLibType(4096), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _ICCLJobEvents {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        void CCLJobEvent([In] CCLJobStatusEnum JobStatus, [In] ref byte pChunk, [In] int ChunkSize);
    }
}
