/*
 * Moves cameras whose logical number exceeds 9999 onto free numbers from 1 to 9999.
 * MigrateLogicalNumbers scans every camera from the broker once, collecting the occupied numbers
 * and the cameras over the limit. It then fills the static freeLogicalNumbers pool with just
 * enough unused numbers, found in ascending order, and hands one pool entry to each such camera
 * through SetNewLogicalNumber. GetFreeLogicalNumber refills an empty pool with up to 1000 numbers
 * from a fresh broker scan. When no number is left, the filler logs and throws
 * MaxLogicalNumberReachedException, which MigrateLogicalNumbers catches and logs, leaving the
 * remaining cameras unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using log4net;
using ObjectRepository.Packages.Exceptions;

namespace ObjectRepository.Packages.Vms
{
    internal class LogicalNumberMigrationHelper
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(LogicalNumberMigrationHelper));
        private const int MaxLogicalNumber = 9999;
        private static readonly int freeLogicalNumbersCount = 1000;
        private static HashSet<int> freeLogicalNumbers = new HashSet<int>();

        /// <summary>
        /// Example: cameras numbered 1, 2, 10001 and 10002 give occupied {1, 2, 10001, 10002} and
        /// two cameras to move. The pool becomes {3, 4}, and those two cameras receive 3 and 4.
        /// With no camera above 9999 it returns before touching the pool.
        /// </summary>
        internal static void MigrateLogicalNumbers(IObjectBroker broker)
        {
            List<CameraDataObject> camerasWithUnusableNumbers = new List<CameraDataObject>(4999);
            HashSet<int> occupiedLogicalNumbers = new HashSet<int>();

            foreach (CameraDataObject existingCamera in broker[typeof(CameraDataObject)])
            {
                if (existingCamera == null)
                    continue;

                occupiedLogicalNumbers.Add(existingCamera.Number);

                if (existingCamera.Number <= MaxLogicalNumber)
                    continue;

                camerasWithUnusableNumbers.Add(existingCamera);
            }

            if (camerasWithUnusableNumbers.Count <= 0)
                return;

            try
            {
                FillFreeLogicalNumbersPortion(broker, camerasWithUnusableNumbers.Count, occupiedLogicalNumbers);
                foreach (CameraDataObject existingCamera in camerasWithUnusableNumbers)
                {
                    existingCamera.SetNewLogicalNumber(GetFreeLogicalNumber(broker));
                }
            }
            catch (MaxLogicalNumberReachedException e)
            {
                Logger.ErrorFormat("{0} Some cameras still have logical numbers bigger than {1}.", e.Message, MaxLogicalNumber);
            }
        }

        private static HashSet<int> GetOccupiedLogicalNumbers(IObjectBroker broker)
        {
            HashSet<int> result = new HashSet<int>();
            foreach (CameraDataObject existingCamera in broker[typeof(CameraDataObject)])
            {
                if (existingCamera == null)
                    continue;
                result.Add(existingCamera.Number);
            }

            return result;
        }

        private static void FillFreeLogicalNumbersPortion(IObjectBroker broker, int portionSize)
        {
            if (portionSize < 1)
                return;
            HashSet<int> occupiedLogicalNumbers = GetOccupiedLogicalNumbers(broker);
            FillFreeLogicalNumbersPortion(broker, portionSize, occupiedLogicalNumbers);
        }

        /// <summary>
        /// Clears the pool first, so leftover numbers are discarded, then scans 1 to 9999 upward
        /// and stops once portionSize numbers are found. It throws only when no number at all is
        /// free. A partial portion is accepted, and the shortfall shows up when a later refill in
        /// GetFreeLogicalNumber finds nothing.
        /// </summary>
        private static void FillFreeLogicalNumbersPortion(IObjectBroker broker, int portionSize, HashSet<int> occupiedLogicalNumbers)
        {
            if (portionSize < 1)
                return;
            freeLogicalNumbers.Clear();
            for (int currentLogicalNumber = 1; currentLogicalNumber <= MaxLogicalNumber; currentLogicalNumber++)
            {
                if (occupiedLogicalNumbers.Contains(currentLogicalNumber))
                    continue;

                freeLogicalNumbers.Add(currentLogicalNumber);
                if (freeLogicalNumbers.Count >= portionSize)
                    break;
            }

            if (freeLogicalNumbers.Count < 1)
            {
                var e = new MaxLogicalNumberReachedException(MaxLogicalNumber);
                Logger.ErrorFormat(e.Message);
                throw e;
            }
        }

        private static int GetFreeLogicalNumber(IObjectBroker broker)
        {
            if (freeLogicalNumbers.Count == 0)
                FillFreeLogicalNumbersPortion(broker, freeLogicalNumbersCount);
            var nextNumber = freeLogicalNumbers.First();
            freeLogicalNumbers.Remove(nextNumber);
            return nextNumber;
        }
    }
}
