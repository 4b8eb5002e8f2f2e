/*
 * A persistent schedule device whose members are stored through the base indexer, keyed by the
 * accessor method that calls it. A schedule holds three composite collections of time entries:
 * weekly days, holidays and special days. HasTimeIntervals reports whether any of them has an
 * entry. Version is a counter that only MarkDirty changes, and
 * ScheduledDayDataItem.MarkScheduleDirty reaches it through the item's owner. CreateScheduledDay
 * builds a day entry owned by this schedule and adds it to ScheduledDays.
 */
using System;
using System.Drawing;
using System.Reflection;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;
using ObjectRepository.Attributes;
using Res = ObjectRepository.Packages.Resources.Resources;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Core;

namespace ObjectRepository.Packages.Schedules
{
  [DataClass(typeof(SchedulePackage))]
  [AuditTrailClass(DomainCategory.Runtime, "DeviceType_Schedule", true)]
  public class ScheduleDataObject : DeviceDataObject
  {
    #region Constructors

    public ScheduleDataObject()
    {
      // IsDefault is written explicitly, so every new schedule stores false for it.
      IsDefault = false;
    }

    #endregion

    #region Attributes

    [DataMember(CaseInsensitive = true)]
    [NotNull(TriggerStringEmpty = true)]
    [Unique(Instant = true)]
    public override string DisplayName
    {
      get { return base.DisplayName; }
      set
      {
        // The name is stored under this override's own key, which carries the case-insensitive,
        // non-empty and unique rules above. It is then also passed to the base setter, because the
        // getter reads the name back from the base.
        this[MethodBase.GetCurrentMethod()] = value;
        base.DisplayName = value;
      }
    }

    [DataMember(typeof(Color))]
    public Color DisplayColor
    {
      // The colour is stored wrapped in a ValueAccessor and is read back by asking that value for
      // a Color.
      get { return (Color)this[MethodBase.GetCurrentMethod()].GetValue(typeof(Color)); }
      set { this[MethodBase.GetCurrentMethod()] = new ValueAccessor(value); }
    }

    [DataMember(typeof(ScheduledDayDataItem), Binding.Composite)]
    public ValueCollection<ScheduledDayDataItem> ScheduledDays
    {
      // Each access wraps the stored member in a new ValueCollection bound to this schedule.
      // Adding through the wrapper changes the stored member, which CreateScheduledDay relies on.
      get { return new ValueCollection<ScheduledDayDataItem>(this[MethodBase.GetCurrentMethod()], this); }
    }

    [DataMember(typeof(ScheduledHolidayDataItem), Binding.Composite)]
    public ValueCollection<ScheduledHolidayDataItem> Holidays
    {
      get { return new ValueCollection<ScheduledHolidayDataItem>(this[MethodBase.GetCurrentMethod()], this); }
    }

    [DataMember(typeof(ScheduledSpecialDayDataItem), Binding.Composite)]
    public ValueCollection<ScheduledSpecialDayDataItem> SpecialDays
    {
      get { return new ValueCollection<ScheduledSpecialDayDataItem>(this[MethodBase.GetCurrentMethod()], this); }
    }

    [DataMember]
    public int OrderBy
    {
      get { return (int)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    [DataMember]
    public bool IsDefault
    {
      get { return (bool)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    [DataMember]
    internal long Version
    {
      get { return (long)this[MethodBase.GetCurrentMethod()]; }
      // The setter is private, so MarkDirty is the only way the counter changes.
      private set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    #endregion

    public void MarkDirty()
    {
      // The stored value is read, incremented and written back, so a Version of 3 becomes 4.
      Version++;
    }

    public virtual bool HasTimeIntervals()
    {
      // The collections are checked in order and the check stops at the first non-empty one.
      // Virtual, so a subclass can widen the test.
      if (HasScheduledDays())
      {
        return true;
      }

      if (HasHolidays())
      {
        return true;
      }

      if (HasSpecialDays())
      {
        return true;
      }

      return false;
    }

    public bool HasScheduledDays()
    {
      return ScheduledDays.Count != 0;
    }

    public bool HasHolidays()
    {
      return Holidays.Count != 0;
    }

    public bool HasSpecialDays()
    {
      return SpecialDays.Count != 0;
    }

    public ScheduledDayDataItem CreateScheduledDay(DayOfWeek dayOfWeek, TimeSpan startTime, TimeSpan endTime)
    {
      ScheduledDayDataItem scheduledDay = new ScheduledDayDataItem();
      // Owner is set before the item is added, because ScheduleId and MarkScheduleDirty on the
      // item read it.
      scheduledDay.Owner = this;
      scheduledDay.DayOfWeek = dayOfWeek;
      scheduledDay.StartTime = startTime;
      scheduledDay.EndTime = endTime;
      ScheduledDays.Add(scheduledDay);
      return scheduledDay;
    }
  }
}
