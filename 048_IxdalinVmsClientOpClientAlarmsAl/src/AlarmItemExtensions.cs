using System.Collections.Generic;
using System.Linq;

using Ixdalin.Vms.Client.OpClient.Alarms.AlarmControllers;
using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;
using Ixdalin.Vms.Shared.AdditionalData;
using Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService;

namespace Ixdalin.Vms.Client.OpClient.Alarms.AlarmList.Impl
{
    /// <summary>
    /// Extension for <see cref="IAlarmItem"/>
    /// </summary>
    public static class AlarmItemExtensions
    {
        /// <summary>
        /// Returns the additional data of an alarm as a string representation.
        /// </summary>
        /// <param name="alarm">
        /// The alarm item.
        /// </param>
        /// <param name="attributeInfoProvider">
        /// The attribute info provider.
        /// </param>
        /// <returns>
        /// The additional data of an alarm as a string representation; <c>string.Empty</c> if empty.
        /// </returns>
        public static string GetAdditionalDataString(this IAlarmItem alarm, AttributeInfoProvider attributeInfoProvider)
        {
            var additionalData = alarm.GetAdditionalData();
            // Hidden entries never appear, so an alarm whose entries are all hidden yields an
            // empty string rather than an empty join.
            if (additionalData == null || additionalData.Length == 0 || additionalData.All(entry => entry.IsHidden))
            {
                return string.Empty;
            }

            // Entries are ordered by the attribute's ordinal number; SortedList.Add throws
            // ArgumentException if two entries resolve to the same key.
            var sortedList = new SortedList<int, string>();
            // Entries without attribute info get keys counting up from here, so they sort after
            // known attributes in arrival order and the last one lands exactly on int.MaxValue.
            // Example: with 3 entries the keys are MaxValue-3, -2, -1.
            var lastIndex = int.MaxValue - additionalData.Length;
            foreach (var entry in additionalData)
            {
                if (entry.IsHidden)
                {
                    continue;
                }

                var info = attributeInfoProvider.GetAttributeInfo(entry.AttributeId);
                if (info != null)
                {
                    sortedList.Add(info.OrdinalNumber, entry.Data);
                }
                else
                {
                    sortedList.Add(lastIndex, entry.Data);
                    // Incremented only for entries without info, so the counter stays below
                    // int.MaxValue and cannot overflow.
                    lastIndex++;
                }
            }

            // Example: ordinals 2 and 1 with data "B" and "A" give "A, B".
            return string.Join(", ", sortedList.Values);
        }

        /// <summary>
        /// Returns the additional data of an alarm as a string representation.
        /// </summary>
        /// <returns>
        /// The additional data of an alarm as a string representation; <c>string.Empty</c> if empty.
        /// </returns>
        public static string GetAdditionalDataString(this IAlarmItem alarm)
        {
            // Uses the shared AttributeInfoProvider.Instance for the ordinal lookup.
            return alarm.GetAdditionalDataString(AttributeInfoProvider.Instance);
        }

        /// <summary>
        /// Returns the local translated display name of an alarm state.
        /// </summary>
        /// <returns>
        /// The local translated display name.
        /// </returns>
        public static string GetAlarmStateDisplayName(this IAlarmItem alarm)
        {
            switch (alarm.State)
            {
                case AlarmState.Accepted:
                    return Resource.AlarmStateAccepted;

                case AlarmState.Active:
                    return Resource.AlarmStateActive;

                case AlarmState.Cleared:
                    return Resource.AlarmStateCleared;

                case AlarmState.Workflow:
                    return Resource.AlarmStateWorkflow;

                default:
                    // States without a resource fall back to the enum name, which is not
                    // localized.
                    return alarm.State.ToString();
            }
        }

        /// <summary>
        /// Returns the local translated string of video verification state.
        /// Returns <see cref="VideoVerificationAlarmUpdateEntry.RemainingTime"/> if not removed.
        /// </summary>
        /// <returns>
        /// The local translated string.
        /// </returns>
        public static string GetVideoVerificationStateString(this VideoVerificationAlarmUpdateEntry updateEntry)
        {
            if (updateEntry.IsRemoved)
            {
                switch (updateEntry.RemoveReason)
                {
                    case VideoVerificationAlarmRemoveReason.AccessGranted:
                        return Resource.VideoVerificationStateAccessGranted;

                    case VideoVerificationAlarmRemoveReason.AccessDenied:
                        return Resource.VideoVerificationStateAccessDenied;

                    case VideoVerificationAlarmRemoveReason.VerificationTimeout:
                        return Resource.VideoVerificationStateTimeout;

                    default:
                        // Unrecognised remove reasons yield null, not an empty string, so callers
                        // must handle null.
                        return null;
                }
            }

            // The cast truncates toward zero, so 4.9 seconds displays as 4.
            return string.Format(Resource.VideoVerificationRemainingSeconds, (int) updateEntry.RemainingTime.TotalSeconds);
        }
    }
}
