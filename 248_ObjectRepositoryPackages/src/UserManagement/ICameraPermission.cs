namespace ObjectRepository.Packages.UserManagement
{
    /// <summary>
    /// The permissions a user group has on a camera.
    /// </summary>
    public interface ICameraPermission
    {
        bool Live { get; }

        bool MetaData { get; }

        bool Playback { get; }

        bool LiveAudio { get; }

        bool PlaybackAudio { get; }

        bool PTZ { get; }

        bool PTZAux { get; }

        bool PTZPresets { get; }

        bool Export { get; }

        bool ManualRecording { get; }

        bool ReferenceImage { get; }

        bool PrivacyProtection { get; }
    }
}
