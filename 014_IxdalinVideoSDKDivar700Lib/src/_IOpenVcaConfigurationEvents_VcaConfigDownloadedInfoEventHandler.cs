/*
 * .NET delegate matching _IOpenVcaConfigurationEvents.VcaConfigDownloadedInfo, receiving a status
 * and a byte array.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Ixdalin.VideoSDK.Divar700Lib {
    [ComVisible(false)]
    public delegate void _IOpenVcaConfigurationEvents_VcaConfigDownloadedInfoEventHandler([In] int Status, [In] byte[] DownloadedInfo);
}
