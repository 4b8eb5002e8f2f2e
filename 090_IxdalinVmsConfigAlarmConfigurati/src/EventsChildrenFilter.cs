/*
 * Filters a tree's child collection so that, when the children are BaseNode objects, only those
 * with IsConfigurable set remain; any other collection is returned unchanged.
 */
using System.Collections;
using Ixdalin.Collections.Generic;
using Ixdalin.Vms.Core.EventTree;

namespace Ixdalin.Vms.Config.AlarmConfiguration
{
    internal class EventsChildrenFilter : IChildrenFilter
    {
        #region IChildrenFilter Members

        public IEnumerable FilterChildren(IEnumerable c)
        {
            IReadOnlyCollection<object> source = Adapt.ReadOnly<object>(c);

            // The type is judged from the first element alone; once it is a BaseNode, every
            // element is cast to BaseNode in the filter below.
            if (source.IsEmpty || !(source.First() is BaseNode))
            {
                return source;
            }

            return new System.Collections.Generic.List<object>(Ixdalin.Collections.Generic.Adapt.Filter<object>(Ixdalin.Collections.Generic.Adapt.Generic<object>(source), o => ((BaseNode)o).IsConfigurable));
        }
        #endregion
    }
}
