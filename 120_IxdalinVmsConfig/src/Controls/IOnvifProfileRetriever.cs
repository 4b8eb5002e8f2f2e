using System;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;

namespace Ixdalin.Vms.Config.Controls
{
    /// <summary>
    /// Responsible for starting GetToken or ValidateProfile commands for one ONVIF camera and handling
    /// their successful and failed completion cases
    /// </summary>
    internal interface IOnvifProfileRetriever
    {
        /// <summary>
        /// Raised when the profile data for the camera passed to Start becomes available.
        /// </summary>
        event EventHandler<OnvifProfileEventArg> ProfileTokenDataAvailable;
        void Start(CameraData cameraData);
    }
}
