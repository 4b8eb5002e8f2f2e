using System;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using Ixdalin.Vms.Config.Core.ServerInformation;
using ObjectRepository.Packages.Schedules;

namespace Ixdalin.Vms.Shared.ScheduleManager.GUI
{
    /// <summary>A view that edits a schedule's times.</summary>
    public interface IScheduleTable
    {
    }

    /// <summary>Raised by a schedule view when the user changed the schedule's times.</summary>
    public delegate void DataChangedDelegate(IScheduleTable scheduleTable);

    /// <summary>The editor of one recurrence pattern of a task schedule.</summary>
    public interface IRecurringControl : IScheduleTable
    {
        event DataChangedDelegate DataChanged;

        RecurrencePattern PatternType { get; }

        void SetData(TaskScheduleDataObject taskSchedule);

        void GetData(TaskScheduleDataObject taskSchedule);

        bool Visible { get; set; }
    }

    /// <summary>Above the recording schedules' table: the time zone of the server the schedules run in.</summary>
    public class RecordingScheduleTopPanel : UserControl
    {
        public RecordingScheduleTopPanel(IServerInformationClient serverInformationClient)
        {
            Controls.Add(new Label { Dock = DockStyle.Fill, Text = serverInformationClient == null ? string.Empty : serverInformationClient.TimeZoneInfo.DisplayName });
        }
    }

    /// <summary>Above a task schedule: the server's time zone and the choice between a weekly (standard) and a recurring schedule.</summary>
    public class TaskScheduleTopPanel : RecordingScheduleTopPanel
    {
        private readonly RadioButton standard = new RadioButton { Text = "Standard", Checked = true, Dock = DockStyle.Right };
        private readonly RadioButton recurring = new RadioButton { Text = "Recurring", Dock = DockStyle.Right };
        private bool setting;

        public TaskScheduleTopPanel(IServerInformationClient serverInformationClient) : base(serverInformationClient)
        {
            Controls.Add(recurring);
            Controls.Add(standard);
            standard.CheckedChanged += (s, e) => { if (!setting && standard.Checked) ModeChanged?.Invoke(this, EventArgs.Empty); };
            recurring.CheckedChanged += (s, e) => { if (!setting && recurring.Checked) ModeChanged?.Invoke(this, EventArgs.Empty); };
        }

        /// <summary>Raised when the user switches between standard and recurring.</summary>
        public event EventHandler ModeChanged;

        public bool StandardMode
        {
            get { return standard.Checked; }
            set
            {
                setting = true;
                standard.Checked = value;
                recurring.Checked = !value;
                setting = false;
            }
        }
    }

    /// <summary>The recurrence of a task schedule: the first day and how often the pattern repeats.</summary>
    public class RecurringControl : UserControl, IScheduleTable
    {
        private readonly DateTimePicker startDate = new DateTimePicker { Dock = DockStyle.Top };
        private readonly UltraNumericEditor repeatCount = new UltraNumericEditor { Dock = DockStyle.Top, MinValue = 1, MaxValue = 365 };
        private bool loading;

        public RecurringControl()
        {
            Controls.Add(repeatCount);
            Controls.Add(startDate);
            startDate.ValueChanged += (s, e) => { if (!loading && Schedule != null) Schedule.RecurrenceSettings.StartDate = startDate.Value.Date; };
            repeatCount.ValueChanged += (s, e) => { if (!loading && Schedule != null) Schedule.RecurrenceSettings.RepeatCount = (int)repeatCount.Value; };
        }

        public TaskScheduleDataObject Schedule { get; set; }

        /// <summary>Sets the editor to the value, kept within the editor's range.</summary>
        public static void SetRangeValue(UltraNumericEditor editor, int value)
        {
            editor.Value = Math.Min(Math.Max(value, Convert.ToInt32(editor.MinValue)), Convert.ToInt32(editor.MaxValue));
        }

        public void Clear()
        {
            Schedule = null;
        }

        /// <summary>Shows the schedule's recurrence.</summary>
        public void UpdateData()
        {
            loading = true;
            startDate.Value = Schedule.RecurrenceSettings.StartDate;
            SetRangeValue(repeatCount, Schedule.RecurrenceSettings.RepeatCount);
            loading = false;
        }
    }
}
