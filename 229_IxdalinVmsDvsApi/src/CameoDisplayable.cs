using System;

namespace Ixdalin.Vms.Dvs.Api
{
    /// <summary>
    /// Something a cameo (a video pane) can display, identified by its Id; NullDisplayable stands
    /// for nothing displayed.
    /// </summary>
    public interface CameoDisplayable
    {
        Guid Id { get; }
    }
}
