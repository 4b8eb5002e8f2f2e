/*
 * Builds a table of scheduled recording settings, with one row for each pair of scheduled setting
 * and schedule, repeated for each device family that the recording model reports as in use.
 * Generate reads the model once and walks the families in a fixed order: Vipx, Arm, ArmHd, then
 * Vsg. For each family it calls GetReportRows with rows.Add, so all rows collect in one list.
 * GetReportRows turns each setting item into fifteen cells in the same order as ColNames, and uses
 * three name helpers that throw on enum values they have no text for.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Config.Reporting.Resources;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Accessor;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;

namespace Ixdalin.Vms.Config.Reporting.ReportGeneration {
  internal class ScheduledRecordingSettings : IReportGenerator {
    /// <summary>
    /// Base date at midnight: adding a duration in seconds and printing only the time part turns
    /// seconds into a clock-style string, e.g. 90 gives 00:01:30 and 3725 gives 01:02:05.
    /// </summary>
    private readonly DateTime minTime = new DateTime(2010, 1, 1);
    /// <summary>
    /// HH is the 24-hour hour. Only hours, minutes and seconds of the DateTime are printed, so the
    /// date part of the sum does not appear.
    /// </summary>
    private const string DurationFormat = "{0:HH:mm:ss}";
    public ReportData Generate(ReportParameters parameters)
    {
      var rows = new List<IEnumerable<string>>();
      // The model is fetched once here, and its settings, family usage and schedules are reused
      // for every family below.
      RecordingDataModel recordingModel = new RecordingDataAccessor(new RecordingDataProvider((ObjectRepository.ObjectBroker)parameters.CurrentBroker)).GetModel();
      List<ScheduledSettingData> scheduledSettings = recordingModel.GetClonedScheduledSettingsData();
      DeviceFamilyProperties deviceFamilyUsage = recordingModel.GetDeviceFamilyUsage();
      List<ScheduleData> schedulesData = recordingModel.GetSchedulesData();
      
      // A family adds rows only when the model marks it as in use. The order of these blocks is
      // the order in which family groups appear in the report.
      if (deviceFamilyUsage.IsVipxInUse) {
        GetReportRows(scheduledSettings, new EncoderType(EncoderTypeEnum.Vipx), schedulesData, rows.Add);
      }
      if(deviceFamilyUsage.IsArmInUse)
      {
        GetReportRows(scheduledSettings, new EncoderType(EncoderTypeEnum.Arm), schedulesData, rows.Add);
      }
      if(deviceFamilyUsage.IsArmHdInUse)
      {
        GetReportRows(scheduledSettings, new EncoderType(EncoderTypeEnum.ArmHd), schedulesData, rows.Add);
      }
      if (deviceFamilyUsage.IsVsgInUse) {
        GetReportRows(scheduledSettings, new EncoderType(EncoderTypeEnum.Vsg), schedulesData, rows.Add);
      }

      // If no family is in use, rows stays empty and the report carries only the column headers.
      return new ReportData(Resource.ScheduledRecordingSettingsDialogTitle, rows, ColNames);
    }

    /// <summary>
    /// The outer loop runs over settings and the inner loop over schedules, so a family gets
    /// settings × schedules rows grouped by setting. For example, 2 settings and 3 schedules give 6
    /// rows. The schedule's OrderBy value picks which item of the setting applies to that schedule.
    /// </summary>
    private void GetReportRows(List<ScheduledSettingData> scheduledSettings, EncoderType encoderType, List<ScheduleData> schedulesData, Action<IEnumerable<string>> addRow)
    {
      foreach (var setting in scheduledSettings)
      {
        // This holds the setting's display name, which fills the first column
        // (RecordingSettingsCol). The schedule's own name goes in the third column.
        string scheduleName = setting.DisplayName;
        foreach (var schedule in schedulesData)
        {
          var sched = schedule.DisplayName;
          var settings = setting.GetScheduledSettingsItem(encoderType, schedule.OrderBy);
          // Boolean flags print as "x" or an empty cell. Audio and metadata use their Disabled
          // flags inverted, so "x" means that kind of recording is on. Pre- and post-alarm seconds
          // go through minTime and DurationFormat.
          addRow(new[] { 
          scheduleName, 
          GetDeviceFamilyName(encoderType.Family), 
          sched,
          settings.Recording ? "x" : string.Empty,
          settings.IsAudioRecordingDisabled ? string.Empty : "x",
          settings.IsMetadataRecordingDisabled ? string.Empty : "x",
          RecordingModeName(settings.RecordingMode),
          StreamName(settings.RecordingStream),
          settings.RecordingQuality.DisplayName,
          string.Format(DurationFormat, minTime.AddSeconds(settings.PreAlarmDuration)),
          settings.AlarmRecording ? "x" : string.Empty,
          settings.ExplicitMotionRecording ? "x" : string.Empty,
          StreamName(settings.AlarmStream),
          settings.AlarmQuality.DisplayName,
          string.Format(DurationFormat, minTime.AddSeconds(settings.PostAlarmDuration))
        });
        }
      }
    }

    /// <summary>
    /// Off gives an empty cell. Any mode not listed throws, which ends Generate with no report.
    /// </summary>
    private static string RecordingModeName(ObjectRepository.Packages.RecordingSettings.RecordingModeEnum mode) {
      switch (mode) {
        case ObjectRepository.Packages.RecordingSettings.RecordingModeEnum.Off: return string.Empty;
        case ObjectRepository.Packages.RecordingSettings.RecordingModeEnum.Normal: return Resource.Normal;
        case ObjectRepository.Packages.RecordingSettings.RecordingModeEnum.PreAlarm: return Resource.Prealarm;
        default: throw new NotImplementedException(string.Format("no resource text for recording mode {0} given", mode));
      }
    }

    /// <summary>
    /// None maps to the no-recording text rather than to an empty cell. Unlisted streams throw and
    /// abort the report.
    /// </summary>
    private static string StreamName(ObjectRepository.Packages.RecordingSettings.RecordingStreamEnum stream) {
      switch (stream) {
        case ObjectRepository.Packages.RecordingSettings.RecordingStreamEnum.None: return Resource.NoRecording;
        case ObjectRepository.Packages.RecordingSettings.RecordingStreamEnum.StreamOne: return Resource.Stream1;
        case ObjectRepository.Packages.RecordingSettings.RecordingStreamEnum.StreamTwo: return Resource.Stream2;
        case ObjectRepository.Packages.RecordingSettings.RecordingStreamEnum.IFrame: return Resource.IframeOnly;
        default: throw new NotImplementedException(string.Format("no resource text for recording stream {0} given", stream));
      }
    }

    /// <summary>
    /// Generate only passes Vipx, Arm, ArmHd and Vsg, so the Unknown and default branches are not
    /// reached from this class.
    /// </summary>
    private static string GetDeviceFamilyName(EncoderTypeEnum family)
    {
      switch (family)
      {
        case EncoderTypeEnum.Unknown: return string.Empty;
        case EncoderTypeEnum.Vipx: return Resource.Vipx;
        case EncoderTypeEnum.Arm: return Resource.Arm;
        case EncoderTypeEnum.ArmHd: return Resource.ArmHd;
        case EncoderTypeEnum.Vsg: return Resource.Vsg;
        default: throw new NotImplementedException(string.Format("no resource text for device family {0} given", family));
      }
    }

    /// <summary>
    /// The order must match the cell order built in GetReportRows. Adding or moving a column means
    /// changing both places.
    /// </summary>
    private static readonly string[] ColNames = { 
                                              Resource.RecordingSettingsCol,    
                                              Resource.DeviceFamilyCol,
                                              Resource.RecordingScheduleCol,
                                              Resource.RecordingCol,
                                              Resource.AudioRecording,
                                              Resource.MetadataRecording,
                                              Resource.RecordingModeCol,
                                              Resource.RecordingStreamCol,
                                              Resource.RecordingQualityCol,
                                              Resource.PrealarmDurationCol,
                                              Resource.AlarmRecordingCol,
                                              Resource.MotionAlarmCol,
                                              Resource.AlarmRecordingStreamCol,
                                              Resource.AlarmRecordingQualityCol,
                                              Resource.AlarmRecordingPostalarmDurationCol
                                            };
  }
}
