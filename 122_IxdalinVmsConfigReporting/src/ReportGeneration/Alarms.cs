/*
 * Builds the alarms configuration report, with one row for each device event item whose alarm
 * schedule is not disabled, across all event tree nodes. Generate collects the tree nodes and
 * reads the system-wide blink-hotspot mode once. It then hands each node to GenerateAlarmRows,
 * which picks the alarm setting that applies: the device-specific mapping first, otherwise the
 * condition's default. GetAlarmSetting and its helpers each append a fixed run of cells to the
 * same row list. Their call order must therefore follow ColNames exactly, and every row ends with
 * 44 cells.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using Ixdalin.Vms.Config.Reporting.Comparers;
using Ixdalin.Vms.Config.Reporting.Resources;
using Ixdalin.Vms.Config.Tools;
using Ixdalin.Vms.Core.EventTree;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.EventsAlarms.DataAccessor;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.EventsAlarms.EventsModel;
using ObjectRepository;
using ObjectRepository.Packages.Allegiant;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.SystemSettings;
using ObjectRepository.Vms.Events;

namespace Ixdalin.Vms.Config.Reporting.ReportGeneration
{
    internal sealed class Alarms : IReportGenerator
    {
        /// <summary>
        /// Formats one analog monitor group entry as its display name followed by its camera
        /// numbers in parentheses, e.g. "G1 (3, 7)".
        /// </summary>
        private const string AnalogMonitorGroupListFormat = "{0} ({1})";
        /// <summary>
        /// Separates group entries within the single monitor-group cell; unlike the ", " between
        /// camera numbers, no space follows it.
        /// </summary>
        private const string AnalogMonitorGroupListSeparator = ",";

        /// <summary>
        /// Headers in the exact order the cells are appended: five from GenerateAlarmRows, four
        /// from GetAlarmSetting, then each helper's run in call order, 44 in all. Adding or moving
        /// a column means changing both this array and the matching append.
        /// </summary>
        private static readonly string[] ColNames = new[]
        {
                Resource.ColNameAlarmsPath,
                Resource.ColNameAlarmsState,
                Resource.ColNameAlarmsCondition,
                Resource.ColNameAlarmsDevice,
                Resource.ColNameAlarmsNetworkAddress,
                Resource.ColNameAlarmsPriority,
                Resource.ColNameAlarmsTitle,
                Resource.ColNameAlarmsColor,
                Resource.ColNameAlarmsBlinkHotspot,
                Resource.ColNameAlarmsAlarmImagePane1,
                Resource.ColNameAlarmsAlarmImagePane2,
                Resource.ColNameAlarmsAlarmImagePane3,
                Resource.ColNameAlarmsAlarmImagePane4,
                Resource.ColNameAlarmsAlarmImagePane5,
                Resource.ColNameAlarmsAudioFile,
                Resource.ColNameAlarmsCamera,
                Resource.ColNameProtectRecording,
                Resource.ColNameDeviatingAlarmDurationSettings,
                Resource.ColNameAlarmsEmail,
                Resource.ColNameAlarmsEmailServer,
                Resource.ColNameAlarmsEmailRecipients,
                Resource.ColNameAlarmsNotificationText,
                Resource.ColNameAlarmsNotificationDate,
                Resource.ColNameAlarmsNotificationPriority,
                Resource.ColNameAlarmsNotificationAlarmTitle,
                Resource.ColNameAlarmsNotificationDevice,
                Resource.ColNameAlarmsIsRecordOnly,
                Resource.ColNameAlarmsAutoClear,
                Resource.ColNameAlarmsAutoClearEvent,
                Resource.ColNameAlarmsDenyClearing,
                Resource.ColNameAlarmsАggregate,
                Resource.ColNameAlarmsShowActionPlan,
                Resource.ColNameAlarmsAllowComment,
                Resource.ColNameAlarmsForceWorkflow,
                Resource.ColNameAlarmsScriptOnAccept,
                Resource.ColNameAlarmsAmg,
                Resource.ColNameAlarmsTitleAsOsd,
                Resource.ColNameAlarmsTimeAsOsd,
                Resource.ColNameAlarmsDateAsOsd,
                Resource.ColNameAlarmsCameraNameAsOsd,
                Resource.ColNameAlarmsCameraNrAsOsd,
                Resource.ColNameAlarmsOsdOnlyOnFirstMonitor,
                Resource.ColNameAlarmsPreAlarmDuration,
                Resource.ColNameAlarmsPostAlarmDuration
        };

        /// <summary>
        /// Comparers handed to ReportData, keyed by header text, for the network address column and
        /// three numeric columns. A key must equal its ColNames entry to apply, and columns not
        /// listed get no comparer from this map.
        /// </summary>
        private static readonly IDictionary<string, IComparer> ColumnSorters =
            new Dictionary<string, IComparer>
            {
                { Resource.ColNameAlarmsNetworkAddress, new NetworkaddressComparer{} },
                { Resource.ColNameAlarmsPriority, NumericStringComparer.Instance },
                { Resource.ColNameAlarmsPreAlarmDuration, NumericStringComparer.Instance },
                { Resource.ColNameAlarmsPostAlarmDuration, NumericStringComparer.Instance },
            };

        /// <summary>
        /// All event tree node items are gathered first so the progress total is known before any
        /// row is built. Cancellation is checked once per node, so a cancel throws
        /// OperationCanceledException out of Generate instead of returning a partial report.
        /// </summary>
        public ReportData Generate(ReportParameters parameters)
        {
            var reportProgressNotifier = parameters.ReportProgressNotifier;
            var rows = new List<IEnumerable<string>>();

            var eventTreeNodesItems = new List<EventTreeNodesItem>();
            EventingHelper.RetrieveEventTreeNodes(parameters.CurrentBroker, parameters.EventManager, eventTreeNodesItems.Add);
            reportProgressNotifier.SetTotalItemsCount(eventTreeNodesItems.Count);

            // Read once per report because this single system setting gates the blink-hotspot cell
            // of every row.
            var isBlinkHotspotsOnMapEnabled = IsBlinkHotspotsOnMapEnabled(parameters.CurrentBroker);
            int progressIndex = 0;
            foreach (var item in eventTreeNodesItems)
            {
                reportProgressNotifier.CancellationToken.ThrowIfCancellationRequested();
                reportProgressNotifier.ReportProgress(progressIndex++);

                GenerateAlarmRows(item.EventNode, parameters.CurrentBroker, item.EventPath, item.StateConditionString, isBlinkHotspotsOnMapEnabled, rows.Add);
            }

            return new ReportData(Resource.AlarmsDialogTitle, rows, ColNames, ColumnSorters);
        }

        /// <summary>
        /// Adds one row per event item of the node whose alarm schedule order is anything but
        /// Disabled. The broker must be an ObjectBroker instance, since the cast below throws
        /// InvalidCastException otherwise.
        /// </summary>
        private static void GenerateAlarmRows(
            EventNode eventNode,
            IObjectBroker broker,
            string eventPath,
            string stateConditionString,
            bool isBlinkHotspotsEnabled,
            Action<IEnumerable<string>> add)
        {
            var dataAccessor = new EventDataAccessor(new EventDataObjectProvider(
                (ObjectBroker)broker, new EventDataObjectFilter(broker)));

            // Each grid item carries the device id, display name, condition and alarm schedule
            // used to build its row.
            var gridData = dataAccessor.GetEventGridModel(
                    eventNode.EventTypeDO,
                    eventNode.DisplayName,
                    stateConditionString);

            foreach (var eventGridData in gridData.GetEventItems())
            {
                if (eventGridData.AlarmSchedule.Order != EventScheduleOrderEnum.Disabled)
                {
                    var row = new List<string>();
                    // The lookup depends only on the node's event type and state condition string,
                    // not on the current item.
                    var eventStateCondition = broker[typeof(EventStateConditionDataObject)]
                        .Filter($"{nameof(EventStateConditionDataObject.EventType)}, {nameof(EventStateConditionDataObject.StateCondition)}", eventNode.EventTypeDO, stateConditionString)
                        .GetFirst<EventStateConditionDataObject>();

                    if (eventStateCondition == null)
                    {
                        // For alarms in a folder there is no selected device. So the eventStateCondition will be null.
                        continue;
                    }

                    var device = broker.GetObjectById<CoreDataObject>(eventGridData.DeviceId);

                    // Finds the mapping that ties this state condition to this particular device,
                    // or null when there is none.
                    var deviceEventMapping = broker[typeof(DeviceEventMappingDataObject)]
                        .Filter($"{nameof(DeviceEventMappingDataObject.EventStateCondition)}, {nameof(DeviceEventMappingDataObject.Device)}", eventStateCondition, device)
                        .GetFirst<DeviceEventMappingDataObject>();

                    // The first five cells fill Path, State, Condition, Device and Network
                    // address; an item with no data condition gets an empty Condition cell.
                    row.AddRange(
                        new[]
                        {
                            eventPath,
                            eventGridData.StateConditionName,
                            eventGridData.EventDataCondition?.DisplayName ?? string.Empty,
                            eventGridData.DisplayName,
                            ReportingHelper.GetDeviceNetworkAddress(device)
                        });

                    // A device-specific alarm setting overrides the condition's default. When
                    // there is no mapping, or the mapping has no setting, DefaultAlarmSetting is
                    // reported instead.
                    if (deviceEventMapping?.AlarmSetting != null)
                    {
                        GetAlarmSetting(deviceEventMapping.AlarmSetting, isBlinkHotspotsEnabled, row);
                    }
                    else
                    {
                        GetAlarmSetting(eventStateCondition.DefaultAlarmSetting, isBlinkHotspotsEnabled, row);
                    }

                    add(row);
                }
            }
        }

        /// <summary>
        /// Appends the remaining 39 cells. This method writes four of them, then the helpers add 7,
        /// 2, 8, 9, 7 and 2 cells in turn, and reordering these calls shifts every later value
        /// under the wrong header.
        /// </summary>
        private static void GetAlarmSetting(
            IAlarmSettingItem alarmSetting,
            bool isBlinkHotspotsEnabled,
            List<string> row)
        {
            // Only red, green and blue are written, so the alpha byte is dropped; e.g. a stored
            // value whose bytes are alpha 255, red 0, green 255, blue 0 becomes "0,255,0".
            var color = Color.FromArgb(alarmSetting.ColorArgb);

            // The blink-hotspot cell is true only when event-based state display is on system-wide
            // and this alarm also blinks hotspots.
            row.AddRange(
                new[]
                    {
                        ReportingHelper.ToString(alarmSetting.Priority),
                        alarmSetting.Title,
                        string.Format("{0},{1},{2}", color.R, color.G, color.B),
                        ReportingHelper.ToString(isBlinkHotspotsEnabled && alarmSetting.BlinkHotspots),
                    });
            AddAlarmImagePanesAndCameras(alarmSetting, row);
            AddProtectAndDeviateOptions(alarmSetting, row);
            AddOptionsNotifications(alarmSetting, row);
            AddOptionsWorkflow(alarmSetting, row);
            AddOptionsAnalogMonitorGroup(alarmSetting, row);
            GetAlarmDeviatingDurations(alarmSetting, row);
        }
        
        /// <summary>
        /// Appends the pre- and post-alarm duration cells. They are filled only when the setting
        /// overrides durations and at least one recording camera uses SecondRecordingAlarm dual
        /// recording. Otherwise both cells are empty strings, still appended so the row keeps its
        /// length.
        /// </summary>
        private static void GetAlarmDeviatingDurations(IAlarmSettingItem alarmSetting, List<string> row)
        {
            var showAlarmDeviatingDurations = false;
            if (alarmSetting.OverrideDurationSettings)
            {
                // Stops at the first qualifying camera; items that do not record, or whose Camera
                // is null, never qualify.
                foreach (AlarmCameraItem alarmCamera in alarmSetting.AlarmCameraSettings)
                {
                    if (alarmCamera.Recording && alarmCamera.Camera != null && alarmCamera.Camera.EnabledDualRecording == Cctv.DeviceApi.DualRecordingEnum.SecondRecordingAlarm)
                    {
                        showAlarmDeviatingDurations = true;
                        break;
                    }
                }
            }

            row.AddRange(
                new[]
                    {
                        showAlarmDeviatingDurations ? ReportingHelper.ToString(alarmSetting.PrealarmDuration) : string.Empty,
                        showAlarmDeviatingDurations ? ReportingHelper.ToString(alarmSetting.PostalarmDuration) : string.Empty,
                    });
        }

        private static void AddAlarmImagePanesAndCameras(IAlarmSettingItem alarmSetting, ICollection<string> row)
        {
            const int alarmCameoCount = 5;
            // Cameo slots 0 to 4 fill the five image-pane columns; an empty slot gives an empty
            // cell so later columns stay aligned.
            for (int i = 0; i < alarmCameoCount; i++)
            {
                var alarmCameo = alarmSetting.GetAlarmCameo(i);
                row.Add(alarmCameo != null ? alarmCameo.ToString() : string.Empty);
            }

            row.Add(alarmSetting.MediaResource != null ? alarmSetting.MediaResource.DisplayName : string.Empty);

            // Joins the names of cameras set to record with ", " and skips items whose Camera is
            // null; cameras A and B give "A, B", and none gives an empty cell.
            var sb = new StringBuilder();
            foreach (var alarmCameraItem in alarmSetting.AlarmCameraSettings.Where(x => x.Recording))
            {
                if (alarmCameraItem.Camera != null)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(", ");
                    }

                    sb.Append(alarmCameraItem.Camera.DisplayName);
                }
            }

            row.Add(sb.ToString());
        }

        /// <summary>
        /// Appends two cells: the names of cameras with protected recording, and the
        /// OverrideDurationSettings flag, which fills the deviating-duration-settings column.
        /// </summary>
        private static void AddProtectAndDeviateOptions(IAlarmSettingItem alarmSetting, ICollection<string> row)
        {
            var protectRecording = string.Join(", ",
                                               alarmSetting.AlarmCameraSettings.Where(x => x.Camera != null && x.ProtectRecording)
                                                           .Select(x => x.Camera.DisplayName));
            row.Add(protectRecording);
            row.Add(ReportingHelper.ToString(alarmSetting.OverrideDurationSettings));
        }

        /// <summary>
        /// Appends eight cells; with no notification settings, every flag is false and every text
        /// is empty. Server name and recipients appear only when e-mail is on, while the
        /// notification text appears either way.
        /// </summary>
        private static void AddOptionsNotifications(IAlarmSettingItem alarmSetting, List<string> row)
        {
            var alarmNotificationSetting = alarmSetting.AlarmNotificationSettings;
            row.AddRange(
                        new[]
                        {
                            ReportingHelper.ToString(alarmNotificationSetting != null && alarmNotificationSetting.Email),
                            ReportingHelper.ToString(alarmNotificationSetting != null && alarmNotificationSetting.SmtpServer != null && alarmNotificationSetting.Email
                                ? alarmNotificationSetting.SmtpServer.DisplayName
                                : string.Empty),
                            ReportingHelper.ToString(alarmNotificationSetting != null && alarmNotificationSetting.Email
                                ? alarmNotificationSetting.EmailRecipients
                                : string.Empty),
                            ReportingHelper.ToString(alarmNotificationSetting != null
                                ? alarmNotificationSetting.NotificationText
                                : string.Empty),
                            ReportingHelper.ToString(alarmNotificationSetting != null && alarmNotificationSetting.Date),
                            ReportingHelper.ToString(alarmNotificationSetting != null && alarmNotificationSetting.Priority),
                            ReportingHelper.ToString(alarmNotificationSetting != null && alarmNotificationSetting.AlarmTitle),
                            ReportingHelper.ToString(alarmNotificationSetting != null && alarmNotificationSetting.Device),
                        });
        }

        /// <summary>
        /// Appends nine cells. By position, FollowState fills the auto-clear-event column and the
        /// workflow document's name fills the show-action-plan column; a missing document or accept
        /// script gives an empty cell.
        /// </summary>
        private static void AddOptionsWorkflow(IAlarmSettingItem alarmSetting, List<string> row)
        {
            var doc = alarmSetting.WorkflowDocument;
            row.AddRange(
                        new[]
                        {
                            ReportingHelper.ToString(alarmSetting.IsRecordOnly),
                            ReportingHelper.ToString(alarmSetting.AutoClear),
                            ReportingHelper.ToString(alarmSetting.FollowState),
                            ReportingHelper.ToString(alarmSetting.DenyClearingWhileStateLasts),
                            ReportingHelper.ToString(alarmSetting.AggregateEventsIntoExistingAlarm),
                            ReportingHelper.ToString(doc != null ? doc.DisplayName : string.Empty),
                            ReportingHelper.ToString(alarmSetting.AllowComment),
                            ReportingHelper.ToString(alarmSetting.ForceWorkflow),
                            ReportingHelper.ToString(alarmSetting.ScriptOnAccept == null
                                                 ? string.Empty
                                                 : alarmSetting.ScriptOnAccept.DisplayName)
                        });
        }

        /// <summary>
        /// Appends the monitor group summary and six OSD flags. For each AMG row, it lists the
        /// camera numbers of its monitors across all columns, skipping empty monitors, monitors
        /// without a camera and Allegiant cameras. Group G1 with cameras 3 and 7 and group G2 with
        /// none give "G1 (3, 7),G2 ()", and a null AmgRows gives an empty cell.
        /// </summary>
        private static void AddOptionsAnalogMonitorGroup(IAlarmSettingItem alarmSetting, List<string> row)
        {
            var sb = new StringBuilder();
            if (alarmSetting.AmgRows != null)
            {
                foreach (var amgRow in alarmSetting.AmgRows)
                {
                    var monitorsStringBuilder = new StringBuilder();
                    for (int i = 0; i < amgRow.Amg.ColumnCount; i++)
                    {
                        var monitor = amgRow.GetMonitorAtColumn(i);
                        if (monitor != null && AmgRowHasValidCamera(monitor))
                        {
                            if (monitorsStringBuilder.Length > 0)
                            {
                                monitorsStringBuilder.Append(", ");
                            }

                            monitorsStringBuilder.Append(ReportingHelper.ToString(monitor.Camera.Number));
                        }
                    }

                    if (sb.Length > 0)
                    {
                        sb.Append(AnalogMonitorGroupListSeparator);
                    }

                    sb.Append(string.Format(AnalogMonitorGroupListFormat, amgRow.Amg.DisplayName, monitorsStringBuilder));
                }
            }

            row.AddRange(
                        new[]
                        {
                            ReportingHelper.ToString(sb.ToString()),
                            ReportingHelper.ToString(alarmSetting.AlarmTitleAsOsd),
                            ReportingHelper.ToString(alarmSetting.AlarmTimeAsOsd),
                            ReportingHelper.ToString(alarmSetting.AlarmDateAsOsd),
                            ReportingHelper.ToString(alarmSetting.AlarmCameraNameAsOsd),
                            ReportingHelper.ToString(alarmSetting.AlarmCameraNrAsOsd),
                            ReportingHelper.ToString(alarmSetting.OsdOnlyOnFirstMonitor)
                        });
        }

        /// <summary>
        /// True only for a non-null monitor whose camera is set and is not an Allegiant camera.
        /// </summary>
        private static bool AmgRowHasValidCamera(AnalogMonitorDataObject monitor)
        {
            return monitor?.Camera != null && !(monitor.Camera is AllegiantCameraDataObject);
        }

        /// <summary>
        /// Uses the first SystemSettingsDataObject; blink hotspots count as enabled only in
        /// event-based advanced state display mode.
        /// </summary>
        private static bool IsBlinkHotspotsOnMapEnabled(IObjectBroker broker)
        {
            var systemSetting = broker[typeof(SystemSettingsDataObject)].GetFirst<SystemSettingsDataObject>();
            return systemSetting.AdvancedStateDisplayMode == AdvancedStateDisplayMode.EventBasedDisplay;
        }
    }
}
