using System;
using System.Collections.Generic;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp
{
    /// <summary>
    /// The page managers of this wizard run, by their wiring names: those given on the command line as
    /// "/managers:Name1;Name2", else the default ones it was created with.
    /// </summary>
    public class CmdLineArgsDrivenManagersProvider : IObjectsProvider
    {
        private const string ManagersArgument = "/managers:";
        private readonly string defaultManagers;

        public CmdLineArgsDrivenManagersProvider(string defaultManagers)
        {
            this.defaultManagers = defaultManagers;
        }

        public IEnumerable<object> GetObjects()
        {
            string managers = defaultManagers;
            foreach (string argument in Environment.GetCommandLineArgs())
            {
                if (argument.StartsWith(ManagersArgument, StringComparison.OrdinalIgnoreCase))
                {
                    managers = argument.Substring(ManagersArgument.Length);
                }
            }

            foreach (string name in managers.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                yield return ServiceProvider.GetObject<object>(name.Trim());
            }
        }
    }
}
