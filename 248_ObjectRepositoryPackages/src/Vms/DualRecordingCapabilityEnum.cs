namespace ObjectRepository.Packages.Vms
{
    /// <summary>
    /// How far an encoder supports recording on two recorders at once.
    /// </summary>
    public enum DualRecordingCapabilityEnum
    {
        NotSupported,
        SingleRecording,
        DualBufferedRecording,
        ReducedCapabilities,
        FullCapabilities,
    }
}
