using System.Collections.Generic;

namespace Ixdalin.Collections.Generic
{
    /// <summary>
    /// A collection that can be read but not changed through this interface.
    /// </summary>
    public interface IReadOnlyCollection<T> : IEnumerable<T>
    {
        bool IsEmpty { get; }

        /// <summary>
        /// The first element; throws InvalidOperationException when the collection is empty.
        /// </summary>
        T First();

        bool Contains(T item);
    }
}
