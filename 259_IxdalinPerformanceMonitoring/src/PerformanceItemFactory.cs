using System.Collections.Concurrent;
using Ixdalin.PerformanceMonitoring.PerformanceCounter;

namespace Ixdalin.PerformanceMonitoring
{
    /// <summary>
    /// Creates performance items by name; one name always gives the same item.
    /// </summary>
    public static class PerformanceItemFactory
    {
        private static readonly ConcurrentDictionary<string, IPerformanceCounter> Counters = new ConcurrentDictionary<string, IPerformanceCounter>();

        public static IPerformanceCounter CreatePerformanceCounter(string name)
        {
            return Counters.GetOrAdd(name, n => new DefaultPerformanceCounter());
        }
    }
}
