/*
 * An ObservableCollection that can add many items while raising the change events only once.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Ixdalin.Vms.DataModels.Collections.Imp
{
    /// <summary>
    /// An observable collection whose AddRange reports the added items in one Reset.
    /// </summary>
    public class ObservableRangeCollection<T> : ObservableCollection<T>, IObservableCollection<T>
    {
        public void AddRange(IEnumerable<T> items)
        {
            // Throws when called from a CollectionChanged handler that has other listeners, as the
            // single-item methods do.
            CheckReentrancy();
            foreach (var item in items)
            {
                // Adds straight to the inner list, so no per-item events are raised.
                Items.Add(item);
            }
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            // Reset is raised even when items is empty, and it tells listeners to reread the whole
            // collection.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
