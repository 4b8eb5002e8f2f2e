using System;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.If.Models.Maps
{
    /// <summary>Gives a camera's live picture control (the configuration client's map and recording settings previews).</summary>
    public interface IVisualContentProvider
    {
        bool IsCameraSupported(Guid cameraId);

        object CreateControl();

        void SetupControl(Guid cameraId, object control);

        void ReleaseControl(object control);
    }
}
