namespace Ixdalin.Collections.TresholdDictionary
{
    /// <summary>
    /// Told by a TresholdDictionary after each change of its number of entries.
    /// </summary>
    public interface ITresholdWatcher
    {
        /// <summary>
        /// dictionary.Count is the new count, previousCount the count before the change.
        /// </summary>
        void CountChanged(ITresholdCollection dictionary, int previousCount);
    }

    /// <summary>
    /// What a watcher sees of the dictionary: its fill level against its nominal size.
    /// </summary>
    public interface ITresholdCollection
    {
        int Count { get; }

        int MaxCount { get; }
    }
}
