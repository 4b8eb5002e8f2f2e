using System.Drawing;
using System.Windows.Forms;

namespace Ixdalin.Vms.Client.OpClient.Infrastructure.ContextMenu
{
    /// <summary>
    /// Where a context menu was asked for: the control and the point on the screen.
    /// </summary>
    public interface IContext
    {
        Control Control { get; }

        Point Point { get; }
    }

    /// <summary>
    /// Gives the context menu for a context, or null where it has none.
    /// </summary>
    public interface IContextMenuProvider
    {
        Menu Menu(IContext context);
    }

    /// <summary>
    /// Holds the registered context menu providers and shows the menu of a right click.
    /// </summary>
    public interface IContextMenuProviderMgr
    {
        void RegisterProvider(IContextMenuProvider provider);

        void Trigger(Control control, Point point);
    }
}
