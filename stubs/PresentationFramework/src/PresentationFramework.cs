// Stand-in for WPF's PresentationFramework (Mono has no WPF): the base types of 087's windows and a list view that
// filters its source list, the value converter interfaces and attribute; the Config Wizard's application (133), run on the dispatcher of WindowsBase.
// Panels keep their children (069's map viewport control, 164's map layers); nothing is laid out or drawn.
namespace System.Windows
{
    using System.Windows.Threading;

    public class FrameworkElement : UIElement
    {
        public object DataContext { get; set; }

        // Not raised: the view of a map (069) would then set its layers' dependency properties to null (no tile source,
        // no viewport before a layout), which Mono's WindowsBase refuses (DependencyObject.SetValue: ArgumentException).
        public event DependencyPropertyChangedEventHandler DataContextChanged;

        public event SizeChangedEventHandler SizeChanged;
    }

    /// <summary>The four edge widths of a frame (164's map bounds keep their margin in one).</summary>
    public struct Thickness
    {
        public Thickness(double uniformLength)
            : this(uniformLength, uniformLength, uniformLength, uniformLength)
        {
        }

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }

        public double Top { get; set; }

        public double Right { get; set; }

        public double Bottom { get; set; }
    }

    public enum SizeToContent
    {
        Manual,
        Width,
        Height,
        WidthAndHeight,
    }

    public class Window : Controls.ContentControl
    {
        public SizeToContent SizeToContent { get; set; }
    }

    /// <summary>The application: Run activates it (its window, which can't be shown here, would) and runs the
    /// dispatcher until Shutdown.</summary>
    public class Application : DispatcherObject
    {
        // The dispatcher of the thread that makes the application (WindowsBase's DispatcherObject finds it from here on).
        private readonly Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
        private readonly DispatcherFrame frame = new DispatcherFrame();

        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public Uri StartupUri { get; set; }

        public int Run()
        {
            return Run(null);
        }

        public int Run(Window window)
        {
            dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => OnActivated(EventArgs.Empty)));
            Dispatcher.PushFrame(frame);
            return 0;
        }

        public void Shutdown()
        {
            frame.Continue = false;
        }

        public event EventHandler Activated;

        protected virtual void OnActivated(EventArgs e)
        {
            Activated?.Invoke(this, e);
        }
    }
}

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
    }

    public class ContentControl : Control
    {
        public object Content { get; set; }
    }

    public class ViewBase : DependencyObject
    {
    }

    public class GridView : ViewBase
    {
    }

    // Base types of 164's map control, so its types load; a panel keeps its children.
    public abstract class Panel : FrameworkElement
    {
        public UIElementCollection Children { get; } = new UIElementCollection();
    }

    public class Canvas : Panel
    {
    }

    public class Image : FrameworkElement
    {
    }

    // Base type of 069's map viewport control.
    public class UserControl : ContentControl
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

    /// <summary>Names the types a value converter converts between (155's converters carry it).</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ValueConversionAttribute : Attribute
    {
        public ValueConversionAttribute(Type sourceType, Type targetType)
        {
            SourceType = sourceType;
            TargetType = targetType;
        }

        public Type SourceType { get; }

        public Type TargetType { get; }
    }

    /// <summary>Converts a bound value (155's converters implement it).</summary>
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    /// <summary>Converts several bound values into one.</summary>
    public interface IMultiValueConverter
    {
        object Convert(object[] values, Type targetType, object parameter, CultureInfo culture);

        object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture);
    }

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

namespace Microsoft.Win32
{
    using System.IO;

    /// <summary>A dialog of the system (the save-file dialog of 138's finish page).</summary>
    public abstract class CommonDialog
    {
        public abstract bool? ShowDialog();
    }

    /// <summary>A file dialog: no dialog can be shown here, so it takes the name it proposes (in the current folder,
    /// with its default extension), as a user accepting it would.</summary>
    public abstract class FileDialog : CommonDialog
    {
        public string Title { get; set; }

        public string FileName { get; set; }

        public string DefaultExt { get; set; }

        public string Filter { get; set; }

        public override bool? ShowDialog()
        {
            FileName = Path.GetFullPath(Path.HasExtension(FileName) ? FileName : FileName + DefaultExt);
            return true;
        }
    }

    public class SaveFileDialog : FileDialog
    {
    }
}
