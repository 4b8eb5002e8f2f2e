/*
 * Keeps a UserOptions object in step with the host application's user preferences, stored under
 * the "UserOptions" key. When preferences are loaded, it reads that entry into the options. When
 * preferences are saved or the application stops, it writes the options back. On stopping, it
 * saves once more and then detaches all three handlers.
 */
using System;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.GuiHost;

namespace Ixdalin.Vms.Client.OpClient.UserOptions.Imp
{
    internal class UserOptionsLoader
    {
        private readonly UserOptions userOptions;
        private readonly IGuiApplication application;

        private UserOptionsLoader(IGuiApplication application, UserOptions userOptions)
        {
            this.userOptions = userOptions;
            this.application = application;
            application.UserPreferencesLoaded += LoadUserOptions;
            application.Stopping += ApplicationStopping;
            application.SavingUserPreferences += SaveUserOptions;
        }

        private void ApplicationStopping(object sender, Ixdalin.HostApplication.ApiHost.ApplicationStopEventArgs e)
        {
            SaveUserOptions(sender, e);
            // The handlers are detached only after the final save, so that save still runs.
            application.UserPreferencesLoaded -= LoadUserOptions;
            application.Stopping -= ApplicationStopping;
            application.SavingUserPreferences -= SaveUserOptions;
        }

        private void LoadUserOptions(object sender, EventArgs e)
        {
            userOptions.UserPreferences = GuiHost.Application.UserPreferences.OfTypeUserPreferences()["UserOptions", new global::Ixdalin.HostApplication.Api.UserPreferences()];
        }

        private void SaveUserOptions(object sender, EventArgs e)
        {
            // The key must match the one read in LoadUserOptions, or saved options won't be found
            // on the next load.
            GuiHost.Application.UserPreferences.OfTypeUserPreferences()["UserOptions"] = userOptions.UserPreferences;
        }
    }
}
