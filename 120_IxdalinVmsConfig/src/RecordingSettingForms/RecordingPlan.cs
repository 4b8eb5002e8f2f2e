/*
 * Builds the scheduled recording settings dialog. It creates one RecordingScheduleTabsCtlr tab
 * page per encoder family key in the usage dictionary, plus a list of settings whose selection
 * pushes that setting into every tab controller. The controllers call back through
 * IRecordingSettingChanged: a recording toggle is passed to all controllers, and any edit sets
 * SomethingChanged. CanSetQuality checks a proposed plan item against the model's limit on
 * qualities per camera.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.Vms.Config.Controls;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Accessor;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;
using ObjectRepository.Packages.RecordingSettings;

namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// The scheduled recording settings dialog: the settings on the left; for the chosen one, per encoder family in use,
    /// the recording schedules' plans (RecordingScheduleTabsCtlr). It edits the given (cloned) settings; a quality is
    /// refused when an encoder recording by the setting would hold more profiles than it can.
    /// </summary>
    internal class RecordingPlan : Form, IRecordingSettingChanged
    {
        private readonly List<ScheduledSettingData> settings;
        private readonly RecordingDataModel model;
        private readonly ListBox settingsList = new ListBox { Dock = DockStyle.Left, Width = 180 };
        private readonly TabControl families = new TabControl { Dock = DockStyle.Fill };
        private readonly List<RecordingScheduleTabsCtlr> tabs = new List<RecordingScheduleTabsCtlr>();

        public RecordingPlan(List<ScheduledSettingData> settings, Dictionary<EncoderType, int> deviceFamilyUsage, List<ScheduleData> schedules, List<QualityData> qualities, RecordingDataModel model)
        {
            this.settings = settings;
            this.model = model;
            Text = Resource.ToolScheduledSettings;
            Width = 800;
            Height = 500;
            // Only the dictionary keys are used; the usage counts play no part here. Each
            // controller gets this form as its change callback.
            foreach (EncoderType family in deviceFamilyUsage.Keys)
            {
                var tabsCtlr = new RecordingScheduleTabsCtlr(family, schedules, qualities, this) { Dock = DockStyle.Fill };
                tabs.Add(tabsCtlr);
                var page = new TabPage(family.Family.ToString());
                page.Controls.Add(tabsCtlr);
                families.TabPages.Add(page);
            }

            settingsList.Items.AddRange(settings.Cast<object>().ToArray());
            settingsList.SelectedIndexChanged += (s, e) => ShowSetting(settingsList.SelectedItem as ScheduledSettingData);
            Controls.Add(families);
            Controls.Add(settingsList);
            DialogLayout.AddButtons(this);
            // Setting the index raises SelectedIndexChanged, so the first setting is shown at
            // once. With no settings the controllers are never given data.
            if (settings.Count > 0)
            {
                settingsList.SelectedIndex = 0;
            }
        }

        public bool SomethingChanged { get; private set; }

        private ScheduledSettingData Current => settingsList.SelectedItem as ScheduledSettingData;

        public void RecordingChanged(EncoderType encoderType, int scheduleNum, bool recording)
        {
            // The change is passed to every family's controller, not only the one for encoderType.
            foreach (RecordingScheduleTabsCtlr tabsCtlr in tabs)
            {
                tabsCtlr.ChangeRecording(scheduleNum, recording);
            }
        }

        void IRecordingSettingChanged.SomethingChanged()
        {
            SomethingChanged = true;
        }

        public bool CanSetQuality(EncoderType encoderType, int scheduleNum, ScheduledSettingItem newScheduledSettingItem, QualityData changedQuality, RecordingStreamEnum stream)
        {
            ScheduledSettingData current = Current;
            // With no setting selected there is nothing to check, so any quality is allowed.
            if (current == null)
            {
                return true;
            }

            // The setting as it would be with the changed plan item.
            ScheduledSettingData changed = current.Clone();
            // The plan item is matched by PlanId. If none matches, the clone stays as the current
            // setting and is checked unchanged.
            int index = changed.Items.FindIndex(i => i.PlanId == newScheduledSettingItem.PlanId);
            if (index >= 0)
            {
                changed.Items[index] = newScheduledSettingItem;
            }

            // Only cameras using the current setting as primary or secondary are checked. For each
            // one, the changed clone stands in wherever the current setting is used. The first
            // camera whose encoder qualities would outnumber MaxAllowedQualities rejects the
            // change. For example, with a limit of 2, a change that gives a camera 3 qualities
            // returns false.
            foreach (CameraData camera in model.GetCameraData(CameraPageSelection.All, false).Where(c => Equals(c.ScheduledSetting, current) || Equals(c.ScheduledSettingSecondary, current)))
            {
                ScheduledSettingData primary = Equals(camera.ScheduledSetting, current) ? changed : camera.ScheduledSetting;
                ScheduledSettingData secondary = Equals(camera.ScheduledSettingSecondary, current) ? changed : camera.ScheduledSettingSecondary;
                if (model.GetEncoderQualities(camera, primary, secondary).Count > model.MaxAllowedQualities())
                {
                    return false;
                }
            }

            return true;
        }

        private void ShowSetting(ScheduledSettingData setting)
        {
            // A cleared selection gives null, and the controllers then keep showing the last
            // setting.
            if (setting == null)
            {
                return;
            }

            foreach (RecordingScheduleTabsCtlr tabsCtlr in tabs)
            {
                tabsCtlr.SetData(setting);
            }
        }
    }
}
