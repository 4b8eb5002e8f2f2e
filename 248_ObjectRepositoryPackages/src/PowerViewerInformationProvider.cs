/*
 * Tells whether the broker's first SystemSettingsDataObject has PowerViewer installation mode set,
 * answering false for a null broker or when no settings object comes back.
 */
using System;

namespace ObjectRepository.Packages
{
    public class PowerViewerInformationProvider
    {
        public static bool IsPowerViewerConfiguration(IObjectBroker broker)
        {
            if (broker == null)
            {
                return false;
            }

            var systemSettings = broker[typeof(SystemSettings.SystemSettingsDataObject)].GetFirst<SystemSettings.SystemSettingsDataObject>();
            if (systemSettings == null) { return false; }
            return systemSettings.IsPowerViewerInstallationMode;
        }

        public static Func<bool> GetInstance(IObjectBroker broker)
        {
            // The lambda captures the broker and reads the settings again on each call, so the
            // answer follows later changes.
            return () => IsPowerViewerConfiguration(broker);
        }
    }
}
