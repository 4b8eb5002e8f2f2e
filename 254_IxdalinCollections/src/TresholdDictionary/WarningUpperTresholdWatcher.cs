using System;

namespace Ixdalin.Collections.TresholdDictionary
{
    /// <summary>
    /// Calls the handler with the new count when the count rises to or above treshold * MaxCount
    /// (treshold a fraction, e.g. 0.8), once per crossing: it fires again only after the count has
    /// been below the limit.
    /// </summary>
    public class WarningUpperTresholdWatcher<TKey, TValue> : ITresholdWatcher
    {
        private readonly double treshold;
        private readonly Action<int> handler;

        public WarningUpperTresholdWatcher(double treshold, Action<int> handler)
        {
            this.treshold = treshold;
            this.handler = handler;
        }

        public void CountChanged(ITresholdCollection dictionary, int previousCount)
        {
            double limit = treshold * dictionary.MaxCount;
            if (previousCount < limit && dictionary.Count >= limit)
            {
                handler(dictionary.Count);
            }
        }
    }
}
