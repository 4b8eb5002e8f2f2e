using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Ixdalin.Vms.Client.OpClient.Infrastructure.ContextMenu
{
    /// <summary>
    /// Shows, at the clicked point, the menu of the first registered provider that has one for the
    /// control.
    /// </summary>
    public class ContextMenuProviderMgr : IContextMenuProviderMgr
    {
        private readonly List<IContextMenuProvider> providers = new List<IContextMenuProvider>();

        public void RegisterProvider(IContextMenuProvider provider)
        {
            if (provider != null && !providers.Contains(provider))
            {
                providers.Add(provider);
            }
        }

        public void Trigger(Control control, Point point)
        {
            var context = new Context(control, point);
            foreach (var provider in providers)
            {
                var menu = provider.Menu(context) as System.Windows.Forms.ContextMenu;
                if (menu != null)
                {
                    menu.Show(control, control.PointToClient(point));
                    return;
                }
            }
        }

        private class Context : IContext
        {
            public Context(Control control, Point point)
            {
                Control = control;
                Point = point;
            }

            public Control Control { get; private set; }

            public Point Point { get; private set; }
        }
    }
}
