/*
 * Schema package for schedules. Install seeds the default always-on schedule once. Upgrade
 * migrates stored data one major version at a time and returns true only for the versions it
 * handles.
 */
using System;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;
using ObjectRepository.Attributes;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Core;
using Res = ObjectRepository.Packages.Resources.Resources;

namespace ObjectRepository.Packages.Schedules
{
  [DataPackage(MajorVersion = 4, MinorVersion = 3)]
  public class SchedulePackage : IDataPackage
  {
    #region IDataPackage Members

    public void Install(ObjectBroker broker)
    {
      // The existence check keeps a repeated Install from adding a second always-on schedule.
      if (!broker[typeof(DefaultAlwaysScheduleDataObject)].Exists())
      {
        DefaultAlwaysScheduleDataObject schedule = new DefaultAlwaysScheduleDataObject();
        schedule.Init();
        broker.Add(schedule);
        schedule.DisplayName = Res.AlwaysScheduleDisplayName;
      }
    }

    /// <summary>
    /// Handles major versions 2, 3 and 4, and returns false for any other version.
    /// </summary>
    public bool Upgrade(MigrationHelper helper, int majorVersion)
    {
      if (majorVersion == 2)
      {
        // Version 2 copies the DisplayName stored on ScheduleDataObject into a member code created
        // for CoreDataObject's DisplayName.
        ObjectRepository.Types.TypeCode newCode = TypeManager.CreateMemberCode(typeof(CoreDataObject), "DisplayName", typeof(string));
        helper.MemberCopy(typeof(ScheduleDataObject), "DisplayName", newCode);
        return true;
      }

      if (majorVersion == 3)
      {
        foreach (ScheduleRecurrenceDataItem srItem in helper.Broker[typeof(ScheduleRecurrenceDataItem)])
        {
          // Version 3 gives recurrence items that have no weekday index the Monday index.
          if (srItem.WeekdayIndex == WeekdayIndex.None)
          {
            srItem.WeekdayIndex = WeekdayIndex.Monday;
          }
        }
        return true;
      }

      if (majorVersion == 4)
      {
        foreach (ScheduleRecurrenceDataItem srItem in helper.Broker[typeof(ScheduleRecurrenceDataItem)])
        {
          // Version 4 turns a month repeat count of 0 into 1. Other counts are left unchanged.
          if (srItem.RepeatMonthCount == 0)
          {
            srItem.RepeatMonthCount = 1;
          }
        }
        return true;
      }

      return false;
    }

    public bool ReintegrateBranch(MigrationHelper helper, int newMajorVersion, string sourceBranch, out int resultingVersion)
    {
      // Branch reintegration is not handled: the result is always -1 and false.
      resultingVersion = -1;
      return false;
    }

    #endregion
  }
}
