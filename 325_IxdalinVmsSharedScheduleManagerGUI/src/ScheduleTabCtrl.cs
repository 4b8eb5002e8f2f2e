using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.Schedules;
using ObjectRepository.Vms;

namespace Ixdalin.Vms.Shared.ScheduleManager.GUI
{
    /// <summary>
    /// The week table of a schedule: one row per weekday, one cell per hour, coloured where the schedule is
    /// active. Clicking a cell of a recording schedules' table gives that hour to the shown schedule (the
    /// recording schedules share the week, each hour belongs to one of them); in a task schedules' table it
    /// switches the hour on or off.
    /// </summary>
    public class ScheduleTabCtrl : UserControl, IScheduleTable
    {
        private static readonly DayOfWeek[] Days = { DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday, DayOfWeek.Saturday, DayOfWeek.Sunday };
        private readonly DataGridView grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, RowHeadersWidth = 90, ColumnHeadersHeight = 22 };
        private readonly AreasEnum area;

        public ScheduleTabCtrl(AreasEnum area)
        {
            this.area = area;
            for (int hour = 0; hour < 24; hour++)
            {
                grid.Columns.Add(hour.ToString(), hour.ToString("00"));
                grid.Columns[hour].Width = 26;
            }
            foreach (DayOfWeek day in Days)
            {
                grid.Rows[grid.Rows.Add()].HeaderCell.Value = day.ToString();
            }
            grid.CellClick += OnCellClick;
            Controls.Add(grid);
        }

        /// <summary>Raised after the user changed the times of the shown schedule.</summary>
        public event DataChangedDelegate SelectionChanged;

        public ScheduleDataObject Schedule { get; set; }

        public void Clear()
        {
            foreach (DataGridViewRow row in grid.Rows)
            {
                foreach (DataGridViewCell cell in row.Cells)
                {
                    cell.Style.BackColor = Color.Empty;
                }
            }
        }

        /// <summary>Colours the hours of the shown schedule.</summary>
        public void UpdateData()
        {
            if (Schedule == null)
            {
                return;
            }
            for (int row = 0; row < Days.Length; row++)
            {
                bool[] hours = Hours(Schedule, Days[row]);
                for (int hour = 0; hour < 24; hour++)
                {
                    grid.Rows[row].Cells[hour].Style.BackColor = hours[hour] ? Schedule.DisplayColor : Color.Empty;
                }
            }
        }

        private void OnCellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (Schedule == null || e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }
            DayOfWeek day = Days[e.RowIndex];
            bool[] hours = Hours(Schedule, day);
            if (area == AreasEnum.RecordingScheduleTable)
            {
                foreach (RecordingScheduleDataObject other in ObjectRepositoryAccess.Latest[typeof(RecordingScheduleDataObject)])
                {
                    bool[] otherHours = Hours(other, day);
                    if (other != Schedule && otherHours[e.ColumnIndex])
                    {
                        otherHours[e.ColumnIndex] = false;
                        SetHours(other, day, otherHours);
                    }
                }
                hours[e.ColumnIndex] = true;
            }
            else
            {
                hours[e.ColumnIndex] = !hours[e.ColumnIndex];
            }
            SetHours(Schedule, day, hours);
            UpdateData();
            SelectionChanged?.Invoke(this);
        }

        /// <summary>The hours of the day the schedule is active in; a span from a time to the same time, or ending at 00:00, runs to the end of the day.</summary>
        private static bool[] Hours(ScheduleDataObject schedule, DayOfWeek day)
        {
            var hours = new bool[24];
            foreach (ScheduledDayDataItem item in schedule.ScheduledDays.Where(d => d.DayOfWeek == day))
            {
                double end = item.EndTime <= item.StartTime ? 24 : item.EndTime.TotalHours;
                for (int hour = (int)item.StartTime.TotalHours; hour < end; hour++)
                {
                    hours[hour] = true;
                }
            }
            return hours;
        }

        /// <summary>Writes the hours of the day as the schedule's spans of that day, one per run of hours.</summary>
        private static void SetHours(ScheduleDataObject schedule, DayOfWeek day, bool[] hours)
        {
            foreach (ScheduledDayDataItem item in schedule.ScheduledDays.Where(d => d.DayOfWeek == day).ToList())
            {
                schedule.ScheduledDays.Remove(item);
            }
            for (int start = 0; start < 24; start++)
            {
                if (!hours[start])
                {
                    continue;
                }
                int end = start;
                while (end < 24 && hours[end])
                {
                    end++;
                }
                schedule.CreateScheduledDay(day, TimeSpan.FromHours(start), end == 24 ? TimeSpan.Zero : TimeSpan.FromHours(end));
                start = end;
            }
            schedule.MarkDirty();
        }
    }

    /// <summary>The 24 pixel images of the schedules: a square in the schedule's colour; task schedules show whether they recur.</summary>
    public class ScheduleImageProvider
    {
        private static readonly ScheduleImageProvider Instance = new ScheduleImageProvider();

        public static ScheduleImageProvider GetInstance()
        {
            return Instance;
        }

        public Bitmap TaskScheduleContinuousImage24 => Square(TaskScheduleColors.Active, false);

        public Bitmap TaskScheduleRecurringImage24 => Square(TaskScheduleColors.Active, true);

        public Bitmap GetImage24(ScheduleDataObject schedule)
        {
            var taskSchedule = schedule as TaskScheduleDataObject;
            return taskSchedule != null ? Square(TaskScheduleColors.Active, taskSchedule.HasRecurrenceSettings()) : Square(schedule.DisplayColor, false);
        }

        private static Bitmap Square(Color color, bool recurring)
        {
            var bitmap = new Bitmap(24, 24);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (var brush = new SolidBrush(color))
            {
                graphics.FillRectangle(brush, 3, 3, 18, 18);
                if (recurring)
                {
                    graphics.DrawEllipse(Pens.Black, 7, 7, 10, 10);
                }
            }
            return bitmap;
        }
    }
}
