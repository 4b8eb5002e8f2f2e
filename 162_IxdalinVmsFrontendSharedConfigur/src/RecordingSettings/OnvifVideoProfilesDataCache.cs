/*
 * Keeps ONVIF profile lists in a dictionary keyed by camera id together with a live/recording
 * flag, so each camera has at most two entries. Set replaces an entry, nothing expires, and the
 * shown code takes no locks.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings
{
    /// <summary>Keeps the ONVIF profiles read per camera (live and recording apart) while the configuration client runs.</summary>
    public class OnvifVideoProfilesDataCache : IOnvifVideoProfilesDataCache
    {
        /// <summary>
        /// Tuple compares its items by value, so a freshly created key finds an entry stored
        /// earlier.
        /// </summary>
        private readonly Dictionary<Tuple<Guid, bool>, List<OnvifProfileData>> profiles = new Dictionary<Tuple<Guid, bool>, List<OnvifProfileData>>();

        public bool TryGetOnvifVideoProfiles(Guid cameraId, bool isLiveProfile, out List<OnvifProfileData> result)
        {
            // Returns false with a null result when that camera and kind have never been set.
            return profiles.TryGetValue(Tuple.Create(cameraId, isLiveProfile), out result);
        }

        public void SetOnvifVideoProfiles(Guid cameraId, bool isLiveProfile, List<OnvifProfileData> list)
        {
            // Stores the caller's list by reference, so later changes to that list show up in
            // later reads.
            profiles[Tuple.Create(cameraId, isLiveProfile)] = list;
        }
    }
}
