using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Ixdalin.Vms.Client.OpClient.Infrastructure.ContextMenu
{
    /// <summary>
    /// Shows, at the clicked point, the menus of the registered providers that have one for the
    /// control, merged into one by their items' merge orders.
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

        /// <summary>
        /// The providers the wiring gives, registered in their order after those registered already.
        /// </summary>
        internal IEnumerable<IContextMenuProvider> Providers
        {
            set
            {
                foreach (var provider in value)
                {
                    RegisterProvider(provider);
                }
            }
        }

        public void Trigger(Control control, Point point)
        {
            var menu = Menu(control, point);
            if (menu != null)
            {
                menu.Show(control, control.PointToClient(point));
            }
        }

        /// <summary>
        /// The menu of the first provider that has one for the control, with the items of the later
        /// ones merged in (copies, placed by merge order); null where none has one.
        /// </summary>
        internal System.Windows.Forms.ContextMenu Menu(Control control, Point point)
        {
            var context = new Context(control, point);
            System.Windows.Forms.ContextMenu shown = null;
            foreach (var provider in providers)
            {
                var menu = provider.Menu(context) as System.Windows.Forms.ContextMenu;
                if (menu == null)
                {
                    continue;
                }
                if (shown == null)
                {
                    shown = menu;
                }
                else
                {
                    shown.MergeMenu(menu);
                }
            }
            return shown;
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
