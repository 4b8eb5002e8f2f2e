/*
 * Orders queued alarm rows for AmgAlarmList by Priority first, with the lower value sorting first,
 * and then by trigger time. AmgAlarmRowComparer picks the FIFO strategy for AlarmMode.Fifo and the
 * LIFO strategy for any other mode, and guards against null rows before delegating.
 */
using Ixdalin.Vms.Core;
using log4net;
using System.Collections.Generic;

namespace Ixdalin.Vms.Server.AnalogMonitorGroup
{
    internal abstract class AlarmComparer
    {
        abstract public int Compare(AmgAlarmRow left, AmgAlarmRow right);
    };

    internal class LifoAlarmComparer : AlarmComparer
    {

        public override int Compare(AmgAlarmRow left, AmgAlarmRow right)
        {
            if (left.Priority == right.Priority)
            {
                // At equal priority the newer alarm sorts first, so an alarm triggered at 10:05
                // comes before one triggered at 10:00.
                return left.UtcTime == right.UtcTime ? 0 : (left.UtcTime < right.UtcTime ? 1 : -1);
            }
            // Returning 1 when left has the larger Priority places it later, so Priority 2 sorts
            // ahead of Priority 5.
            return left.Priority > right.Priority ? 1 : -1;
        }


    } // LifoAlarmComparer

    internal class FifoAlarmComparer : AlarmComparer
    {


        public override int Compare(AmgAlarmRow left, AmgAlarmRow right)
        {
            if (left.Priority == right.Priority)
            {
                // At equal priority the older alarm sorts first, so the queue keeps alarms in
                // arrival order.
                return left.UtcTime == right.UtcTime ? 0 : (left.UtcTime > right.UtcTime ? 1 : -1);
            }
            return left.Priority > right.Priority ? 1 : -1;
        }


    } // FifoAlarmComparer


    public class AmgAlarmRowComparer : IComparer<AmgAlarmRow>
    {
        AlarmComparer comparer = null;
        private ILog logger;

        public AmgAlarmRowComparer(AlarmMode Mode)
        {
            logger = LogManager.GetLogger(GetType());

            if (Mode == AlarmMode.Fifo)
            {
                comparer = new FifoAlarmComparer();
            }
            else // LifoAlarmComparer is the default
            {
                comparer = new LifoAlarmComparer();
            }
        }

        public int Compare(AmgAlarmRow x, AmgAlarmRow y)
        {
            // A null row is logged and reported as equal to the other row, so sorting goes on
            // instead of throwing.
            if (x == null)
            {
                logger.Error("CompareAlarmRows: x == null");
                return 0;
            }

            if (y == null)
            {
                logger.Error("CompareAlarmRows: y == null");
                return 0;
            }

            // Sorting before has the highest priority, most earlyly occured has second highest prio.
            return (comparer.Compare(x, y));

        }
    } // class AmgAlarmRowComparer

}
