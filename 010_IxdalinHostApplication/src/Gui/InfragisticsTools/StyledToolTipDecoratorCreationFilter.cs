using Infragistics.Win;

namespace Ixdalin.HostApplication.Gui.InfragisticsTools
{
    /// <summary>
    /// Wraps the tool tip item of each element that has one, so that its tool tips show in the appearance's tool tip
    /// colours; the text stays the one the element's own item gives.
    /// </summary>
    public class StyledToolTipDecoratorCreationFilter : IUIElementCreationFilter
    {
        private readonly Api.Appearance appearance;

        public StyledToolTipDecoratorCreationFilter(Api.Appearance appearance)
        {
            this.appearance = appearance;
        }

        public bool BeforeCreateChildElements(UIElement parent)
        {
            return false;
        }

        public void AfterCreateChildElements(UIElement parent)
        {
            // An item already wrapped is not wrapped again when the elements are created anew.
            if (parent.ToolTipItem != null && !(parent.ToolTipItem is StyledToolTipItem))
            {
                parent.ToolTipItem = new StyledToolTipItem(appearance, parent.ToolTipItem);
            }
        }
    }
}
