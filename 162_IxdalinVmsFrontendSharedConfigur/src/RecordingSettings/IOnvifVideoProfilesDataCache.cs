using System;
using System.Collections.Generic;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings
{
    /// <summary>The ONVIF profiles read from a camera (live or recording), kept while the page is open.</summary>
    public interface IOnvifVideoProfilesDataCache
    {
        bool TryGetOnvifVideoProfiles(Guid cameraId, bool isLiveProfile, out List<OnvifProfileData> profiles);

        void SetOnvifVideoProfiles(Guid cameraId, bool isLiveProfile, List<OnvifProfileData> profiles);
    }
}
