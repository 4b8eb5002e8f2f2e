using System;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.Enums;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.EventArguments
{
    /// <summary>
    /// Event arguments for configuration import ending event.
    /// </summary>
    public class ConfigurationImportEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the configuration import state.
        /// </summary>
        public ConfigurationImportState ImportState
        {
            get;
            private set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationImportEventArgs" /> class.
        /// </summary>
        /// <param name="importState">The configuration state.</param>
        public ConfigurationImportEventArgs(ConfigurationImportState importState)
        {
            // The enum value is stored as given, so None (0) can reach subscribers when nothing
            // was set.
            ImportState = importState;
        }
    }
}
