using System.Collections.Generic;
using System.Collections.Specialized;

namespace Ixdalin.Frontend.Framework.Common
{
    /// <summary>
    /// A read-only list that tells when its items change.
    /// </summary>
    public interface IObservableReadOnlyList<T> : IReadOnlyList<T>, INotifyCollectionChanged
    {
    }
}
