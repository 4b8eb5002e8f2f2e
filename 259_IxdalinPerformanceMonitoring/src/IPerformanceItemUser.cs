using System.Collections.Generic;

namespace Ixdalin.PerformanceMonitoring
{
    /// <summary>
    /// A class that measures itself: it names the performance items it needs and receives them
    /// from a provider, replacing the default items it works with until then.
    /// </summary>
    public interface IPerformanceItemUser
    {
        /// <summary>
        /// The items this class uses, by name and kind.
        /// </summary>
        IEnumerable<PerformanceItemInfo> Counters { get; }

        /// <summary>
        /// Hands over the items named in <see cref="Counters"/>.
        /// </summary>
        void Initialize(IPerformanceItemProvider itemProvider);
    }
}
