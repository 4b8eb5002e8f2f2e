using System;

namespace Ixdalin.Vms.Server.AnalogMonitorGroup
{
    /// <summary>
    /// A single alarm row holds the node of the underlying monitor or an empty node.
    /// </summary>

    public class AmgAlarmRow 
    {
        /// <summary>
        /// Indexed by zero-based column; a null entry means that column is not used by the alarm.
        /// </summary>
        private readonly AmgAlarmNode[] AlarmNodes;

        // Priority = priority of alarm. Used to sort the alarmqueue to show the highest (not time) prio top.
        public readonly int Priority;

        public readonly Guid AlarmId;

        /// <summary>
        /// The title that must be shown as an OSD in the monitor for at least as long as the alarm remains
        /// in the queue for its row. 
        /// MUST NOT be null for an AmgAlarmRow that defines any AmgAlarmNode rows.
        /// MUST be null for an empty AmgAlarmNode.
        /// </summary>
        public readonly string AlarmTitle;

        /// <summary>
        /// The point in (monotonous) time that the alarm was triggered; this is a global attribute of the alarm,
        /// all monitors that display one alarm do show the time at which the alarm occurred.
        /// </summary>
        public readonly DateTime UtcTime;

        public AmgAlarmRow(Guid alarmId,
                            string alarmTitle,
                            int prio,
                            DateTime utc,
                            int cols,
                            bool showOsdAlarmTitle,
                            bool showOsdAlarmTime,
                            bool showAlarmDateAsOsd,
                            bool showAlarmCameraNameAsOsd,
                            bool showAlarmCameraNrAsOsdbool,
                            bool showOsdAlarmInfoOnlyOnFirstMonitor)
        {
            Priority = prio;
            AlarmId = alarmId;
            AlarmTitle = alarmTitle;
            UtcTime = utc;
            AlarmNodes = new AmgAlarmNode[cols];

            ShowOsdAlarmTitle = showOsdAlarmTitle;
            ShowOsdAlarmTime = showOsdAlarmTime;
            ShowOsdAlarmDate = showAlarmDateAsOsd;
            ShowOsdAlarmCameraName = showAlarmCameraNameAsOsd;
            ShowOsdAlarmCameraNr = showAlarmCameraNrAsOsdbool;
            ShowOsdAlarmInfoOnlyOnFirstMonitor = showOsdAlarmInfoOnlyOnFirstMonitor;
        }

        public int ColCount => AlarmNodes.Length;


        public void SetNode(AmgAlarmNode item, int col)
        {
            // Only the upper bound is checked; a negative column fails with the array's own
            // exception instead of this one.
            if (col >= AlarmNodes.Length)
            {
                throw new System.ApplicationException("invalid col");
            }
            AlarmNodes[col] = item;
        }

        public AmgAlarmNode GetNode(int col)
        {
            // Out-of-range columns read as "no node" rather than throwing, unlike SetNode.
            if (col >= AlarmNodes.Length)
            {
                return null;
            }
            return AlarmNodes[col];
        }

        private readonly bool ShowOsdAlarmTitle;
        private readonly bool ShowOsdAlarmTime;
        private readonly bool ShowOsdAlarmDate;
        private readonly bool ShowOsdAlarmCameraName;
        private readonly bool ShowOsdAlarmCameraNr;
        private readonly bool ShowOsdAlarmInfoOnlyOnFirstMonitor; // If true, alarm info only shown on first monitor the alarm applies to.

        /// <summary>
        /// True only when col holds the alarm's leftmost non-null node. Example: nodes [null, A, B]
        /// give true for col 1 and false for cols 0 and 2.
        /// </summary>
        public bool IsFirstMonitor(int col)
        {
            if (col >= AlarmNodes.Length)
            {
                return false;
            }

            for (int i = 0; i <= col; i++)
            {
                if ((AlarmNodes[i] != null) && (i < col))
                {
                    // alarm has already been owned by other monitor.
                    return false;
                }

                if ((AlarmNodes[i] != null) && (i == col))
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Returns null when no text is to be shown. The text is assembled as time, date, camera
        /// name, camera number and then the title, each shown part followed by a space.
        /// </summary>
        public string GetAlarmOsdText(int col)
        {
            if (!ShowOsdAlarmTitle)
            {
                return null;
            }

            if (ShowOsdAlarmInfoOnlyOnFirstMonitor == true && IsFirstMonitor(col) == false)
            {
                return null;
            }

            string displayedOsdText = "";

            if (ShowOsdAlarmTime)
            {
                // Converted to server local time, so the text depends on the server's time zone
                // and culture.
                displayedOsdText += UtcTime.ToLocalTime().ToShortTimeString() + " ";
            }

            if (ShowOsdAlarmDate)
            {
                displayedOsdText += UtcTime.ToLocalTime().ToShortDateString() + " ";
            }

            // Assumes col is in range and has a node; the camera name and number are left out when
            // AlarmCam is null.
            AmgCameraData cam = AlarmNodes[col].AlarmCam;
            if (ShowOsdAlarmCameraName && (cam != null))
            {
                displayedOsdText += cam.DisplayName + " ";
            }

            if (ShowOsdAlarmCameraNr && (cam != null))
            {
                displayedOsdText += cam.LogicalCameraNumber.ToString() + " ";
            }
            displayedOsdText = displayedOsdText + AlarmTitle;
            return displayedOsdText;
        }
    }
}
