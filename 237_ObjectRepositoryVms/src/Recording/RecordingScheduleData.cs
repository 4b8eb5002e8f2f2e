/*
 * Holds one recording schedule's identifier, display name and two lists, one of scheduled days and
 * one of special days. Each list is exposed as an enumerable and replaced whole by its setter,
 * which rejects null. The Has methods report whether a list has entries, and HasTimeIntervals
 * combines both checks.
 */
using System;
using System.Collections.Generic;

namespace ObjectRepository.Vms.Recording
{
    internal class RecordingScheduleData : IRecordingScheduleData
    {
        private readonly Guid dataObjectId;
        /// <summary>
        /// Starts empty so the Has methods and enumerables work before any setter is called.
        /// </summary>
        private List<IScheduledDayDataItem> scheduledDays = new List<IScheduledDayDataItem>();
        private List<IScheduledSpecialDayDataItem> specialDays = new List<IScheduledSpecialDayDataItem>();

        public RecordingScheduleData(Guid dataObjectId)
        {
            this.dataObjectId = dataObjectId;
        }

        public string DisplayName { get; set; }

        public IEnumerable<IScheduledDayDataItem> ScheduledDays
        {
            get { return scheduledDays; }
        }

        public void SetScheduledDays(List<IScheduledDayDataItem> scheduledDaysList)
        {
            if (scheduledDaysList == null)
            {
                throw new ArgumentNullException("scheduledDaysList");
            }
            // Stores the caller's list itself, so later changes the caller makes show through
            // ScheduledDays and HasScheduledDays.
            this.scheduledDays = scheduledDaysList;
        }

        public IEnumerable<IScheduledSpecialDayDataItem> SpecialDays
        {
            get { return this.specialDays; }
        }

        public void SetSpecialDays(List<IScheduledSpecialDayDataItem> specialDaysList)
        {
            if (specialDaysList == null)
            {
                throw new ArgumentNullException("specialDaysList");
            }
            this.specialDays = specialDaysList;
        }

        public Guid DataObjectId
        {
            get { return this.dataObjectId; }
        }

        public bool HasScheduledDays()
        {
            return scheduledDays.Count > 0;
        }

        public bool HasSpecialDays()
        {
            return specialDays.Count > 0;
        }

        /// <summary>
        /// True if either list has an entry; for example, zero scheduled days and one special day
        /// gives true.
        /// </summary>
        public bool HasTimeIntervals()
        {
            if (HasScheduledDays())
            {
                return true;
            }

            if (HasSpecialDays())
            {
                return true;
            }
            return false;
        }
    }
}
