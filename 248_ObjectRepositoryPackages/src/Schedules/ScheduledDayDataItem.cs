/*
 * One weekday time range inside a schedule: a day of the week plus a start time and an end time.
 * The owning ScheduleDataObject is reached through Owner, both for its id and to bump its Version.
 */
using System;
using System.Reflection;
using ObjectRepository.TypeSystem;
using Res = ObjectRepository.Packages.Resources.Resources;
using ObjectRepository.Attributes;
using ObjectRepository.Packages.Core;

namespace ObjectRepository.Packages.Schedules
{
  [DataClass(typeof(SchedulePackage))]
  public class ScheduledDayDataItem : CoreDataItem
  {
    [DataMember]
    public DayOfWeek DayOfWeek
    {
      // The day is stored as its int value and cast back on read, so Wednesday is stored as 3.
      get { return (DayOfWeek)(int)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = (int)value; }
    }

    [DataMember]
    public TimeSpan StartTime
    {
      get { return (TimeSpan)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    [DataMember]
    public TimeSpan EndTime
    {
      get { return (TimeSpan)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    public Guid ScheduleId
    {
      // The id is that of the owning schedule, not of this item.
      get { return (Guid)DataObject.GetObjectId(Owner); }
    }

    public void MarkScheduleDirty()
    {
      ScheduleDataObject schedule = Owner as ScheduleDataObject;
      // Raises the owning schedule's Version by one through MarkDirty.
      schedule.MarkDirty();
    }
  }
}
