/*
 * Lets the user pick which other recording schedules receive a copy of the shown schedule's
 * settings, and whether all cameras or only the selected ones are copied. The checked schedules
 * are collected into targetSchedules as the form closes, and CopyAll reports the camera choice.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ObjectRepository.Packages.RecordingSettings;

namespace Ixdalin.Vms.Config
{
    /// <summary>Copies the NVR recording settings of the shown schedule: to which other schedules, for all or the selected cameras.</summary>
    internal class CopyToForm : Form
    {
        private readonly CheckedListBox schedulesList = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        private readonly RadioButton allCameras = new RadioButton { Text = "All cameras", Checked = true, AutoSize = true };
        private readonly RadioButton selectedCameras = new RadioButton { Text = "Selected cameras", AutoSize = true };

        /// <summary>The schedules checked when OK was clicked.</summary>
        public List<RecordingScheduleDataObject> targetSchedules = new List<RecordingScheduleDataObject>();

        public CopyToForm(IEnumerable<RecordingScheduleDataObject> schedules, RecordingScheduleDataObject current)
        {
            Text = current?.DisplayName;
            // The shown schedule is left out by reference, so a different object with equal data
            // is still listed.
            foreach (RecordingScheduleDataObject schedule in schedules.Where(s => !ReferenceEquals(s, current)))
            {
                schedulesList.Items.Add(new ScheduleItem(schedule));
            }

            var cameras = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 30 };
            cameras.Controls.Add(allCameras);
            cameras.Controls.Add(selectedCameras);
            Controls.Add(schedulesList);
            Controls.Add(cameras);
            DialogLayout.AddButtons(this);
            // The list is rebuilt from the checked items, in list order, each time the form
            // closes.
            FormClosing += (s, e) => targetSchedules = schedulesList.CheckedItems.Cast<ScheduleItem>().Select(i => i.Schedule).ToList();
        }

        /// <summary>
        /// False means the Selected cameras option is checked, since the two radio buttons share
        /// one panel.
        /// </summary>
        public bool CopyAll => allCameras.Checked;

        private sealed class ScheduleItem
        {
            public ScheduleItem(RecordingScheduleDataObject schedule)
            {
                Schedule = schedule;
            }

            public RecordingScheduleDataObject Schedule { get; }

            /// <summary>
            /// CheckedListBox shows each item's ToString, so the schedule's display name is the
            /// visible text.
            /// </summary>
            public override string ToString() => Schedule.DisplayName;
        }
    }
}
