using System;
using System.Collections.Generic;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;

namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// Common definition for all camera grid views
    /// </summary>
    internal interface ICameraGridView : IGridView
    {
        /// <summary>
        /// Pushes new quality and schedule data into the grid so its selectable values match.
        /// </summary>
        void UpdateQualities(List<QualityData> qualityData);
        void UpdateScheduledSettings(IEnumerable<ScheduledSettingData> scheduledSettingsData);

        /// <summary>
        /// Updates the column for the maximum alarm durations 
        /// of all recordings for all cameras.
        /// </summary>
        void UpdateMaxAlarmDurations();

        /// <summary>
        /// Refreshes whether ROI settings can be edited in each row.
        /// </summary>
        void UpdateRoiEnabling();

        /// <summary>
        /// Triggers a calculation of the maximum alarm durations 
        /// of all recordings for all cameras
        /// </summary>
        event EventHandler CalculateMaxAlarmDurations;
        /// <summary>
        /// Raised so listeners can validate a quality or setting change before it is applied.
        /// </summary>
        event EventHandler<GridCheckQualityArgs> CheckQuality;
        event EventHandler<GridCheckSettingArgs> CheckSetting;
        event EventHandler<GridIxdalinAuxCommandsArgs> DeleteAuxCommands;
    }
}
