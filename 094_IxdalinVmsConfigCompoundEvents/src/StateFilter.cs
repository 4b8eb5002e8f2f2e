using System.Collections;

using Ixdalin.Vms.Core.EventTree;


namespace Ixdalin.Vms.Config.CompoundEvents
{
    /// <summary>
    /// Filter for EventTree objects which include all nodes for compound events.
    /// </summary>
    class StateFilter : IChildrenFilter
    {
        /// <summary>
        /// Filter all state value, state event, device category, and device nodes
        /// </summary>
        /// <param name="children">child nodes to be filtered</param>
        /// <returns>filtered children</returns>
        public IEnumerable FilterChildren(IEnumerable children)
        {
            ArrayList filteredProperties = new ArrayList();
            // Every child must be a BaseNode, because the foreach casts each element and throws
            // InvalidCastException otherwise.
            foreach (BaseNode child in children)
            {
                // Accepted children keep their input order. All other node types are dropped
                // without notice.
                if (child is StateValueNode)
                {
                    filteredProperties.Add(child);
                }
                else if (child is StateEventNode ||
                    child is DeviceCategoryNode ||
                    child is DeviceNode)
                {
                    filteredProperties.Add(child);
                }
            }
            return filteredProperties;
        }
    }
}
