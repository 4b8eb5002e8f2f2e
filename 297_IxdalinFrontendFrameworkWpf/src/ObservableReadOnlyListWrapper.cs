using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Ixdalin.Frontend.Framework.Common
{
    /// <summary>
    /// A read-only view of an observable collection, as a list of a base type of its items; it reports the
    /// collection's changes as its own.
    /// </summary>
    public sealed class ObservableReadOnlyListWrapper<T> : IObservableReadOnlyList<T>
    {
        private readonly IList source;

        private ObservableReadOnlyListWrapper(IList source, INotifyCollectionChanged changes)
        {
            this.source = source;
            changes.CollectionChanged += (sender, args) => this.CollectionChanged?.Invoke(this, args);
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public int Count => this.source.Count;

        public T this[int index] => (T)this.source[index];

        public static ObservableReadOnlyListWrapper<T> CreateFor<TSource>(ObservableCollection<TSource> source)
            where TSource : T
        {
            return new ObservableReadOnlyListWrapper<T>(source, source);
        }

        public IEnumerator<T> GetEnumerator() => this.source.Cast<T>().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
    }
}
