/*
 * Opens the RRAS configuration dialog over a view model built from repository mappings and this
 * command's stored user preferences, and returns the model's result once the modal dialog closes.
 */
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Config.PortMapping.RrasConfiguration.Data;
using Ixdalin.Vms.Config.PortMapping.RrasConfiguration.Dialog;
using ObjectRepository;

namespace Ixdalin.Vms.Config.PortMapping.Commands
{
    public class RrasConfigurationCommand : ICommand
    {
        private const string UserPreferencesKey = "RrasConfiguration";

        private readonly IObjectBroker broker;

        /// <summary>
        /// Initializes a new instance of the <see cref="RrasConfigurationCommand"/> class.
        /// </summary>
        /// <param name="broker">The broker to access the repository.</param>
        public RrasConfigurationCommand(IObjectBroker broker)
        {
            this.broker = broker;
        }

        /// <inheritdoc/>
        public void Execute()
        {
            Execute(broker, false);
        }

        public static RrasConfigurationResult Execute(IObjectBroker broker, bool autoCloseOnFinish)
        {
            // Uses the preferences stored under the RrasConfiguration key, or a new object when
            // none exist, and stores that object back under the same key before passing it to the
            // view model.
            UserPreferences preferences = GuiHost.Application.UserPreferences.OfTypeUserPreferences()[UserPreferencesKey, null] ?? new UserPreferences();
            GuiHost.Application.UserPreferences.OfTypeUserPreferences()[UserPreferencesKey] = preferences;

            var model = new RrasConfigurationViewModel(new RepositoryMappingProvider(broker), preferences);

            using (var dialog = new RrasConfigurationDialog(model) { AutoCloseOnFinish = autoCloseOnFinish })
            {
                // ShowDialog blocks until the dialog closes; AutoCloseOnFinish comes from the
                // caller, and the parameterless Execute passes false.
                dialog.ShowDialog();
            }

            return model.Result;
        }

        /// <inheritdoc/>
        public string Name
        {
            get { return "RRAS Configuration"; }
        }
    }
}
