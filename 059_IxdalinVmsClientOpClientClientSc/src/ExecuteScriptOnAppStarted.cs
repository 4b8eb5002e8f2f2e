/*
 * Runs the local workstation's startup scriptlet once the application has started, and clears all
 * scriptlet engines when the application stops. Each handler detaches itself after its first call,
 * so each runs once for the life of this object.
 */
using System;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.Vms.Shared.UserService;
using ObjectRepository;
using ObjectRepository.Packages.EventsAndAlarms;

namespace Ixdalin.Vms.Client.OpClient.ClientScripts.Imp
{
    internal class ExecuteScriptOnAppStarted
    {
        private readonly IApplication application;
        private readonly IClientScriptManager clientScriptManager;
        private readonly IObjectBroker objectBroker;
        private readonly IWorkstationProfileProvider workstationProfileProvider;

        public ExecuteScriptOnAppStarted(IApplication application, IObjectBroker objectBroker, IClientScriptManager clientScriptManager, IWorkstationProfileProvider workstationProfileProvider)
        {
            this.application = application;
            this.clientScriptManager = clientScriptManager;
            this.objectBroker = objectBroker;
            this.application.Started += HandleApplicationStarted;
            this.application.Stopping += HandleApplicationStopping;
            this.workstationProfileProvider = workstationProfileProvider;
        }

        private void HandleApplicationStopping(object sender, ApplicationStopEventArgs e)
        {
            clientScriptManager.DisposeScriptlets();
            application.Stopping -= HandleApplicationStopping;
        }

        private void HandleApplicationStarted(object sender, EventArgs e)
        {
            // The startup script is read when the application starts, not at construction; when
            // the workstation has none, nothing runs.
            ScriptletObject scriptletObject = workstationProfileProvider.LocalWorkstation.StartupScript;
            if (scriptletObject != null)
                clientScriptManager.ExecuteScriptlet(scriptletObject, true);

            application.Started -= HandleApplicationStarted;
        }
    }
}
