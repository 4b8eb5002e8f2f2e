namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// The kind of a recorder.
    /// </summary>
    public enum RecorderDeviceType
    {
        Recorder,
        Nvr,
        Dvr,
        Vrm,
        DIBOS,
        VirtualRecorder,
        DirectConnect,
        VrmExportFile,
        VmsExportFile,
        VrmVsmVrsN
    }
}
