/*
 * .NET delegate matching _IOpenVcaConfigurationEvents.VcaConfigState, receiving one
 * VcaConfigStateEnum.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Ixdalin.VideoSDK.Divar700Lib {
    [ComVisible(false)]
    public delegate void _IOpenVcaConfigurationEvents_VcaConfigStateEventHandler([In] VcaConfigStateEnum State);
}
