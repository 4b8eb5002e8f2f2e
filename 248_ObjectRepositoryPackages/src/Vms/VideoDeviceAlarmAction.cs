namespace ObjectRepository.Packages.Vms
{
    /// <summary>
    /// How an alarm shows a camera in its cameo (stored as int in AlarmCameoDataObject.CameoAction):
    /// None is live video, the others are instant playback variants.
    /// </summary>
    public enum VideoDeviceAlarmAction
    {
        None = 0,
        Playback = 1,
        PlaybackAndLoop = 2,
        PlaybackPausedAtEvent = 3,
        PlaybackPausedAtEventAndLoop = 4
    }
}
