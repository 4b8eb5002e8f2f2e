using ObjectRepository.Packages.EventsAndAlarms;
using Ixdalin.Utilities;

namespace Ixdalin.Vms.Client.OpClient.ClientScripts
{
    /// <summary>
    /// Runs the configured scriptlets (Command Scripts) of the operator client in their servers' script engines.
    /// </summary>
    public interface IClientScriptManager
    {
        /// <summary>False when the id is no scriptlet.</summary>
        bool ExecuteScriptlet(InstanceId scriptletObjectId);

        void ExecuteScriptlet(ScriptletObject scriptlet, bool executeOnMainServer = false);

        void DisposeScriptlets();
    }
}
