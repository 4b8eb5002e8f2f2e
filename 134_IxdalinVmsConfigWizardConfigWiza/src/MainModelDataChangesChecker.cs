using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    /// <summary>
    /// Tells which of the wizard's settings differ from the server's (MainModel.SystemSettings against
    /// MainModel.ServerSystemSettings).
    /// </summary>
    public static class MainModelDataChangesChecker
    {
        public static bool IsEnforceDefaultPasswordChanged(MainModel mainModel)
        {
            return mainModel.SystemSettings.EnforceDefaultPassword != mainModel.ServerSystemSettings.EnforceDefaultPassword;
        }

        public static bool IsDevicesDefaultPasswordChanged(MainModel mainModel)
        {
            return !string.Equals(mainModel.SystemSettings.DevicesDefaultPassword, mainModel.ServerSystemSettings.DevicesDefaultPassword);
        }
    }
}
