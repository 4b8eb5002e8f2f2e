using Ixdalin.Vms.Client.OpClient.Infrastructure.ContextMenu;

namespace Ixdalin.Vms.Client.OpClient.PropertiesWindow
{
    /// <summary>
    /// Offers the properties window for what was right-clicked: says whether it has an object there and shows it.
    /// </summary>
    public interface IPropertiesMenuProvider
    {
        bool WorksWith(IContext context);

        void ShowPropertiesWindow(IContext context);
    }
}
