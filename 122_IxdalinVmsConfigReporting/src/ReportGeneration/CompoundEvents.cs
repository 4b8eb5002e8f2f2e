/*
 * Builds the compound events report with one row per compound event: its name, then a state cell
 * and a device cell for each condition, with the event's AND/OR operator between conditions.
 * Generate first scans every event to find the largest condition count and sizes the header list
 * to it. Rows of events with fewer conditions are therefore shorter than the header.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using Ixdalin.Vms.Config.Reporting.Resources;
using ObjectRepository.Packages.EventsAndAlarms;

namespace Ixdalin.Vms.Config.Reporting.ReportGeneration
{
    internal class CompoundEvents : IReportGenerator
    {
        private const char EventConditionDisplayNameSeparator = '\\';
        private const string StateNameAndValueSeparator = @" : ";
        private const string DevicesConditionStringSeparator = @" ";

        public ReportData Generate(ReportParameters parameters)
        {
            int maxConditionsNumber = 0;
            var rows = new List<IEnumerable<string>>();

            foreach (CompoundEventDataObject compoundEvent in parameters.CurrentBroker[typeof(CompoundEventDataObject)])
            {
                if (compoundEvent.EventConditionItems.Count > maxConditionsNumber)
                {
                    maxConditionsNumber = compoundEvent.EventConditionItems.Count;
                }

                GenerateConditionsRow(compoundEvent, rows.Add);
            }

            var colNames = new List<string>
            {
                Resource.ColNameCompoundEventDisplayName,
            };

            // Every condition index adds three headers except the first, which has no operator;
            // two conditions give Name, State, Condition, Operator, State, Condition.
            for (int i = 0; i < maxConditionsNumber; i++)
            {
                GenerateConditionsColumns(i, colNames.Add);
            }

            return new ReportData(Resource.CompoundEventsDialogTitle, rows, colNames);
        }

        private static void GenerateConditionsColumns(int conditionIndex, Action<string> add)
        {
            if (conditionIndex > 0)
            {
                add(Resource.ColNameCompoundEventBooleanOperator);
            }

            add(Resource.ColNameCompoundEventStateName);
            add(Resource.ColNameCompoundEventCondition);
        }

        private static void GenerateConditionsRow(CompoundEventDataObject compoundEvent, Action<IEnumerable<string>> add)
        {
            var eventData = new List<string> { compoundEvent.DisplayName };

            foreach (var ecItem in compoundEvent.EventConditionItems)
            {
                // True from the second condition on, because the first condition leaves three
                // cells, so an operator is placed only between conditions.
                if (eventData.Count > 1)
                {
                    eventData.Add(
                        compoundEvent.Gating == Gating.AND ? Resource.BooleanOperationAnd : Resource.BooleanOperationOr);
                }

                // The display name must split on backslashes into at least five parts, and parts
                // 2, 3 and 4 are joined with " : "; e.g. "a\b\c\d\e" gives "c : d : e". Fewer
                // parts throw and abort the whole report.
                var splitData = ecItem.DisplayName.Split(
                    new[] { EventConditionDisplayNameSeparator },
                    StringSplitOptions.None);
                if (splitData.Length < 5)
                {
                    throw new InvalidOperationException(
                        "Could not obtain localized state name and value because EventConditionItem contains less than 5 subitems.");
                }

                eventData.Add(
                    string.Join(
                        StateNameAndValueSeparator,
                        splitData[2],    // localized state name
                        splitData[3],    // state value
                        splitData[4]));  // localized state value

                var sb = new StringBuilder();
                // Device names are joined with the localized AND or OR word from this item's own
                // gating, not the compound event's, padded with spaces.
                foreach (var device in ecItem.Devices)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(DevicesConditionStringSeparator);
                        sb.Append(
                            (ecItem.Gating == Gating.AND) ? Resource.BooleanOperationAnd : Resource.BooleanOperationOr);
                        sb.Append(DevicesConditionStringSeparator);
                    }

                    sb.Append(device.DisplayName);
                }

                eventData.Add(sb.ToString());
            }

            add(eventData);
        }
    }
}
