using System;
using System.Collections.Generic;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;

namespace Ixdalin.Vms.Config.Controls
{
    /// <summary>The ONVIF profiles read from a camera (or the error when they could not be read).</summary>
    internal class OnvifProfileEventArg : EventArgs
    {
        public OnvifProfileEventArg(CameraData camera, List<OnvifProfileData> profiles, string error)
        {
            Camera = camera;
            Profiles = profiles;
            Error = error;
        }

        public CameraData Camera { get; private set; }

        public List<OnvifProfileData> Profiles { get; private set; }

        public string Error { get; private set; }
    }
}
