/*
 * Carries a camera's proposed primary and secondary scheduled settings together, so one event
 * presents both values at once.
 */
using System;

using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;

namespace Ixdalin.Vms.Config
{
    internal class GridCheckSettingArgs : EventArgs
    {
        public GridCheckSettingArgs(CameraData camera,
                                    ScheduledSettingData newPrimarySetting,
                                    ScheduledSettingData newSecondarySetting)
        {
            this.Camera = camera;
            this.NewPrimarySetting = newPrimarySetting;
            this.NewSecondarySetting = newSecondarySetting;
            this.Allowed = true;
        }

        public CameraData Camera { get; private set; }
        public ScheduledSettingData NewPrimarySetting { get; private set; }
        public ScheduledSettingData NewSecondarySetting { get; private set; }
        /// <summary>
        /// Starts true, and it is the only property a handler can change after construction.
        /// </summary>
        public bool Allowed { get; set; }
    }
}
