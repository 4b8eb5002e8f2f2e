using System;
using System.Collections.Generic;

namespace Ixdalin.Collections.TresholdDictionary
{
    /// <summary>
    /// When the count goes above upperTreshold * MaxCount, calls the handler with that count,
    /// removes the oldest entries until dropToTreshold * MaxCount are left and hands them to the
    /// dropped handler. For example 1.0 and 0.8 with MaxCount 1000: the 1001st entry drops the
    /// dictionary back to 800. Works only on a TresholdDictionary&lt;TKey, TValue&gt;.
    /// </summary>
    public class DropOldestTresholdWatcher<TKey, TValue> : ITresholdWatcher
    {
        private readonly double upperTreshold;
        private readonly double dropToTreshold;
        private readonly Action<int> handler;
        private readonly Action<IEnumerable<KeyValuePair<TKey, TValue>>> droppedHandler;

        public DropOldestTresholdWatcher(double upperTreshold, double dropToTreshold, Action<int> handler,
            Action<IEnumerable<KeyValuePair<TKey, TValue>>> droppedHandler)
        {
            this.upperTreshold = upperTreshold;
            this.dropToTreshold = dropToTreshold;
            this.handler = handler;
            this.droppedHandler = droppedHandler;
        }

        public void CountChanged(ITresholdCollection dictionary, int previousCount)
        {
            int count = dictionary.Count;
            if (count <= upperTreshold * dictionary.MaxCount)
            {
                return;
            }
            handler(count);
            int keep = (int)Math.Round(dropToTreshold * dictionary.MaxCount);
            List<KeyValuePair<TKey, TValue>> dropped =
                ((TresholdDictionary<TKey, TValue>)dictionary).RemoveOldest(count - keep);
            droppedHandler(dropped);
        }
    }
}
