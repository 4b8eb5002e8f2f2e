/*
 * Edits the day interval of a daily recurring schedule through a numeric editor limited to 1–365.
 * SetData loads RepeatCount into the editor with dataSetMode raised, so the editor's change event
 * stays silent. GetData writes the editor value back, and edits made by the user raise
 * DataChanged.
 */
using Ixdalin.Vms.Shared.ScheduleManager;
using Ixdalin.Vms.Shared.ScheduleManager.GUI;
using ObjectRepository.Packages.Schedules;
using System;
using System.Windows.Forms;

namespace Ixdalin.Vms.Config.Schedules
{
    internal partial class Daily : UserControl, IRecurringControl
    {
        public event DataChangedDelegate DataChanged;

        protected void OnDataChanged()
        {
            DataChangedDelegate handler = DataChanged;
            if (handler != null) handler(this);
        }

        /// <summary>
        /// True only while SetData fills the editor; ValueChangedEvent checks it so that loading a
        /// schedule is not reported as a user change.
        /// </summary>
        private bool dataSetMode;

        public RecurrencePattern PatternType
        {
            get { return RecurrencePattern.Daily; }
        }

        public Daily()
        {
            InitializeComponent();
        }

        public void SetData(TaskScheduleDataObject taskSchedule)
        {
            dataSetMode = true;
            RecurringControl.SetRangeValue(dayEditor, taskSchedule.RecurrenceSettings.RepeatCount);
            dataSetMode = false;
        }

        public void GetData(TaskScheduleDataObject taskSchedule)
        {
            taskSchedule.RecurrenceSettings.RepeatCount = (int)dayEditor.Value;
        }

        private void ValueChangedEvent(object sender, EventArgs e)
        {
            if (dataSetMode) return;
            OnDataChanged();
        }

        bool IRecurringControl.Visible
        {
            get
            {
                return Visible;
            }
            set
            {
                Visible = value;
            }
        }
    }
}
