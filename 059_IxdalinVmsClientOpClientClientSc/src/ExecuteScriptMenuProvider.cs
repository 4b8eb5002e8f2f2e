/*
 * Supplies a context menu with one execute entry for scriptlet objects. Choosing that entry runs
 * the scriptlet through the client script manager, which picks the engine of the scriptlet's
 * server.
 */
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using ObjectRepository.Packages.EventsAndAlarms;

namespace Ixdalin.Vms.Client.OpClient.ClientScripts.Imp
{
    internal sealed class ExecuteScriptMenuProvider : MenuProviderBase
    {
        private readonly IClientScriptManager clientScriptManager;

        public ExecuteScriptMenuProvider(IClientScriptManager clientScriptManager)
        {
            this.clientScriptManager = clientScriptManager;
        }

        /// <summary>
        /// Tags that are not a ScriptletObject give null and so no menu. The lambda captures the
        /// scriptlet, so it runs only when the item is clicked, not when the menu is built.
        /// </summary>
        public override Menu Menu(object tag)
        {          
            ScriptletObject scriptlet = tag as ScriptletObject;
            if (scriptlet == null)
                return null;

            ContextMenu menu = new ContextMenu();
            MenuItem menuItem = CreateMenuItem(Resources.IDS_EXECUTE, -5, ()=>ExecuteClientScript(scriptlet));
            menu.MenuItems.Add(menuItem);
            return menu;
        }

        private void ExecuteClientScript(ScriptletObject scriptletObject)
        {
            clientScriptManager.ExecuteScriptlet(scriptletObject);
        }
    }
}
