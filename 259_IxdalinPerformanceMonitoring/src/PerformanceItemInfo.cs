using System;

namespace Ixdalin.PerformanceMonitoring
{
    /// <summary>
    /// Names one performance item and the interface of its kind, e.g. an
    /// INumberOfItemsPerformanceCounter or an IStopWatch.
    /// </summary>
    public class PerformanceItemInfo
    {
        public PerformanceItemInfo(string name, Type itemType)
        {
            Name = name;
            ItemType = itemType;
        }

        public string Name { get; }

        public Type ItemType { get; }
    }
}
