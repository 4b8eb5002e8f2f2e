using System.Collections.Generic;
using System.Linq;

namespace Ixdalin.Vms.DataModels.Collections
{
    /// <summary>
    /// Removing several items of an observable collection at once (118's port mapping overview removes its manual rows).
    /// </summary>
    public static class ObservableCollectionExtensions
    {
        public static void RemoveRange<T>(this IObservableCollection<T> collection, IEnumerable<T> items)
        {
            // Copied first: the items may be a query over the collection itself.
            foreach (T item in items.ToList())
            {
                collection.Remove(item);
            }
        }
    }
}
