using System.Collections.ObjectModel;

namespace Ixdalin.Frontend.Framework.Common
{
    /// <summary>
    /// An observable collection (the view models' item lists).
    /// </summary>
    public class ObservableRangeCollection<T> : ObservableCollection<T>
    {
    }
}
