using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Ixdalin.Vms.DataModels.Collections.Imp
{
    /// <summary>
    /// An observable collection that removes several items with one Reset notification.
    /// </summary>
    public class ObservableRangeCollection<T> : ObservableCollection<T>, IObservableCollection<T>
    {
        public void RemoveRange(IEnumerable<T> items)
        {
            // Copied first: the items may be a query over this collection.
            foreach (T item in items.ToList())
            {
                Items.Remove(item);
            }

            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
