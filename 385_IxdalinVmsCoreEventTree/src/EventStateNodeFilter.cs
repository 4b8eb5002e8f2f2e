using System.Collections;
using System.Linq;

namespace Ixdalin.Vms.Core.EventTree
{
    /// <summary>
    /// Shows events down to the event types: the state values of state events are left out, so a state event is
    /// one node.
    /// </summary>
    public class EventStateNodeFilter : IChildrenFilter
    {
        public IEnumerable FilterChildren(IEnumerable children)
        {
            return children.Cast<object>().Where(child => !(child is StateValueNode)).ToList();
        }
    }
}
