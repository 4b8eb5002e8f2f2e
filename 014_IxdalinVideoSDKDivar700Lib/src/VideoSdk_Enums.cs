/*
 * Integer-backed enums used with the COM event interfaces in this library, for example
 * VideoSdkHresultEnum as a media database status and VcaConfigStateEnum as a VCA configuration
 * state.
 */
using System.Runtime.CompilerServices;

namespace Ixdalin.VideoSDK.Divar700Lib {
    public enum StreamingProtocolEnum: int {
        speUDP = 0x0,
        speTCP = 0x1,
        speDirect = 0x2
    }

    /// <summary>
    /// States 0 through 7 are contiguous and vcsError stands apart at 0x3e7, so a check such as
    /// State &lt;= vcsUploading excludes the error state.
    /// </summary>
    public enum VcaConfigStateEnum: int {
        vcsOff = 0x0,
        vcsInitializing = 0x1,
        vcsInitialized = 0x2,
        vcsAttaching = 0x3,
        vcsAttached = 0x4,
        vcsDownloading = 0x5,
        vcsOnline = 0x6,
        vcsUploading = 0x7,
        vcsError = 0x3e7
    }

    public enum VcaDisplayModesEnum: int {
        vcmOff = 0x0,
        vcmRenderVCD = 0xff,
        vcmConfigure = 0xff00
    }

    /// <summary>
    /// Each nonzero member is a single bit, so conditions combine by OR, as in visTooDark |
    /// visTooNoisy = 0x4 | 0x8 = 0xC. Test for one condition with a mask rather than equality.
    /// </summary>
    public enum VideoInputStateEnum: int {
        visNone = 0x0,
        visGlobalChange = 0x1,
        visTooBright = 0x2,
        visTooDark = 0x4,
        visTooNoisy = 0x8,
        visTooBlurry = 0x10,
        visReferenceCheck = 0x20,
        visVideoLoss = 0x40,
        visMotion = 0x80,
        visAlarm = 0x100
    }

    /// <summary>
    /// hrSuccess is zero and every other member is negative, which marks a failure under the COM
    /// HRESULT convention.
    /// </summary>
    public enum VideoSdkHresultEnum: int {
        hrSuccess = 0x0,
        hrFailedToReachHost = -2147221503,
        hrConnectionAlreadyPending = -2147221502,
        hrIncompatibleDevice = -2147221501,
        hrTimeout = -2147221500,
        hrNoPrivilege = -2147221499,
        hrCommunicationError = -2147221498,
        hrConnectionUnavailable = -2147221497,
        hrCameraNotControllable = -2147221496,
        hrStreamLimitReached = -2147221495,
        hrSearchTypeNotSupported = -2147221494,
        hrNoTrackAtTimerange = -2147221247,
        hrAuthenticationNotSupported = -2147220991,
        hrAuthenticationFailed = -2147220990,
        hrFileOpenFailed = -2147220735,
        hrUnexpectedEndOfFile = -2147220734,
        hrDataCorrupted = -2147220733
    }
}
