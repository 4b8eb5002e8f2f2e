/*
 * Keeps the sorted alarm queue for one analog monitor group and maps its display rows to queued
 * alarms. Alarms enter through AddRow and leave through RemoveRow, and each accepted change
 * re-sorts the queue with an AmgAlarmRowComparer built from the FIFO/LIFO mode. Every display row
 * but the last shows the alarm at the same index. The last row is a scroll slot whose alarm index
 * is TopVisible, which the next and previous buttons move and RemoveRow clamps. GetNode and
 * GetAlarmOsdText read through this mapping.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Vms.Core;
using log4net;
using Ixdalin.Vms.Shared.Infrastructure.Services;

namespace Ixdalin.Vms.Server.AnalogMonitorGroup
{
    class AmgAlarmList
    {
        /// <summary>
        /// Index into AllAlarms shown in the last display row. It stays between RowCount - 1 and
        /// AllAlarms.Count - 1 while alarms are stacked, and RemoveRow sets it back to RowCount - 1
        /// once the queue fits in RowCount rows.
        /// </summary>
        private int TopVisible;
        int RowCount;
        AmgAlarmRowComparer rc;
        private ILog logger;


        readonly IDisplayNameProviderService displayNameProvider;

        /// <summary>
        /// Maps a display row to an index in AllAlarms. With RowCount = 3 and TopVisible = 4, rows
        /// 0 and 1 map to 0 and 1, and row 2 or any higher row maps to 4.
        /// </summary>
        int CalcScrolledRow(int row)
        {
            if (row < (RowCount - 1)) // Alarmrows scroll from the top and stay at bottom
            {
                return row;
            }
            else // TopVisible and RowCount are always > 0
            {
                return TopVisible;
            }
        }

        /// <summary>
        /// Kept sorted by rc after every accepted add or remove, so index 0 holds the alarm that
        /// sorts first.
        /// </summary>
        private List<AmgAlarmRow> AllAlarms = new List<AmgAlarmRow>();
        private string AmgName = "";

        public AmgAlarmList(int rowCount, AlarmMode fiFoLifoMode, string amgName, IDisplayNameProviderService displaynameProvider)
        {
            logger = LogManager.GetLogger(GetType());

            RowCount = rowCount;
            TopVisible = RowCount - 1;
            AmgName = amgName;
            rc = new AmgAlarmRowComparer(fiFoLifoMode);
            this.displayNameProvider = displaynameProvider;
        }

        /// <summary>
        /// Returns null when no alarm sits at the mapped index, so a display row beyond the queue
        /// gets no node.
        /// </summary>
        public AmgAlarmNode GetNode(int row, int col)
        {
            int scrolledRow = CalcScrolledRow(row);
            if (scrolledRow < AllAlarms.Count)
            {
                return AllAlarms[scrolledRow].GetNode(col);
            }
            return null;
        }

        /// <summary>
        /// Compares the raw display row with the queue length, without applying the scroll mapping.
        /// </summary>
        public bool IsAlarmRow(int row)
        {
            return row < AllAlarms.Count;
        }

        /// <summary>
        /// Returns an empty string when no alarm maps to the row. Otherwise it returns the row's
        /// own text, which is null when the row's OSD flags suppress it.
        /// </summary>
        public string GetAlarmOsdText(int row, int col)
        {
            int scrolledRow = CalcScrolledRow(row);
            if (scrolledRow < AllAlarms.Count)
            {
                String result = AllAlarms[scrolledRow].GetAlarmOsdText(col);
                return result;
            }
            return "";
        }

        public bool NeedsScrollButtons()
        {
            return AllAlarms.Count > RowCount;
        }
        public int NumberOfAlarms
        {
            get { return AllAlarms.Count; }
        }

        /// <summary>
        /// Counts the alarms that take turns in the last display row. With RowCount = 3 and 5
        /// alarms, 5 - 2 = 3 alarms share that row; with exactly 3 alarms each has its own row and
        /// the result is 0.
        /// </summary>
        public int NumberOfStackedAlarms
        {
            get
            {
                if (AllAlarms.Count > RowCount)
                {
                    return AllAlarms.Count - (RowCount - 1);
                }
                return 0;
            }
        }

        public int DisplayedStackedAlarm
        {
            get
            {
                if (NumberOfStackedAlarms > 0)
                {
                    // Turns TopVisible into a one-based position among the stacked alarms:
                    // RowCount = 3 and TopVisible = 4 give 4 - 2 + 1 = 3, the last of three.
                    return TopVisible - (RowCount - 1) + 1; // One based
                }
                else
                {
                    return 0;
                    // no checkbox needed, the first alarm definietly isnt stacked
                }
            }
        }


        public void AddRow(AmgAlarmRow item)
        {
            // A row whose AlarmId is already queued is dropped, so a repeated notification leaves
            // the queue unchanged. Adding never moves TopVisible.
            foreach (var a in AllAlarms)
            {
                if (a.AlarmId == item.AlarmId)
                {
                    logger.Warn("AddRow: Duplicate rejected " + item.AlarmId.ToString() + " from UTC: " + item.UtcTime.ToLongTimeString() + ". this is ok during system startup");
                    return;
                }
            }
            AllAlarms.Add(item);
            // Re-sorting after each insert keeps the queue ordered by priority and then by time,
            // according to the FIFO/LIFO mode.
            AllAlarms.Sort(rc);

            DumpAlarmListComplete();
        }

        public void RemoveRow(Guid alarmId)
        {
            foreach (var a in AllAlarms)
            {
                if (a.AlarmId == alarmId)
                {
                    // The break is required because removing from AllAlarms while its foreach
                    // keeps running would make the enumerator throw on the next step. An unknown
                    // alarmId leaves the list unchanged but still runs the TopVisible checks
                    // below.
                    AllAlarms.Remove(a);
                    AllAlarms.Sort(rc);
                    break;
                }

            }
            if (AllAlarms.Count <= RowCount)
            {
                // scroll to top, i think this should also clear all stacked(row based) manual closes, so that alarms that came back are displayed again.
                TopVisible = RowCount - 1;
            }
            else
            {
                // Clamps the scroll slot so it still points at an existing alarm; for example,
                // TopVisible 6 becomes 5 when the queue shrinks to 6 alarms.
                if (TopVisible > (AllAlarms.Count - 1))
                {
                    TopVisible = (AllAlarms.Count - 1);
                }
            }

            DumpAlarmListComplete();
        }

        public void ProcessNextButton()
        {
            // i think scroll up is more usefull than stopping on last scrolled alarm
            if ((AllAlarms.Count > RowCount) && (TopVisible < (AllAlarms.Count - 1)))
            {
                // Moves only while more than RowCount alarms exist and the slot is not already on
                // the last one, so TopVisible never passes AllAlarms.Count - 1.
                TopVisible++; // Alarm Rows scroll from the top
            }
        }

        public void ProcessPrevButton()
        {
            if (TopVisible > (RowCount - 1)) // Alarmrows scroll from the top and stay at bottom --> This equals "always down"
            {
                // Stops at RowCount - 1, the first stacked alarm; there is no wrap-around to the
                // end.
                TopVisible--;
            }
        }


        void DumpAlarmListComplete()
        {


            // Returns early when debug logging is off, so the per-cell strings below are never
            // built.
            if (!logger.IsDebugEnabled)
            {
                return;
            }
            logger.DebugFormat("Dump of Alarmlist on AMG '{0}' (RowCount={1} AlarmsCount={2} TopVisible={3}):", AmgName, RowCount, AllAlarms.Count, TopVisible);

            String localAlarmDesc;
            String alarmLogText;
            // Alarms start with 0, seem humanly readable
            for (int i = 0; i < AllAlarms.Count; i++)
            {
                var alarmRow = AllAlarms[i];
                alarmLogText = alarmRow.AlarmTitle + " " + alarmRow.Priority.ToString() + " " + alarmRow.UtcTime.ToLocalTime().ToLongTimeString() + " ";
                for (int j = 0; j < alarmRow.ColCount; j++)
                {
                    String camName;
                    // A null node is logged as UnusedNode and a node without camera data as
                    // BlackMonitor. Each cell is padded to 28 characters so the columns line up
                    // across rows.
                    AmgAlarmNode n = alarmRow.GetNode(j);
                    if (n != null)
                    {
                        AmgCameraData c = n.AlarmCam;
                        if (c != null)
                            camName = c.DisplayName;
                        else
                            camName = "BlackMonitor";
                    }
                    else
                    {
                        camName = "UnusedNode";
                    }
                    localAlarmDesc = "[" + i.ToString() + "," + j.ToString() + "]=" + camName;
                    localAlarmDesc = localAlarmDesc.PadRight(28, ' ');
                    alarmLogText += localAlarmDesc;
                }
                logger.Debug(alarmLogText);
            }
            alarmLogText = "Dump of Alarmlist on AMG '" + AmgName + "' done";
            logger.Debug(alarmLogText);
        }
    } // class AmgAlarmList
}
