/*
 * Presents and edits one schedule's recording settings for one encoder type: SetData loads a
 * ScheduledSettingItem from the supplied data source and copies its values into the radio buttons,
 * check boxes, drop-downs and duration pickers, and the change handlers then write user edits
 * straight back into that same item. After each accepted edit the handlers call
 * changesController.SomethingChanged, and the recording on/off handlers also report through
 * RecordingChanged. Quality changes are first tried on a clone and kept only if the controller's
 * CanSetQuality approves. Durations are held in the pickers as offsets from a fixed base date, so
 * a time of day stands for a number of seconds. Handlers are detached while values are set in
 * code, so loading and external updates do not count as user changes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ObjectRepository.Packages.RecordingSettings;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;
using Ixdalin.HostApplication.GuiHost;
using MessageBox = Ixdalin.HostApplication.GuiHost.MessageBox;

namespace Ixdalin.Vms.Config.Controls
{
    /// <summary>
    /// User control to configure recording settings of one schedule.
    /// </summary>
    internal partial class RecordingSettingCtlr : UserControl
    {
        /// <summary>
        /// Upper limit in seconds for both the pre-alarm and post-alarm duration; 10800 s is 3
        /// hours, so a picker time above 03:00:00 is rejected.
        /// </summary>
        private const int ScheduleRecordingDurationMaxSeconds = 10800;

        /// <summary>
        /// Schedule index passed to the data source and controller; ChangeRecording compares
        /// against it to ignore requests meant for other schedules.
        /// </summary>
        private int scheduleNum;
        private List<StreamValue> possibleRecordingStreams;
        private List<StreamValue> possibleAlarmStreams;
        /// <summary>
        /// Quality choices shared by the recording and alarm quality drop-downs; the first entry is
        /// always the "no modification" item added by the constructor.
        /// </summary>
        private List<QualityData> possibleQualities;
        /// <summary>
        /// The item being edited; it is null until SetData runs, and all handlers read and write it
        /// directly.
        /// </summary>
        private ScheduledSettingItem scheduledSettingsItem;
        private EncoderType encoderType;
        /// <summary>
        /// Receives change notifications and decides whether a quality choice is allowed.
        /// </summary>
        private IRecordingSettingChanged changesController;
        /// <summary>
        /// Base date that stands for zero seconds in both duration pickers; a picker value minus
        /// this date, in seconds, is the stored duration.
        /// </summary>
        private readonly DateTime minTime = new DateTime(2010, 1, 1);

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="encoderType"></param>
        /// <param name="scheduleNum"></param>
        /// <param name="possibleRecordingStreams"></param>
        /// <param name="possibleAlarmStreams"></param>
        /// <param name="possibleQualities"></param>
        /// <param name="changesController"></param>
        internal RecordingSettingCtlr(EncoderType encoderType, int scheduleNum,
            List<StreamValue> possibleRecordingStreams, List<StreamValue> possibleAlarmStreams,
            IEnumerable<QualityData> possibleQualities, IRecordingSettingChanged changesController)
        {
            // The encoder type and schedule number are passed on to every data source and
            // controller call, so they must identify the same schedule for the life of the
            // control.
            this.encoderType = encoderType;
            this.scheduleNum = scheduleNum;
            this.changesController = changesController;
            this.possibleRecordingStreams = possibleRecordingStreams;
            this.possibleAlarmStreams = possibleAlarmStreams;

            // The "no modification" entry is put first, so it is listed ahead of the caller's
            // qualities in both drop-downs.
            this.possibleQualities = new List<QualityData> { new QualityData(Resource.AlarmQualityNoModification) };
            this.possibleQualities.AddRange(possibleQualities);

            // Controls must exist before InitDropDowns fills them, and the quality list must
            // already be built above.
            InitializeComponent();
            InitDropDowns();

            // These settings replace the designer's Time format with a 24-hour custom format and
            // tie the range to minTime, so 00:00:00 to 24:00:00 maps to 0 to 86400 seconds before
            // the 10800 s check applies.
            dtRecordingDuration.Format = DateTimePickerFormat.Custom;
            dtRecordingDuration.CustomFormat = "HH:mm:ss";
            dtRecordingDuration.MinDate = minTime;
            dtRecordingDuration.MaxDate = minTime.AddDays(1);

            dtAlarmDuration.Format = DateTimePickerFormat.Custom;
            dtAlarmDuration.CustomFormat = "HH:mm:ss";
            dtAlarmDuration.MinDate = minTime;
            dtAlarmDuration.MaxDate = minTime.AddDays(1);

            // Handlers are attached once here; every later DisableEventHandler must be paired with
            // an EnableEventHandler, or handlers would be missing or attached twice.
            this.EnableEventHandler();
        }

        /// <summary>
        /// Fills the five drop-downs in one pass; the mode list offers only Off and
        /// RecordWhileScheduleIsActivated.
        /// </summary>
        private void InitDropDowns()
        {
            this.cbRecordingMode.Items.AddRange(new object[] {
                new RecordingModeValue(RecordingModeEnum.Off),
                new RecordingModeValue(RecordingModeEnum.RecordWhileScheduleIsActivated)
            });
            // Both quality drop-downs receive the same QualityData instances, so Find on
            // possibleQualities returns an object that is actually in each list.
            this.cbRecordingQuality.Items.AddRange(this.possibleQualities.ToArray());
            this.cbRecordingStream.Items.AddRange(this.possibleRecordingStreams.ToArray());
            this.cbAlarmStream.Items.AddRange(this.possibleAlarmStreams.ToArray());
            this.cbAlarmQuality.Items.AddRange(this.possibleQualities.ToArray());
        }

        /// <summary>
        /// Set recording settings for this schedule.
        /// </summary>
        /// <param name="data"></param>
        public void SetData(IScheduledSettingData data)
        {
            // Handlers are detached so that checking buttons and selecting items below does not
            // write back into the item or report a change; finally reattaches them even if loading
            // throws.
            DisableEventHandler();
            try
            {
                // Replaces the edited item; later handlers then work on this item and not on one
                // from an earlier SetData call.
                this.scheduledSettingsItem = data.GetScheduledSettingsItem(this.encoderType, this.scheduleNum);

                if (this.scheduledSettingsItem.Recording)
                {
                    this.recordingOn.Checked = true;
                }
                else
                {
                    this.recordingOff.Checked = true;
                }

                // The item stores "disabled" flags, so the check boxes show the inverse:
                // IsAudioRecordingDisabled false gives a checked box.
                chbAudioRecording.Checked = !scheduledSettingsItem.IsAudioRecordingDisabled;

                chbMetadataRecording.Checked = !scheduledSettingsItem.IsMetadataRecordingDisabled;

                // A new RecordingModeValue is built, so the selection lands on a list item only if
                // that type's Equals matches by mode value; the stream selection below works the
                // same way.
                this.cbRecordingMode.SelectedItem = new RecordingModeValue(this.scheduledSettingsItem.RecordingMode);

                this.cbRecordingStream.SelectedItem = new StreamValue(this.scheduledSettingsItem.RecordingStream);

                // Find returns null when no listed quality equals the stored one.
                this.cbRecordingQuality.SelectedItem = this.possibleQualities.Find(
                    obj => obj.Equals(scheduledSettingsItem.RecordingQuality));

                // Seconds become a picker time, e.g. PreAlarmDuration 90 gives 00:01:30.
                this.dtRecordingDuration.Value = minTime.AddSeconds(this.scheduledSettingsItem.PreAlarmDuration);

                if (this.scheduledSettingsItem.AlarmRecording)
                {
                    this.alarmRecordingOn.Checked = true;
                }
                else
                {
                    this.alarmRecordingOff.Checked = true;
                }

                if (this.scheduledSettingsItem.ExplicitMotionRecording)
                {
                    this.motionAlarmOn.Checked = true;
                }
                else
                {
                    this.motionAlarmOff.Checked = true;
                }

                this.cbAlarmStream.SelectedItem = new StreamValue(this.scheduledSettingsItem.AlarmStream);

                this.cbAlarmQuality.SelectedItem = this.possibleQualities.Find(
                    obj => obj.Equals(scheduledSettingsItem.AlarmQuality));

                this.dtAlarmDuration.Value = minTime.AddSeconds(this.scheduledSettingsItem.PostAlarmDuration);

                // Runs while handlers are still detached, so the enabled states match the loaded
                // item before the user can act.
                EnableDisableControls();
            }
            finally
            {
                this.EnableEventHandler();
            }
        }

        /// <summary>
        /// Depending on current settings enable or disable corresponding dropdown lists and other controls.
        /// </summary>
        private void EnableDisableControls()
        {
            // With recording off, both group boxes and both check boxes are disabled, and every
            // control inside the boxes goes grey as well.
            if (this.scheduledSettingsItem.Recording)
            {
                // When VsgSet is true, the stream, quality and motion controls are always
                // disabled; only the two duration pickers follow mode and alarm state.
                if (this.scheduledSettingsItem.VsgSet)
                {
                    this.normalRecordingBox.Enabled = true;
                    this.alarmRecordingBox.Enabled = true;
                    // The pre-alarm duration is editable only in RecordWhileScheduleIsActivated
                    // mode; in Off mode it is shown but greyed.
                    this.dtRecordingDuration.Enabled
                        = (this.scheduledSettingsItem.RecordingMode == RecordingModeEnum.RecordWhileScheduleIsActivated);
                    this.cbRecordingStream.Enabled = false;
                    this.cbRecordingQuality.Enabled = false;
                    this.motionAlarmOn.Enabled = false;
                    this.motionAlarmOff.Enabled = false;
                    this.cbAlarmStream.Enabled = false;
                    this.cbAlarmQuality.Enabled = false;
                    this.dtAlarmDuration.Enabled = this.scheduledSettingsItem.AlarmRecording;
                }
                else
                {
                    this.normalRecordingBox.Enabled = true;
                    this.alarmRecordingBox.Enabled = true;
                    this.dtRecordingDuration.Enabled
                        = (this.scheduledSettingsItem.RecordingMode == RecordingModeEnum.RecordWhileScheduleIsActivated);
                    // Here the recording stream and quality drop-downs are not assigned, so they
                    // keep whatever Enabled value they already had; the alarm controls follow
                    // AlarmRecording.
                    this.motionAlarmOn.Enabled = this.scheduledSettingsItem.AlarmRecording;
                    this.motionAlarmOff.Enabled = this.scheduledSettingsItem.AlarmRecording;
                    this.cbAlarmStream.Enabled = this.scheduledSettingsItem.AlarmRecording;
                    this.cbAlarmQuality.Enabled = this.scheduledSettingsItem.AlarmRecording;
                    this.dtAlarmDuration.Enabled = this.scheduledSettingsItem.AlarmRecording;
                }

                this.chbAudioRecording.Enabled = true;
                this.chbMetadataRecording.Enabled = true;
            }
            else
            {
                this.normalRecordingBox.Enabled = false;
                this.alarmRecordingBox.Enabled = false;
                this.chbAudioRecording.Enabled = false;
                this.chbMetadataRecording.Enabled = false;
            }
        }

        /// <summary>
        /// Enable event handler.
        /// </summary>
        private void EnableEventHandler()
        {
            // Each handler is added with a new delegate; removal in DisableEventHandler works
            // because delegates on the same target and method compare equal.
            this.recordingOn.CheckedChanged += new EventHandler(this.OnRecordingOnClicked);
            this.recordingOff.CheckedChanged += new EventHandler(this.OnRecordingOffClicked);
            this.chbAudioRecording.CheckedChanged += new EventHandler(this.OnAudioRecordingChanged);
            this.chbMetadataRecording.CheckedChanged += new EventHandler(this.OnMetadataRecordingChanged);
            this.cbRecordingMode.SelectedIndexChanged += new EventHandler(this.OnRecordingModeChanged);
            this.cbRecordingStream.SelectedIndexChanged += new EventHandler(this.OnRecordingStreamChanged);
            this.cbRecordingQuality.SelectedIndexChanged += new EventHandler(this.OnRecordingQualityChanged);
            this.dtRecordingDuration.ValueChanged += new EventHandler(this.OnPreAlarmDurationChanged);
            this.alarmRecordingOn.CheckedChanged += new EventHandler(this.OnAlarmRecordingOnClicked);
            this.alarmRecordingOff.CheckedChanged += new EventHandler(this.OnAlarmRecordingOffClicked);
            this.motionAlarmOn.CheckedChanged += new EventHandler(this.OnMotionRecordingOnClicked);
            this.motionAlarmOff.CheckedChanged += new EventHandler(this.OnMotionRecordingOffClicked);
            this.cbAlarmStream.SelectedIndexChanged += new EventHandler(this.OnAlarmStreamChanged);
            this.cbAlarmQuality.SelectedIndexChanged += new EventHandler(this.OnAlarmQualityChanged);
            this.dtAlarmDuration.ValueChanged += new EventHandler(this.OnPostAlarmDurationChanged);
        }

        /// <summary>
        /// Disable event handler.
        /// </summary>
        private void DisableEventHandler()
        {
            // Detaches exactly the fifteen handlers attached by EnableEventHandler.
            this.recordingOn.CheckedChanged -= new EventHandler(this.OnRecordingOnClicked);
            this.recordingOff.CheckedChanged -= new EventHandler(this.OnRecordingOffClicked);
            this.chbAudioRecording.CheckedChanged -= new EventHandler(this.OnAudioRecordingChanged);
            this.chbMetadataRecording.CheckedChanged -= new EventHandler(this.OnMetadataRecordingChanged);
            this.cbRecordingMode.SelectedIndexChanged -= new EventHandler(this.OnRecordingModeChanged);
            this.cbRecordingStream.SelectedIndexChanged -= new EventHandler(this.OnRecordingStreamChanged);
            this.cbRecordingQuality.SelectedIndexChanged -= new EventHandler(this.OnRecordingQualityChanged);
            this.dtRecordingDuration.ValueChanged -= new EventHandler(this.OnPreAlarmDurationChanged);
            this.alarmRecordingOn.CheckedChanged -= new EventHandler(this.OnAlarmRecordingOnClicked);
            this.alarmRecordingOff.CheckedChanged -= new EventHandler(this.OnAlarmRecordingOffClicked);
            this.motionAlarmOn.CheckedChanged -= new EventHandler(this.OnMotionRecordingOnClicked);
            this.motionAlarmOff.CheckedChanged -= new EventHandler(this.OnMotionRecordingOffClicked);
            this.cbAlarmStream.SelectedIndexChanged -= new EventHandler(this.OnAlarmStreamChanged);
            this.cbAlarmQuality.SelectedIndexChanged -= new EventHandler(this.OnAlarmQualityChanged);
            this.dtAlarmDuration.ValueChanged -= new EventHandler(this.OnPostAlarmDurationChanged);
        }

        /// <summary>
        /// Executed if the selection of the recording mode dropdown has been changed by the user.
        /// </summary>
        private void OnRecordingModeChanged(object sender, EventArgs e)
        {
            // The cast assumes every item in this drop-down is a RecordingModeValue, which
            // InitDropDowns ensures.
            this.scheduledSettingsItem.RecordingMode = ((RecordingModeValue)this.cbRecordingMode.SelectedItem).Mode;
            this.changesController.SomethingChanged();

            // Called after the mode is stored, because the duration picker's enabled state depends
            // on the new mode.
            this.EnableDisableControls();
        }

        /// <summary>
        /// Executed if the selection of the recording stream dropdown has been changed by the user.
        /// </summary>
        private void OnRecordingStreamChanged(object sender, EventArgs e)
        {
            this.scheduledSettingsItem.RecordingStream = ((StreamValue)this.cbRecordingStream.SelectedItem).Stream;
            this.changesController.SomethingChanged();
        }

        /// <summary>
        /// Executed if the selection of the recording quality dropdown has been changed by the user.
        /// </summary>
        private void OnRecordingQualityChanged(object sender, EventArgs e)
        {
            QualityData quality = (QualityData)this.cbRecordingQuality.SelectedItem;
            // The change is tried on a clone so the edited item stays unchanged unless the
            // controller accepts the new quality.
            ScheduledSettingItem modifiedScheduledSettingItem = this.scheduledSettingsItem.Clone();
            modifiedScheduledSettingItem.RecordingQuality = quality;
            if (!CheckQuality(modifiedScheduledSettingItem, quality, modifiedScheduledSettingItem.RecordingStream))
            {
                // On refusal the drop-down is put back to the stored quality; because handlers
                // stay attached, that reset raises SelectedIndexChanged again and this handler
                // runs with the restored value.
                MessageBox.ShowInformation(Resource.TooManyQualities);
                // Reset combobox value. Value has changed by control but set back programmatically
                this.cbRecordingQuality.SelectedItem = this.possibleQualities.Find(
                    obj => obj.Equals(scheduledSettingsItem.RecordingQuality));
            }
            else
            {
                // Only an accepted quality reaches the edited item and triggers a change report.
                this.scheduledSettingsItem.RecordingQuality = quality;
                this.changesController.SomethingChanged();
            }
        }

        /// <summary>
        /// Executed if the pre alarm duration value has been changed by the user.
        /// </summary>
        private void OnPreAlarmDurationChanged(object sender, EventArgs e)
        {
            DateTime dt = dtRecordingDuration.Value;

            // Adding 0.5 before the cast rounds to the nearest second, e.g. 59.6 s becomes 60 and
            // 59.4 s becomes 59.
            int duration = (int) ( dt.Subtract(this.minTime).TotalSeconds + 0.5);

            // Too long: the stored value is left as it is and the picker is set back to it, e.g.
            // 03:00:01 gives 10801 and is reverted.
            if (duration > ScheduleRecordingDurationMaxSeconds)
            {
                MessageBox.ShowInformation(Resource.DurationExceeded);
                dtRecordingDuration.Value = minTime.AddSeconds(this.scheduledSettingsItem.PreAlarmDuration);
            }
            else if (duration == 0)
            {
                // Zero is raised to one second; setting the picker to 00:00:01 raises ValueChanged
                // again, which then takes the last branch and reports the change.
                this.scheduledSettingsItem.PreAlarmDuration = 1;
                dtRecordingDuration.Value = minTime.AddSeconds(this.scheduledSettingsItem.PreAlarmDuration);
            }
            else
            {
                // Values from 1 to 10800 seconds are stored as they are.
                this.scheduledSettingsItem.PreAlarmDuration = duration;
                this.changesController.SomethingChanged();
            }
        }

        /// <summary>
        /// Executed if the selection of the alarm stream dropdown has been changed by the user.
        /// </summary>
        private void OnAlarmStreamChanged(object sender, EventArgs e)
        {
            // Same pattern as the recording stream: the selected StreamValue's Stream is stored
            // and a change is reported.
            this.scheduledSettingsItem.AlarmStream = ((StreamValue)this.cbAlarmStream.SelectedItem).Stream;
            this.changesController.SomethingChanged();
        }

        /// <summary>
        /// Executed if the selection of the alarm quality dropdown has been changed by the user.
        /// </summary>
        private void OnAlarmQualityChanged(object sender, EventArgs e)
        {
            QualityData quality = (QualityData)this.cbAlarmQuality.SelectedItem;
            // Same clone-and-check flow as the recording quality, but against the alarm stream.
            ScheduledSettingItem modifiedScheduledSettingItem = this.scheduledSettingsItem.Clone();
            modifiedScheduledSettingItem.AlarmQuality = quality;
            if (!CheckQuality(modifiedScheduledSettingItem, quality, modifiedScheduledSettingItem.AlarmStream))
            {
                MessageBox.ShowInformation(Resource.TooManyQualities);
                // Reset combobox value. Value has changed by control but set back programmatically
                this.cbAlarmQuality.SelectedItem = this.possibleQualities.Find(
                    obj => obj.Equals(scheduledSettingsItem.AlarmQuality));
            }
            else
            {
                this.scheduledSettingsItem.AlarmQuality = quality;
                this.changesController.SomethingChanged();
            }
        }

        /// <summary>
        /// Executed if the post alarm duration value has been changed by the user.
        /// </summary>
        private void OnPostAlarmDurationChanged(object sender, EventArgs e)
        {
            DateTime dt = dtAlarmDuration.Value;

            // Same rounding and limits as the pre-alarm duration, applied to PostAlarmDuration.
            int duration = (int)(dt.Subtract(this.minTime).TotalSeconds + 0.5);

            if (duration > ScheduleRecordingDurationMaxSeconds)
            {
                MessageBox.ShowInformation(Resource.DurationExceeded);
                dtAlarmDuration.Value = minTime.AddSeconds(this.scheduledSettingsItem.PostAlarmDuration);
            }
            else if (duration == 0)
            {
                // Zero becomes one second, and the picker reset re-enters this handler to store
                // and report it.
                this.scheduledSettingsItem.PostAlarmDuration = 1;
                dtAlarmDuration.Value = minTime.AddSeconds(this.scheduledSettingsItem.PostAlarmDuration);
            }
            else
            {
                this.scheduledSettingsItem.PostAlarmDuration = duration;
                this.changesController.SomethingChanged();
            }
        }

        /// <summary>
        /// Executed if the recording on radio button has been activated by the user.
        /// </summary>
        private void OnRecordingOnClicked(object sender, EventArgs e)
        {
            // The controls are updated before the controller is told, and RecordingChanged passes
            // the encoder type, schedule and new state on.
            this.scheduledSettingsItem.Recording = true;
            this.EnableDisableControls();
            this.changesController.SomethingChanged();
            this.changesController.RecordingChanged(this.encoderType, this.scheduleNum, true);
        }

        /// <summary>
        /// Executed if the recording off radio button has been activated by the user.
        /// </summary>
        private void OnRecordingOffClicked(object sender, EventArgs e)
        {
            // Mirrors OnRecordingOnClicked with recording switched off; this greys out both boxes
            // and both check boxes.
            this.scheduledSettingsItem.Recording = false;
            this.EnableDisableControls();
            this.changesController.SomethingChanged();
            this.changesController.RecordingChanged(this.encoderType, this.scheduleNum, false);
        }

        /// <summary>
        /// Executed if the check box "use audio recording" has been changed by the user.
        /// </summary>
        private void OnAudioRecordingChanged(object sender, EventArgs e)
        {
            // The check box shows "enabled" while the item stores "disabled", hence the negation.
            this.scheduledSettingsItem.IsAudioRecordingDisabled = !this.chbAudioRecording.Checked;
            this.changesController.SomethingChanged();
        }

        /// <summary>
        /// Executed if the check box "use metadata recording" has been changed by the user.
        /// </summary>
        private void OnMetadataRecordingChanged(object sender, EventArgs e)
        {
            this.scheduledSettingsItem.IsMetadataRecordingDisabled = !this.chbMetadataRecording.Checked;
            this.changesController.SomethingChanged();
        }

        /// <summary>
        /// Executed if the alarm recording enabled radio button has been activated by the user.
        /// </summary>
        private void OnAlarmRecordingOnClicked(object sender, EventArgs e)
        {
            // The controls are updated after the report, because the alarm stream, quality, motion
            // and duration controls depend on AlarmRecording.
            this.scheduledSettingsItem.AlarmRecording = true;
            this.changesController.SomethingChanged();
            this.EnableDisableControls();
        }

        /// <summary>
        /// Executed if the alarm recording disabled radio button has been activated by the user.
        /// </summary>
        private void OnAlarmRecordingOffClicked(object sender, EventArgs e)
        {
            this.scheduledSettingsItem.AlarmRecording = false;
            this.changesController.SomethingChanged();
            this.EnableDisableControls();
        }

        /// <summary>
        /// Executed if the motion alarm recording enabled radio button has been activated by the user.
        /// </summary>
        private void OnMotionRecordingOnClicked(object sender, EventArgs e)
        {
            // EnableDisableControls does not read ExplicitMotionRecording, so this call only
            // reapplies the current state.
            this.scheduledSettingsItem.ExplicitMotionRecording = true;
            this.changesController.SomethingChanged();
            this.EnableDisableControls();
        }

        /// <summary>
        /// Executed if the motion alarm recording disabled radio button has been activated by the user.
        /// </summary>
        private void OnMotionRecordingOffClicked(object sender, EventArgs e)
        {
            this.scheduledSettingsItem.ExplicitMotionRecording = false;
            this.changesController.SomethingChanged();
            this.EnableDisableControls();
        }

        /// <summary>
        /// Recording is switched on or off by another control
        /// </summary>
        /// <param name="scheduleNumber"></param>
        /// <param name="recording"></param>
        public void ChangeRecording(int scheduleNumber, bool recording)
        {
            // Requests for other schedule numbers are ignored; a shared sender can broadcast to
            // every schedule control.
            if (scheduleNum == scheduleNumber)
            {
                // Detaching handlers keeps this update from calling RecordingChanged again, which
                // would send the change back to the control that started it.
                DisableEventHandler();
                try
                {
                    // The item is set directly because the radio button handlers are detached and
                    // would not store it.
                    scheduledSettingsItem.Recording = recording;
                    if (recording)
                    {
                        recordingOn.Checked = true;
                    }
                    else
                    {
                        recordingOff.Checked = true;
                    }

                    EnableDisableControls();
                }
                finally
                {
                    EnableEventHandler();
                }
            }
        }

        /// <summary>
        /// Returns wether or not a stream with the new resolution is allowed.
        /// </summary>
        /// <param name="newScheduledSettingItem"></param>
        /// <param name="changedQuality"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        private bool CheckQuality(ScheduledSettingItem newScheduledSettingItem, QualityData changedQuality,
            RecordingStreamEnum stream)
        {
            // Delegates the decision to the controller along with the clone that already holds the
            // new quality, so the check sees the settings as they would be after the change.
            return this.changesController.CanSetQuality(this.encoderType, this.scheduleNum, newScheduledSettingItem,
                changedQuality, stream);
        }
    }
}
