using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;
using ObjectRepository.Packages.RecordingSettings;

namespace Ixdalin.Vms.Config.Controls
{
    /// <summary>
    /// Interface for changes in recording settings section.
    /// </summary>
    internal interface IRecordingSettingChanged
    {
        /// <summary>
        /// Reports that recording was turned on or off for one schedule of an encoder type.
        /// </summary>
        void RecordingChanged(EncoderType encoderType, int scheduleNum, bool recording);

        /// <summary>
        /// Called when anything has changed in the settings. It should be used ONLY for small changes,
        /// because it causes recalculation of all settings. Usually it changes value of the accept button.
        /// </summary>
        void SomethingChanged();
        /// <summary>
        /// Asks whether the changed quality may be used for the given stream of a schedule before
        /// it is applied.
        /// </summary>
        bool CanSetQuality(
            EncoderType encoderType, int scheduleNum, ScheduledSettingItem newScheduledSettingItem, QualityData changedQuality,
            RecordingStreamEnum stream);
    }
}
