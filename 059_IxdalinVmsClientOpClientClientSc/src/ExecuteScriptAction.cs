/*
 * Action that runs a scriptlet through the client script manager when the object passed to it is a
 * ScriptletObject.
 */
using ObjectRepository.Packages.EventsAndAlarms;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using Guid = System.Guid;

namespace Ixdalin.Vms.Client.OpClient.ClientScripts.Imp
{
    internal sealed class ExecuteScriptAction : IAction
    {
        private readonly IClientScriptManager clientScriptManager;

        private IClientScriptManager ClientScriptManager
        {
            get { return clientScriptManager; }
        }

        public ExecuteScriptAction(IClientScriptManager clientScriptManager)
        {
            this.clientScriptManager = clientScriptManager;
        }

        /// <summary>
        /// Null or any other object type is refused without calling the manager. A scriptlet is
        /// handed on, and any errors during the run are logged by the manager, not thrown here.
        /// </summary>
        bool IAction.PerformAction(object obj)
        {
            if (obj == null || !(obj is ScriptletObject))
                return false;

            var scriptlet = obj as ScriptletObject;
            ClientScriptManager.ExecuteScriptlet(scriptlet);
            return false;
        }
    }
}
