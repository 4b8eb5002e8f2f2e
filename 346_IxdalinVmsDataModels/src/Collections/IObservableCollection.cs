using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Ixdalin.Vms.DataModels.Collections
{
    /// <summary>
    /// A list that reports its changes and takes several items at once.
    /// </summary>
    public interface IObservableCollection<T> : IList<T>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        void AddRange(IEnumerable<T> items);
    }
}
