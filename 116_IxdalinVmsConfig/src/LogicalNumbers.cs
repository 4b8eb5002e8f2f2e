/*
 * Hands out and swaps logical numbers in the range 1 to 999, which are held by decoder channel
 * panes and Allegiant monitors in the latest object repository broker. The private All property
 * rebuilds the sorted list of used numbers from the broker on every read. Next and GetNext scan
 * upward through that list for free numbers. SwitchLogicalNumber uses Find to locate the object
 * holding a number and then trades numbers between it and a given monitor.
 */
using Ixdalin.Vms.Config;
using ObjectRepository;
using ObjectRepository.Packages.Allegiant;
using ObjectRepository.Packages.Video;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Vms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixdalin.Vms.Config
{
    public interface ILogicalNumbers
    {
        int MinLogicalNumber { get; }
        int MaxLogicalNumber { get; } 
        int Next { get; }

        DataObject Find(int logicalNumber);
        DataObject SwitchLogicalNumber(AllegiantMonitorDataObject monitor, int logicalNumber);
    }

    public class LogicalNumbers : ILogicalNumbers
    {
        private ObjectBroker broker = ObjectRepositoryAccess.Latest;

        public int MinLogicalNumber { get { return 1; } }
        public int MaxLogicalNumber { get { return 999; } }

        /// <summary>
        /// Returns the lowest unused number. The loop stops before MaxLogicalNumber, so 999 is
        /// never returned, and 0 means 1 to 998 are all taken.
        /// </summary>
        public int Next
        {
            get
            {
                int[] all = All;
                if (all == null || all.Length == 0) return MinLogicalNumber;
                for (int n = MinLogicalNumber; n < MaxLogicalNumber; n++)
                {
                    bool found = false;
                    foreach (int num in all)
                    {
                        if (n == num)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found) return n;
                }
                return 0;
            }
        }

        /// <summary>
        /// Returns the n-th free number, with n below 1 treated as 1. For example, with {1,2,4}
        /// used, GetNext(2) skips 1 and 2, counts 3, and returns 5.
        /// </summary>
        public int GetNext(int n)
        {
            n = n < 1 ? 1 : n;
            int[] all = All;
            if (all == null || all.Length == 0) return MinLogicalNumber + n - 1;
            List<int> list = new List<int>(all);
            for (int i = MinLogicalNumber; i < MaxLogicalNumber; i++)
            {
                if (list.Contains(i)) continue;
                if (--n == 0) return i;
            }
            return 0;
        }

        /// <summary>
        /// Duplicates are kept, and an Allegiant monitor contributes only its logical number at
        /// index 0.
        /// </summary>
        private int[] All
        {
            get 
            {
                List<int> numbers = new List<int>();

                foreach (DecoderChannelDataObject obj in broker[typeof(ObjectRepository.Packages.Vms.DecoderChannelDataObject)])
                {
                    if (obj.Panes != null)
                        numbers.AddRange(obj.Panes.Select(p => p.LogicalNumber));
                }

                foreach (AllegiantMonitorDataObject obj in broker[typeof (AllegiantMonitorDataObject)])
                {
                    numbers.Add(obj.GetLogicalNumber(0));
                }

                numbers.Sort();
                return numbers.ToArray();
            }            
        }

        /// <summary>
        /// Returns the first analog monitor that reports the number, or null if none does.
        /// </summary>
        public DataObject Find(int logicalNumber)
        {
            foreach (IAnalogMonitor video in broker[typeof(IAnalogMonitor)])
            {
                if (video.HasNumber(logicalNumber))
                    return video as DataObject;
            }
            return null;
        }

        public DataObject SwitchLogicalNumber(AllegiantMonitorDataObject allegiantMonitor, int logicalNumber)
        {
            // If no object holds the number, nothing is changed.
            DataObject dataObject = Find(logicalNumber);
            if (dataObject == null) return null;

            AllegiantMonitorDataObject allegiantMonitor2 = dataObject as AllegiantMonitorDataObject;
            if (allegiantMonitor2 != null)
            {             
                // The holder takes the monitor's old number. This must run before the monitor's
                // number is overwritten at the end of the method.
                allegiantMonitor2.SetLogicalNumber(allegiantMonitor.GetLogicalNumber(0));
            }
            else
            {
                DecoderChannelDataObject decoder = dataObject as DecoderChannelDataObject;
                // The pane is looked up by the number it currently holds, so only that pane of the
                // channel is changed.
                DecoderPaneDataObject pane = decoder != null ? decoder.GetPane(decoder.GetPaneIndex(logicalNumber)) : null;
                if (pane != null)
                {
                    pane.LogicalNumber = allegiantMonitor.GetLogicalNumber(0);
                }
            }

            allegiantMonitor.SetLogicalNumber(logicalNumber);

            return dataObject;
        }
    }
}
