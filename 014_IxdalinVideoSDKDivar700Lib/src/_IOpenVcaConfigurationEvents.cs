/*
 * IUnknown-based COM event interface for VCA configuration state and downloaded data. It has no
 * DispIds, so its methods bind by vtable position and their declared order must not change.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Ixdalin.VideoSDK.Divar700Lib {
    [GuidAttribute("FECBCE1A-D04A-49A5-8C0C-FB5F6BB772A0"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface _IOpenVcaConfigurationEvents {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void VcaConfigState([In] VcaConfigStateEnum State);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void VcaConfigDownloadedInfo([In] int Status, [In] byte[] DownloadedInfo);
    }
}
