namespace ObjectRepository.Packages.Vcs
{
    /// <summary>
    /// Named VCS device type numbers (VcsEncoderDeviceDataObject.DeviceType).
    /// </summary>
    public enum VcsDeviceType
    {
        /// <summary>The dual recording camera. Its device type number is not known here; -1 matches no device.</summary>
        DualRecordingCamera = -1,
    }
}
