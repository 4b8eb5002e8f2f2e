namespace Ixdalin.Vms.Dvs.Api
{
    using System;

    /// <summary>
    /// Names the archive a playback content plays: the camera and the server it belongs to.
    /// </summary>
    public interface ArchiveInfo
    {
        Guid CameraId { get; }

        Guid ServerId { get; }
    }
}
