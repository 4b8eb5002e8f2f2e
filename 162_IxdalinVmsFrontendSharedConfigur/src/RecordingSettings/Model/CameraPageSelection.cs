namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model
{
    /// <summary>
    /// Which cameras a recording settings page lists. The callers name several members under more than one name
    /// (the same page); those stand here as aliases of one value.
    /// </summary>
    public enum CameraPageSelection
    {
        None = 0,
        // The page's camera model without a recorder type (120's encoder model) lists every camera on the All tab.
        All = None,
        AllCameras = All,
        LocalStorageAndVrmCameras = All,
        Nvr,
        NVR = Nvr,
        NvrRecording = Nvr,
        ReportingNvr = Nvr,
        Vrm,
        Recording = Vrm,
        OnlyComputer = Vrm,
        Local,
        LocalStorage = Local,
        LocalStorageFilter = Local,
        LiveOnly,
        Live = LiveOnly,
        NoStorage = LiveOnly,
        Dibos,
        Ibas = Dibos,
        DomGeneration = Dibos,
        VidOS,
        Vidos = VidOS,
        VidosNvr = VidOS,
        VideoGeneration = VidOS,
        AllegiantCameras,
        Allegiant = AllegiantCameras,
        Matrix = AllegiantCameras,
        Storage = AllegiantCameras,
        Ptz = AllegiantCameras,
        Dvr,
        Onvif,
        AnalogCamera
    }

    /// <summary>The encoder families a recording set holds plans for (see EncoderType).</summary>
    public enum EncoderTypeEnum
    {
        None = 0,
        Vipx,
        Arm,
        ArmHd,
        Vsg,
        Unknown
    }
}
