using System.Collections.Generic;

namespace Ixdalin.Vms.Shared.Alarms.AlarmInterfaces
{
    /// <summary>
    /// A service whose new items a client fetches by polling: between <see cref="Subscribe"/> and
    /// <see cref="Unsubscribe"/>, <see cref="GetChanges"/> returns the items that arrived since the
    /// last call.
    /// </summary>
    public interface IItemPullService<T>
    {
        void Subscribe();

        void Unsubscribe();

        IEnumerable<T> GetChanges();
    }
}
