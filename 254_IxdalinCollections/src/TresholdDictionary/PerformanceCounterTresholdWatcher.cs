using System.Diagnostics;

namespace Ixdalin.Collections.TresholdDictionary
{
    /// <summary>
    /// Publishes the dictionary's number of entries as the raw value of a performance counter.
    /// </summary>
    public class PerformanceCounterTresholdWatcher : ITresholdWatcher
    {
        private readonly PerformanceCounter counter;

        public PerformanceCounterTresholdWatcher(PerformanceCounter counter)
        {
            this.counter = counter;
        }

        public void CountChanged(ITresholdCollection dictionary, int previousCount)
        {
            counter.RawValue = dictionary.Count;
        }
    }
}
