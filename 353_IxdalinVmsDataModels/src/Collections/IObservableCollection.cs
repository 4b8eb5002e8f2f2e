using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Ixdalin.Vms.DataModels.Collections
{
    /// <summary>
    /// A list that tells its bindings when items are added or removed, also several at once.
    /// </summary>
    public interface IObservableCollection<T> : IList<T>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        void RemoveRange(IEnumerable<T> items);
    }
}
