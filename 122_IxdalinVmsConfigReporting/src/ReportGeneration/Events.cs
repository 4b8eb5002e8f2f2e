/*
 * Builds the events report, with one row per event item of each event tree node. A row lists the
 * state, condition, device, schedules, script, debounce settings, text data recording cameras and
 * event-state-on-map settings. Generate creates the data provider and accessors in instance fields
 * and reads once whether event state on map is activated. GenerateEventRows and GetColorOnMap
 * depend on those fields, so they only work after Generate has set them. Nodes are collected first
 * so progress can be reported against their count, and cancellation is checked before each node.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using Ixdalin.Vms.Config.Reporting.Comparers;
using Ixdalin.Vms.Config.Reporting.Resources;
using Ixdalin.Vms.Core.EventTree;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.EventsAlarms.DataAccessor;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.EventsAlarms.EventsModel;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Vms.Events;

namespace Ixdalin.Vms.Config.Reporting.ReportGeneration
{
    internal sealed class Events : IReportGenerator
    {
        #region ------------ Constants

        /// <summary>
        /// Priority followed by its priority set name in parentheses, e.g. "3 (SetA)".
        /// </summary>
        private const string EventStatePriorityFormat = "{0} ({1})";

        /// <summary>
        /// Plain component triple used when a color has no known name, e.g. "255,128,0".
        /// </summary>
        private const string ColorFormat = "{0},{1},{2}";

        /// <summary>
        /// Known color name followed by its components, e.g. "Orange (255,165,0)".
        /// </summary>
        private const string NamedColorFormat = "{0} ({1},{2},{3})";

        #endregion

        #region ------------ Variables

        /// <summary>
        /// Fifteen headers, in the order GenerateEventRows fills each row array.
        /// </summary>
        private static readonly string[] ColNames =
        {
            Resource.ColNamesEventsPath,
            Resource.ColNamesEventsState,
            Resource.ColNamesEventsCondition,
            Resource.ColNamesEventsDevice,
            Resource.ColNamesEventsAlarmSchedule,
            Resource.ColNamesEventsLogSchedule,
            Resource.ColNamesEventsScript,
            Resource.ColNamesEventsReferencedScriptlet,
            Resource.ColNamesEventsDebounceTime,
            Resource.ColNamesEventsEventStatePriority,
            Resource.ColNamesEventsTextDataRecording,
            Resource.ColNamesEventsEnableColorMap,
            Resource.ColNamesEventsDisplayPriorityMap,
            Resource.ColNamesEventsBackgroundColorMap,
            Resource.ColNamesEventsBlinking,
        };

        /// <summary>
        /// Keyed by column header: only the debounce time and display priority columns are given a
        /// comparer.
        /// </summary>
        private static readonly IDictionary<string, IComparer> ColumnSorters = new Dictionary<string, IComparer>
        {
            [Resource.ColNamesEventsDebounceTime] = NumericStringComparer.Instance,
            [Resource.ColNamesEventsDisplayPriorityMap] = NumericStringComparer.Instance
        };

        /// <summary>
        /// This field and the two accessors below are replaced on each Generate call and shared by
        /// every node of that call.
        /// </summary>
        private EventDataObjectProvider eventDataProvider;

        private EventDataAccessor dataAccessor;

        private DebounceDataAccessor debounceDataAccessor;

        /// <summary>
        /// When false, no on-map data is fetched, the enable column shows false and the other
        /// on-map columns stay empty.
        /// </summary>
        private bool eventStateOnMapActivated;

        /// <summary>
        /// Lookup from ARGB value to a non-system known color. It is built on first use and kept
        /// for later calls on this instance.
        /// </summary>
        private Dictionary<int, Color> knownColors;

        #endregion

        #region ------------ IReportGenerator interface

        public ReportData Generate(ReportParameters parameters)
        {
            var reportProgressNotifier = parameters.ReportProgressNotifier;

            // The current broker is cast to the concrete ObjectBroker type. Any other broker
            // implementation throws InvalidCastException here.
            this.eventDataProvider = new EventDataObjectProvider((ObjectRepository.ObjectBroker)parameters.CurrentBroker, new EventDataObjectFilter(parameters.CurrentBroker));
            this.dataAccessor = new EventDataAccessor(this.eventDataProvider, this.eventDataProvider);
            this.debounceDataAccessor = new DebounceDataAccessor(this.eventDataProvider);

            this.eventStateOnMapActivated = this.eventDataProvider.IsEventStateOnMapActivated();

            var rows = new List<IEnumerable<string>>();

            var eventTreeNodes = new List<EventTreeNodesItem>();
            // All nodes are gathered up front so the total is known before progress reporting
            // starts.
            EventingHelper.RetrieveEventTreeNodes(parameters.CurrentBroker, parameters.EventManager, eventTreeNodes.Add);
            reportProgressNotifier.SetTotalItemsCount(eventTreeNodes.Count);

            int processedItemsCount = 0;
            foreach (var eventTreeNodesItem in eventTreeNodes)
            {
                // A cancel stops the report between nodes with OperationCanceledException instead
                // of returning partial rows.
                reportProgressNotifier.CancellationToken.ThrowIfCancellationRequested();
                // Reports the number of nodes finished before this one: 0 for the first node and
                // n-1 for the last.
                reportProgressNotifier.ReportProgress(processedItemsCount++);

                GenerateEventRows(eventTreeNodesItem.EventNode, eventTreeNodesItem.EventPath, eventTreeNodesItem.StateConditionString, rows.Add);
            }

            return new ReportData(Resource.EventsDialogTitle, rows, ColNames, ColumnSorters);
        }

        /// <summary>
        /// Adds one row through add for each event item of the node. The debounce model and on-map
        /// data are fetched once per node and shared by all its items.
        /// </summary>
        private void GenerateEventRows(EventNode eventNode, string eventPath, string stateConditionString, Action<IEnumerable<string>> add)
        {
            var eventsData = this.dataAccessor.GetEventGridModel(eventNode.EventTypeDO, eventNode.DisplayName, stateConditionString);
            var debounceData = this.debounceDataAccessor.GetDebounceModel(eventNode.EventTypeDO, eventNode.DisplayName);

            EventStateOnMapDataModel onMapData = null;
            if (this.eventStateOnMapActivated)
            {
                onMapData = this.dataAccessor.RetrieveEventStateOnMapDataModel(eventNode.EventTypeDO, eventNode.DisplayName, stateConditionString);
            }

            var onMapEnabled = onMapData != null && onMapData.Enabled;

            foreach (var eventItem in eventsData.GetEventItems())
            {
                // These defaults (0 and empty) stay in place when the node has no debounce model.
                var debounceTime = 0;
                var preferredStatePriority = string.Empty;
                if (debounceData != null)
                {
                    // An entry matching both this item's device and the node's event type
                    // overrides the node-wide debounce time and priority set.
                    var specialDevice = debounceData.GetSpecialDevices()
                                                    .FirstOrDefault(d => (d.DeviceId.Equals(eventItem.DeviceId) &&
                                                                          d.EventTypeDo.Equals(eventNode.EventTypeDO)));

                    if (specialDevice != null)
                    {
                        debounceTime = specialDevice.DebounceTime;
                        preferredStatePriority = GetStatePriority(specialDevice.PrioritySet, eventItem.StateConditionId);
                    }
                    else
                    {
                        debounceTime = debounceData.DebounceData.DebounceTime;
                        preferredStatePriority = GetStatePriority(debounceData.GetSelectedPrioritySet(), eventItem.StateConditionId);
                    }
                }

                // The additional data for this device and state condition feeds only the text data
                // recording column.
                var additionalDataModel = this.dataAccessor.GetAdditionalDataModel(eventItem.DeviceId, eventItem.StateConditionId, false);

                // Debounce time is shown only for device types that allow it, and the priority
                // only for state value nodes of such types. On-map priority, color and blinking
                // are filled only when the node's on-map setting is enabled.
                add(new string[]
                {
                    eventPath,
                    eventItem.StateConditionName,
                    eventItem.EventDataCondition?.DisplayName ?? string.Empty,
                    eventItem.DisplayName,
                    eventItem.AlarmSchedule.DisplayName,
                    eventItem.LogSchedule.DisplayName,
                    eventItem.Script.DisplayName,
                    eventItem.ScriptSchedule.DisplayName,
                    IsDebounceEventDataVisible(eventNode) ? ReportingHelper.ToString(debounceTime) : string.Empty,
                    (IsDebounceEventDataVisible(eventNode) && eventNode is StateValueNode) ? preferredStatePriority : string.Empty,
                    GetTextDataRecordingCameras(additionalDataModel),
                    ReportingHelper.ToString(onMapEnabled),
                    onMapEnabled ? ReportingHelper.ToString(onMapData.Priority) : string.Empty,
                    onMapEnabled ? GetColorOnMap(onMapData) : string.Empty,
                    onMapEnabled ? ReportingHelper.ToString(onMapData.Blinking): string.Empty
                });
            }
        }

        /// <summary>
        /// Several known colors share an ARGB value, so colors are grouped by value and the first
        /// in KnownColor enumeration order names each group. System colors are excluded. On a miss,
        /// name is empty and false is returned.
        /// </summary>
        private bool TryGetNameForKnownColors(int argb, out string name)
        {
            if (this.knownColors == null)
            {
                this.knownColors = Enum.GetValues(typeof(KnownColor))
                                       .Cast<KnownColor>()
                                       .Select(c => Color.FromKnownColor(c))
                                       .Where(c => !c.IsSystemColor)
                                       .GroupBy(c => c.ToArgb(), grp => grp)
                                       .ToDictionary(grp => grp.Key, grp => grp.First());
            }

            if (this.knownColors.TryGetValue(argb, out var color))
            {
                name = string.Format(NamedColorFormat, color.Name, color.R, color.G, color.B);
                return true;
            }

            name = string.Empty;
            return false;
        }

        /// <summary>
        /// Tries the known color name first, then falls back to plain components. A null model, an
        /// empty color or an inactive on-map feature gives an empty string.
        /// </summary>
        private string GetColorOnMap(EventStateOnMapDataModel model)
        {
            if (model != null && this.eventStateOnMapActivated)
            {
                if (this.TryGetNameForKnownColors(model.ColorArgb, out var name))
                {
                    return name;
                }

                // Reached only when the ARGB value matches no known color. An empty color gives an
                // empty cell rather than "0,0,0".
                Color color = model.Color;
                if (color.IsEmpty)
                {
                    return string.Empty;
                }

                return string.Format(ColorFormat, color.R, color.G, color.B);
            }

            return string.Empty;
        }

        /// <summary>
        /// Takes the first entry in the set for the state condition and formats it with the set's
        /// name. A null set or no matching entry gives an empty string.
        /// </summary>
        private static string GetStatePriority(EventTypePrioritySet currentPrioritySet, Guid stateConditionId)
        {
            if (currentPrioritySet != null)
            {
                var priority = currentPrioritySet.GetPriorities()
                    .FirstOrDefault(p => p.StateConditionId == stateConditionId);
                if (priority != null)
                {
                    return string.Format(EventStatePriorityFormat, priority.Priority, currentPrioritySet.Name);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns a string with the name of the cameras for which 'Attach text data recording' is activated ('True').
        /// </summary>
        /// <param name="additionalDataModel"> Instance object from EventData for the selected pair of device and state condition.</param>
        private static string GetTextDataRecordingCameras(AdditionalDataModel additionalDataModel)
        {
            // Names are joined with ", " in the order the data items are returned. A null model or
            // no flagged camera gives an empty string.
            StringBuilder camerasAttached = new StringBuilder();
            if (additionalDataModel != null)
            {
                foreach (var item in additionalDataModel.GetDataItems())
                {
                    if (item.AdditionalDataRecording)
                    {
                        if (camerasAttached.Length > 0)
                        {
                            camerasAttached.Append(", ");
                        }

                        camerasAttached.Append(item.CameraName);
                    }
                }
            }

            return camerasAttached.ToString();
        }

        /// <summary>
        /// Hides debounce data for events whose device data object type is a user group base,
        /// system event device or compound device. A type name that Type.GetType cannot resolve
        /// yields null, which matches none of the three, so those columns stay visible.
        /// </summary>
        private static bool IsDebounceEventDataVisible(EventNode eventNode)
        {
            var deviceType = Type.GetType(eventNode.EventTypeDO.DeviceDataObject);
            return (deviceType != typeof(UserGroupBaseDataObject)) &&
                   (deviceType != typeof(SystemEventDeviceDataObject)) &&
                   (deviceType != typeof(CompoundDeviceDataObject));
        }

        #endregion
    }
}
