// Stand-in for WPF's PresentationFramework (Mono has no WPF): the base types of 087's windows and a list view that
// filters its source list.
namespace System.Windows
{
    public class FrameworkElement : UIElement
    {
    }

    public class Window : Controls.ContentControl
    {
    }
}

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
    }

    public class ContentControl : Control
    {
    }

    public class ViewBase : DependencyObject
    {
    }

    public class GridView : ViewBase
    {
    }
}

namespace System.Windows.Data
{
    using System.Collections;
    using System.Collections.Specialized;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;

    /// <summary>A view of a list.</summary>
    public class ListCollectionView : CollectionView
    {
        public ListCollectionView(IList list)
            : base(list)
        {
        }
    }

    /// <summary>A view of a collection: the items that pass its filter, in order, with a current item.</summary>
    public class CollectionView : ICollectionView
    {
        private readonly IEnumerable source;
        private Predicate<object> filter;

        public CollectionView(IEnumerable list)
        {
            source = list;
            (list as INotifyCollectionChanged).Do(l => l.CollectionChanged += (s, e) => Refresh());
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event EventHandler CurrentChanged;

        public event CurrentChangingEventHandler CurrentChanging;

        public Predicate<object> Filter
        {
            get { return filter; }
            set { filter = value; Refresh(); }
        }

        public bool CanFilter => true;

        public bool CanGroup => false;

        public bool CanSort => false;

        public CultureInfo Culture { get; set; }

        public object CurrentItem => CurrentPosition >= 0 && CurrentPosition < Items.Count ? Items[CurrentPosition] : null;

        public int CurrentPosition { get; private set; } = -1;

        public ObservableCollection<GroupDescription> GroupDescriptions { get; } = new ObservableCollection<GroupDescription>();

        public ReadOnlyObservableCollection<object> Groups => null;

        public bool IsCurrentAfterLast => CurrentPosition >= Items.Count;

        public bool IsCurrentBeforeFirst => CurrentPosition < 0;

        public bool IsEmpty => Items.Count == 0;

        public SortDescriptionCollection SortDescriptions { get; } = new SortDescriptionCollection();

        public IEnumerable SourceCollection => source;

        private System.Collections.Generic.List<object> Items => source.Cast<object>().Where(item => filter == null || filter(item)).ToList();

        public bool Contains(object item) => Items.Contains(item);

        public IDisposable DeferRefresh() => new Deferral();

        public IEnumerator GetEnumerator() => Items.GetEnumerator();

        public bool MoveCurrentTo(object item) => MoveCurrentToPosition(Items.IndexOf(item));

        public bool MoveCurrentToFirst() => MoveCurrentToPosition(0);

        public bool MoveCurrentToLast() => MoveCurrentToPosition(Items.Count - 1);

        public bool MoveCurrentToNext() => MoveCurrentToPosition(CurrentPosition + 1);

        public bool MoveCurrentToPrevious() => MoveCurrentToPosition(CurrentPosition - 1);

        public bool MoveCurrentToPosition(int position)
        {
            CurrentChanging?.Invoke(this, new CurrentChangingEventArgs(false));
            CurrentPosition = position;
            CurrentChanged?.Invoke(this, EventArgs.Empty);
            return CurrentItem != null;
        }

        public void Refresh()
        {
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        private sealed class Deferral : IDisposable
        {
            public void Dispose()
            {
            }
        }
    }

    internal static class Extensions
    {
        internal static void Do<T>(this T value, Action<T> action) where T : class
        {
            if (value != null)
            {
                action(value);
            }
        }
    }
}
