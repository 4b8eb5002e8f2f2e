using System.Linq;
using Infragistics.Win;

namespace Ixdalin.HostApplication.Gui.InfragisticsTools
{
    /// <summary>
    /// Lets a control, which holds one creation filter, use several: each call goes to the filters in the given order.
    /// </summary>
    public class CompoundCreationFilter : IUIElementCreationFilter
    {
        private readonly IUIElementCreationFilter[] filters;

        public CompoundCreationFilter(params IUIElementCreationFilter[] filters)
        {
            this.filters = filters;
        }

        /// <summary>
        /// True (the child elements were created by a filter) when any filter says so; every filter is asked.
        /// </summary>
        public bool BeforeCreateChildElements(UIElement parent)
        {
            return filters.Aggregate(false, (handled, filter) => filter.BeforeCreateChildElements(parent) | handled);
        }

        public void AfterCreateChildElements(UIElement parent)
        {
            foreach (IUIElementCreationFilter filter in filters)
            {
                filter.AfterCreateChildElements(parent);
            }
        }
    }
}
