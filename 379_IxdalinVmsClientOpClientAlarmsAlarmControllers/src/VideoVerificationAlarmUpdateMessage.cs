using System;
using System.Collections.Generic;
using Ixdalin.Utilities;

namespace Ixdalin.Vms.Client.OpClient.Alarms.AlarmControllers
{
    /// <summary>
    /// Why a video verification alarm left the verification.
    /// </summary>
    public enum VideoVerificationAlarmRemoveReason
    {
        AccessGranted,
        AccessDenied,
        VerificationTimeout,
    }

    /// <summary>
    /// The verification state of one alarm: the time left, or, once removed, the reason.
    /// </summary>
    public class VideoVerificationAlarmUpdateEntry
    {
        public InstanceId AlarmId { get; set; }

        public bool IsRemoved { get; set; }

        public VideoVerificationAlarmRemoveReason RemoveReason { get; set; }

        public TimeSpan RemainingTime { get; set; }
    }

    /// <summary>
    /// Published on the client's mediator when the verification state of video verification alarms changes.
    /// </summary>
    public class VideoVerificationAlarmUpdateMessage
    {
        public VideoVerificationAlarmUpdateMessage(IEnumerable<VideoVerificationAlarmUpdateEntry> entries)
        {
            Entries = entries;
        }

        public IEnumerable<VideoVerificationAlarmUpdateEntry> Entries { get; private set; }
    }
}
